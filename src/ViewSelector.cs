/*
 * Shows one loader variant at start: both objects are deactivated, then the one matching the
 * config's LoaderType, ignoring case, is enabled. Any other value leaves both hidden.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;


public class ViewSelector : MonoBehaviour
{
    public GameObject loaderType_Icon;
    public GameObject loaderType_Simple;

	// Use this for initialization
	void Start ()
    {
        // disable both of them
        loaderType_Icon.SetActive(false);
        loaderType_Simple.SetActive(false);

        if (string.Equals(ControllerRepository.GetConfigControllerInstance().LoaderType, "Icon", System.StringComparison.OrdinalIgnoreCase))
            loaderType_Icon.SetActive(true);

        if (string.Equals(ControllerRepository.GetConfigControllerInstance().LoaderType, "Simple", System.StringComparison.OrdinalIgnoreCase))
            loaderType_Simple.SetActive(true);
	}
}

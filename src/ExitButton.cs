/*
 * Handles the Escape key, which Unity also raises for the Android back button. An open menu is
 * closed first; otherwise an exit confirmation is shown, unless a native popup is already active.
 * Yes quits the application.
 */
using UnityEngine;
using Elvator.UI.Master;
using Elvator.UI.Menu;

public class ExitButton : MonoBehaviour
{

// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			if( ((MenuViewController)UIControllerLibrary.Instance.Menu.Controller).IsVisible )
			{
				((MenuViewController)UIControllerLibrary.Instance.Menu.Controller).HideView();
			}
			else if(!((JaldaTor.Control.UIViewController)UIControllerLibrary.Instance.PopupNative.Controller).IsViewActivated())
			{
				UIMasterController.Instance.ShowPopup( "#General_ExitConfirmTitle", "#General_ExitConfirmBody",
					YesAction, "#General_PopupButtonYes", null, "#General_PopupButtonNo" );
			}

		}

	}

	/// <summary>
	/// Passed as the confirm callback of the exit popup; the No button gets a null action and only
	/// closes the popup.
	/// </summary>
	public void YesAction ()
	{
		Application.Quit();
	}
}

/*
 * Turns the spinner object's local z angle by -45 degrees every 0.1 s of frame time, so eight
 * steps make a full turn in about 0.8 s.
 */
using UnityEngine;

public class BasicSpinner : MonoBehaviour {

	public GameObject spinner;

	private float _timer = 0;
	private float _period = 0.1f;
	private float _eulerAnglePerPeriod = -45;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		if(_timer>=_period)
		{
			// Resetting to zero drops the time over the period, so at most one step runs per
			// frame.
			_timer = 0;
			OnPeriod ();
		}
	}

	void OnPeriod()
	{
		float eulerAngle = spinner.transform.localEulerAngles.z + _eulerAnglePerPeriod;
		if(eulerAngle>360)
		{
			eulerAngle-=360;
		}
		spinner.transform.localEulerAngles = new Vector3 (0, 0, eulerAngle);
	}


}

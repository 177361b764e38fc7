/*
 * Shows a frame-rate readout: Update averages per-frame rates over updateInterval seconds and sets
 * text and colour, which OnGUI draws.
 */
using UnityEngine;
using TaldeVex.Core.Controller;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum;
	private int frames;
	private float timeleft;
	private string fpsText;
	private Color fpsColor;

	void Start ()
	{
		timeleft = updateInterval;  
	}

	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale; the sum is divided by frames when the
		// interval ends.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0 )
		{
			// display two fractional digits (f2 format)
			float fpsVal = accum / frames;
			fpsText = System.String.Format("{0:F2} FPS (DPI:{1})  v{2}", fpsVal, Screen.dpi, ControllerRepository.GetConfigControllerInstance().ClientVersion);
			if(fpsVal < 10)
				fpsColor = Color.red;
			else if(fpsVal < 30)
				fpsColor = Color.yellow;
			else
				fpsColor = Color.green;
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}

	void OnGUI()
	{
		GUI.color = Color.black;
		Rect rect = new Rect(0,Screen.height-50, Screen.width, 50);
		GUI.Label(rect, fpsText);
		// The coloured label is drawn one pixel up-left of the black one, leaving a shadow.
		rect.x -= 1;
		rect.y -= 1;
		
		GUI.color = fpsColor;
		GUI.Label(rect, fpsText);
	}
}

using Elvator.UI.Shared;
using UnityEngine;
using JaldaTor;
using JaldaTor.Control;

/// <summary>
/// Script to pulse the colour of a widget by fading between two different colours over a specified period
/// </summary>
public class ColourAnimator : MonoBehaviour
{
	/// <summary>
	/// Duration of animation in seconds
	/// </summary>
	public float animDuration = 1.5f;
	
	/// <summary>
	/// Colours to pulse between (by default invalid/valid colours)
	/// </summary>
	Color[] colours = new Color[2];
	
	/// <summary>
	/// How many times to pulse (if none defaults to 3)
	/// </summary>
	public int pulses = 3;
	
	//Running state variables
	float stateTime;
	bool initialised = false;
	
	void StartUp(){
		if(!initialised){
			var palette = (ElvatorPalette)JaldaTor.Control.UIPaletteController.CurrentPalette;
			colours[0] = palette.supportingCopy;
			colours[1] = palette.errorHue;
			
			initialised = true;
		}
	}
	
	/// <summary>
	/// Start the animation playing
	/// </summary>
	public void StartAnim(){
		StartUp();
		stateTime = 0;
		this.enabled = true;
	}
	
	/// <summary>
	/// Reset the animated widget to it's starting colour & stop the animation playing
	/// </summary>
	public void Reset(){
		StartUp();
		GetComponent<UILabel>().color = colours[0];
		this.enabled = false;
	}

	/// <summary>
	/// Update normalised state time & fade between the supplied colours for the UILabel widget
	/// </summary>
	void Update () {
		stateTime += Time.deltaTime;
		
		if(stateTime >= animDuration){
			this.enabled = false;
			stateTime = animDuration;
		}
		
		var t = 0.5f-Mathf.Cos(stateTime * pulses * Mathf.PI *2 / animDuration) * 0.5f; 
		
		GetComponent<UILabel>().color = Color.Lerp(colours[0], colours[1],  t);
	}
}

/*
 * Keeps the object's local y at half its widget's height on every frame, in the editor too, and
 * leaves x and z unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class VerticalPositionAdjuster : MonoBehaviour{
#region *** VARIABLES ***	
	UIWidget widget;
#endregion
#region *** METHODS ***		
	// ***********************************************************
	// Name :		Start()
	// Desc :		Default system callback
	// ***********************************************************		
	void Start(){
		widget = GetComponent<UIWidget>();
	}
	// ***********************************************************
	// Name :		Update()
	// Desc :		Default system callback
	// ***********************************************************	
	void Update(){
		// height is an integer, so the division truncates: a height of 101 gives y 50.
		transform.localPosition = new Vector3(transform.localPosition.x, widget.height / 2, transform.localPosition.z);
	}	
#endregion
}

/*
 * Scene component holding one example controller instafab; runs the base Init during Awake.
 */
using UnityEngine;
using JaldaTor.View;
using JaldaTor.Control;

public class ExampleUIControllerLibrary : UIControllerLibraryBase {

	public JaldaTor.Helpers.ControllerInstafab ExampleViewControllerInstafab;
	
	// Use this for initialization
	void Awake () {
		
		this.Init ();
	}
	
}

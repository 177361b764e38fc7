/*
 * IMGUI button drawn at ButtonRect on every OnGUI pass; a click runs the UIAction component on the
 * same GameObject.
 */
using UnityEngine;
using System;
using JaldaTor.Control;

namespace JaldaTor.View {
[RequireComponent(typeof(UIAction))]	
public class UnityButton : UnityView {
	
	public Rect ButtonRect;
	public String ButtonLabel;
	
	public void OnGUI () {
	
		if (GUI.Button (ButtonRect, ButtonLabel)) {
			
			this.gameObject.GetComponent<UIAction>().Execute();
			
		}
	
	}
}

}

/*
 * IMGUI label that draws LabelText inside LabelSize on every OnGUI pass.
 */
using System;
using UnityEngine;
using JaldaTor.Control;

namespace JaldaTor.View {

public class UnityLabel : UnityView {
	public Rect LabelSize;
	public String LabelText;

	public void OnGUI () {
		GUI.Label( LabelSize, LabelText );
	}
}

}

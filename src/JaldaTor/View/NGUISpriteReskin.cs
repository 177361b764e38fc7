/*
 * Component that receives a palette reskin callback; the handler body is empty.
 */
using UnityEngine;
using JaldaTor.Control;

namespace JaldaTor.View {
public class NGUISpriteReskin : MonoBehaviour {
	
	public void OnAppReskin (UIPalette basePalette) {
		
		
		
	}
}

}

/*
 * NGUI view that attaches under the pixel-perfect root at unit scale. Hide saves every child
 * panel's depth, sets each depth to -1 and deactivates the view. Show reactivates it and restores
 * the saved depths.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JaldaTor.View {
[RequireComponent(typeof(UIPanel))]
public class NGUIViewPixelPerfect : UIView {
	Dictionary<UIPanel, int> panelDepths;

	public override bool IsShowing {
		get {
			UIPanel _panel = this.GetComponent<UIPanel>() as UIPanel;
			
			if( _panel == null ) {
				return false;
			}
			// Showing needs both the panel enabled and the GameObject active, as Hide deactivates
			// it.
			return _panel.enabled && this.IsActivated();
		}
	}
	
	public override void Show(){
		
		if( !this.IsActivated() ) {
			this.Activate();
		}
		
		if((panelDepths == null) || (panelDepths.Count == 0)) {
			return;
		}
		
		foreach ( KeyValuePair< UIPanel, int > _pair in panelDepths ) {
			_pair.Key.depth = _pair.Value;
		}
	}
	
	public override void Hide() {
		
		UIPanel[] _panels = this.GetComponentsInChildren<UIPanel>();

		if((_panels == null) || (_panels.Length == 0)) {
			this.Deactivate();
			return;
		}
		
		// A new dictionary is made on every Hide that finds panels, so Show restores only the depths
		// from the latest such Hide.
		panelDepths = new Dictionary<UIPanel, int>();
		
		for( int i = 0; i < _panels.Length; i++ ) {
			
			UIPanel _panel = _panels[i];
			
			panelDepths.Add( _panel, _panel.depth);
			_panels[i].depth = -1;
		}
		
		this.Deactivate();
	}
	
	public override void Add(){
		
		this.transform.parent = JaldaTor.Control.RootViewHolder.Instance.UIRootPxielPerfect.transform;
		this.transform.localScale = Vector3.one;
	}
}

}

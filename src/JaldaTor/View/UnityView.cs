/*
 * Base for IMGUI-drawn views that also carry an NGUI panel. Hide saves every child panel's depth,
 * sets it to -1 and deactivates the object. Show reactivates the object and puts the saved depths
 * back. Add attaches the view under the shared UI root at unit scale.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaldaTor.View {
[RequireComponent(typeof(UIPanel))]
public class UnityView : UIView {
	Dictionary<UIPanel, int> panelDepths;

	public override bool IsShowing {
		get {

			UIPanel _panel = this.GetComponent<UIPanel>() as UIPanel;
			
			if( _panel == null ) {
				return this.IsActivated();
			}
			// Counts as showing only when the panel is enabled and the GameObject is active;
			// without a panel, only activation counts.
			return _panel.enabled && this.IsActivated();
		}
	}
	
	public override void Show() {

		MisaTro.Services.Debug.LogInfo ("Show view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);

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
	
	void OnEnable() {
	}
	
	public override void Hide() {

		MisaTro.Services.Debug.LogInfo ("Hide view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);

		// Returning early here stops a second Hide from overwriting the saved depths with -1
		// values.
		if( !this.IsShowing ) {

			MisaTro.Services.Debug.LogDebug ("Hide view: failed, IsShowing is false.", MisaTro.Services.Debug.LogTag.Untagged);
			return;
		}
		
		UIPanel[] _panels = this.GetComponentsInChildren<UIPanel>();
		
		if(_panels != null) {
			panelDepths = new Dictionary<UIPanel, int>();
			
			for( int i = 0; i < _panels.Length; i++ ) {
				
				UIPanel _panel = _panels[i];
				
				panelDepths.Add( _panel, _panel.depth);
				_panels[i].depth = -1;
			}
			
		}
		this.Deactivate();
	}
	
	public override void Add(){
		
		this.transform.parent = JaldaTor.Control.RootViewHolder.Instance.UIRoot.transform;
		this.transform.localScale = Vector3.one;
	}
}

}

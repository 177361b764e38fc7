/*
 * View that shows and hides only by activating or deactivating its GameObject, logging each call.
 * It attaches under the shared UI root at unit scale.
 */
using UnityEngine;
using JaldaTor.Control;
using MisaTro.Services;

namespace JaldaTor.View {
	public class UnityGenericView : UIView {

		public override bool IsShowing {
		
			get {
				return this.IsActivated();
			}
		}
	
		public override void Show() {

			MisaTro.Services.Debug.LogInfo ("Show view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);

			if( !this.IsActivated() ) {
				this.Activate();
			}
		}
	
		public override void Hide() {

			MisaTro.Services.Debug.LogInfo ("Hide view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);

			// Hiding a view that is already inactive only logs at debug level, so a repeated Hide
			// does nothing more.
			if( !this.IsShowing ) {

				MisaTro.Services.Debug.LogDebug ("Hide view: failed, IsShowing is false.", MisaTro.Services.Debug.LogTag.Untagged);
				return;
			}

			this.Deactivate();
		}
		
		public override void Add() {
			
			this.transform.parent = RootViewHolder.Instance.UIRoot.transform;
			this.transform.localScale = UnityEngine.Vector3.one;

		}
	}

}

/*
 * Abstract base for views. Activation switches the GameObject's active state and logs it, and
 * subclasses decide how to show, hide and attach. A view counts as added whenever it has any
 * parent transform.
 */
using UnityEngine;
using MisaTro.Services;

namespace JaldaTor.View {
	public abstract class UIView: MonoBehaviour {

		public bool IsActivated()
		{
			return this.gameObject.activeSelf;
		}

		public void Activate()
		{
			MisaTro.Services.Debug.LogInfo ("Activate view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);
			this.gameObject.SetActive (true);
		}

		public void Deactivate()
		{
			MisaTro.Services.Debug.LogInfo ("Deactivate view = " + this.gameObject.name, MisaTro.Services.Debug.LogTag.Untagged);
			this.gameObject.SetActive (false);
		}

		public abstract bool IsShowing {

			get;

		}
		
		public abstract void Show(); 
		
		public abstract void Hide();
		
		public abstract void Add();
		
		public bool IsAdded {
			
			get {
				
				if ( this.transform.parent == null ) {

					return false;
				}
				return true;
			}
		}
		
		/// <summary>
		/// Setting a parent keeps world scale by changing local scale, so local scale is reset to
		/// one afterwards.
		/// </summary>
		public virtual void Add(Transform parent) {
			this.transform.parent = parent;
			this.transform.localScale = UnityEngine.Vector3.one;
		}
		
		public virtual void Remove() {
			this.transform.parent = null;
			this.transform.localScale = UnityEngine.Vector3.one;
		}		
	}

}

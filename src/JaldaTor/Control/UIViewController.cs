using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using UnityEngine;

using JaldaTor.Control;
using JaldaTor.Helpers;
using MisaTro.Services;
using JaldaTor.View;

namespace JaldaTor.Control {
	/// <summary>
	/// UIViewController is the base class for any view controller to put in the application.
	/// </summary>
	public abstract class
	UIViewController : UIController, IUIViewController {

		public class UIViewControllerWaitState {
			public UIViewControllerWaitState(float time, viewState state) {
				timeToWait = time;
				stateToActivateWait = state;
			}

			public float timeToWait {
				get;
				protected set;
			}

			public viewState stateToActivateWait {
				get;
				protected set;
			}
		}

		//////////////////////////////////////////////////
		// enums 
		//////////////////////////////////////////////////
		public enum viewState {
			none,
			hided,
			showed,
			unloaded,
			loaded,
			wait,
			unwait
		}

		//////////////////////////////////////////////////
		// delegates 
		//////////////////////////////////////////////////
		public delegate void	OnChangedViewStatedHandler(UIViewController controller, viewState state);
		
		//////////////////////////////////////////////////
		// public member variables
		//////////////////////////////////////////////////
		/// <summary>
		/// The view instafab.
		/// </summary>
		public ViewInstafab ViewInstafab;
		
		/// <summary>
		/// The unload on hide boolean.
		/// </summary>
		public bool unloadOnHide;
		
		//////////////////////////////////////////////////
		// protected member variables
		//////////////////////////////////////////////////
        protected bool readyToChangeSize;

        protected PanelInfoParameter storedPanelInfoParameter;

		private Dictionary<viewState , UIViewControllerWaitState>	waitStatesDictionary = new Dictionary<viewState, UIViewControllerWaitState>();

		public event OnChangedViewStatedHandler _OnChangedViewState;
		public List<System.Object> stateListenerElements = new List<System.Object>();
		//////////////////////////////////////////////////
		// properties
		//////////////////////////////////////////////////
		/// <summary>
		/// The content panel.
		/// </summary>
		[UIOutlet("ContentPanel")]
		public UIPanel ContentPanel {
			get;
			set;
		}
		
		//////////////////////////////////////////////////
		// events
		//////////////////////////////////////////////////
		/// <summary>
		/// Occurs when on changed view state.
		/// </summary>
		public event OnChangedViewStatedHandler OnChangedViewState {
			add {
				if ( stateListenerElements.Contains(value) ) {
					return;
				}

				_OnChangedViewState += value;
				stateListenerElements.Add(value);
			}
			remove {
				if ( !stateListenerElements.Contains(value) ) {
					return;
				}

				_OnChangedViewState -= value;
				stateListenerElements.Remove(value);
			}
		}

		//////////////////////////////////////////////////
		// public methods
		////////////////////////////////////////////////// 
		public void AddWaitState( float timeToWait , viewState stateToActivate ) {
			waitStatesDictionary.Add( stateToActivate , new UIViewControllerWaitState(timeToWait , stateToActivate));
		}
		//////////////////////////////////////////////////
		// IUIController methods 
		////////////////////////////////////////////////// 
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init () {
			JaldaTor.Control.UIContentPanelController.OnContentPannelChangeSize += _onContentPannelChangeSize;
		}
		  
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy ()
		{
			JaldaTor.Control.UIContentPanelController.OnContentPannelChangeSize -= _onContentPannelChangeSize;
		}
		
		//////////////////////////////////////////////////
		// protected methods 
		////////////////////////////////////////////////// 
		/// <summary>
		/// Raises the content pannel change size event.
		/// </summary>
		/// <param name="parameter">Panel info parameter.</param>
		protected void _onContentPannelChangeSize( PanelInfoParameter parameter ) {

            storedPanelInfoParameter = parameter;
			
				if ( readyToChangeSize && ContentPanel != null ) {
					ChangeSize(parameter);
				}
		}

		/// <summary>
		/// Raises events whenever view state changes.
		/// </summary>
		/// <param name="state">State.</param>
		protected void RaiseChangedStateEvent( viewState state ) {
			if ( _OnChangedViewState != null ) {
				if(waitStatesDictionary.ContainsKey( state )) {
					// Get the state to wait for
					UIViewControllerWaitState waitState = waitStatesDictionary[state];
					// Wait
					_OnChangedViewState(this , viewState.wait);
					// Raise unwait once the wait time has passed
					DelayedAction.PerformAfterSeconds(waitState.timeToWait , () => { RaiseChangedStateEvent( viewState.unwait); } );
				}
				//Then active the new state
				_OnChangedViewState(this , state);
			}
		}
		
		/// <summary>
		/// Forces a redraw outcall of all child objects.
		/// </summary>
		protected virtual void ForceRefresh() {
			if ( ViewInstafab != null &&
			     ViewInstafab.View != null &&
			    ViewInstafab.View.gameObject.activeSelf ) {

			}
		}
		
		/// <summary>
		/// Changes the panel size.
		/// </summary>
		/// <param name="parameter">Panel info parameter.</param>
		protected virtual void ChangeSize(PanelInfoParameter parameter) {
			ContentPanel.SetRect(
				parameter.panelRegion.PosX,
			    parameter.panelRegion.PosY,
				parameter.panelRegion.Width,
				parameter.panelRegion.Height
			);

			ContentPanel.Invalidate(true);
			ContentPanel.Refresh();
			ContentPanel.RebuildAllDrawCalls();
		}

		public bool IsViewLoaded {
			get {
				return ViewInstafab.View != null;
			}
		}
		
		public bool IsViewVisible {
			get {
                if (ViewInstafab == null || ViewInstafab.View == null) {
					return false;
				}
				
				return ViewInstafab.View.enabled;
			}
		}

		public bool IsViewAdded {
			get {
				return IsViewLoaded && ViewInstafab.View.IsAdded;
			}
		}

		/// <summary>
		/// Call-back for when the view is loaded.
		/// </summary>
		protected virtual void ViewDidLoad() {
			if ( ContentPanel != null ) {
				if ( ContentPanel.clipping == UIDrawCall.Clipping.None ) {
					ContentPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
				}

				readyToChangeSize = true;

				if(storedPanelInfoParameter != null ) {
					_onContentPannelChangeSize( storedPanelInfoParameter );

				}
			}
		}
  
		/// <summary>
		/// Call-back for when the view is unloaded.
		/// </summary>
		protected virtual void ViewDidUnload() {
		}


		public bool LoadView() {
			if ( ViewInstafab != null && ViewInstafab.View != null ) {
				return false;
			}
            if (ViewInstafab == null)
            {
                throw new InvalidOperationException("Instafab is null. Cannot create instance.");
            }
			ViewInstafab.CreateInstance();
			ViewInstafab.View = ViewInstafab.Instance.GetComponent<UIView>();

			if ( ViewInstafab.View == null ) {
				throw new InvalidOperationException("LoadView: failed, prefab did not have a UIView-subclass component on it.\nController = "
				                                    + GetType().Name);
			}

			if ( !IsViewAdded ) {
				AddView();
			}
			RegisterActionsAndOutlets();

			ViewDidLoad();

			RaiseChangedStateEvent(viewState.loaded);

			return true;
		}
		
		/// <summary>
		/// Unloads the view.
		/// </summary>
		/// <returns><c>true</c> if view unloaded successfully, <c>false</c> otherwise</returns>
		public bool UnloadView() {
			if ( ViewInstafab.Instance == null ) {
				return false;
			}

			// totally unload and destroy the view
			UnityEngine.Object.Destroy(ViewInstafab.Instance);
			ViewInstafab.Instance = null;
			ViewInstafab.View = null;

			ClearOutlets();

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ReleaseViewMemory());
            }
            else
            {
                UnityEngine.Debug.LogError("Failed to run ReleaseViewMemory as is inactive: " + name );
            }

			ViewDidUnload();
			
			RaiseChangedStateEvent(viewState.unloaded);

			return true;
		}

		/// <summary>
		/// Raises the did show event.
		/// </summary>
		protected virtual void ViewDidShow() {
		}
		
		/// <summary>
		/// Raises the pre hide event.
		/// </summary>
		protected virtual void ViewPreHide() {
		}
		
		/// <summary>
		/// Raises the did hide event.
		/// </summary>
		protected virtual void ViewDidHide() {
		}
		
		/// <summary>
		/// Shows the current view.
		/// </summary>
		public void ShowView() {
			if ( !IsViewLoaded) {
				ShowView(true);
			} else {
				ShowView(false);
			}
		}
		
		/// <summary>
		/// Shows the current view.
		/// </summary>
		public void ShowView(bool shouldLoad) {
			if ( shouldLoad ) {
				LoadView();
			}
			
			if ( !IsViewLoaded ) {
				throw new InvalidOperationException("Cannot show view. It is not yet loaded. Please load it first.");
			}

			if ( !( this is IOverlay ) ) {
				// Check if controller implements either IHeaderBar or ITabMenu
				if ( this is IHeaderBar ) {
					UIContentPanelController.Instance.ShowHeaderBar(true);
				} else {
					UIContentPanelController.Instance.ShowHeaderBar(false);
				}
				
				if ( this is ITabMenu ) {
					UIContentPanelController.Instance.ShowTabMenu(true);
				} else {
					UIContentPanelController.Instance.ShowTabMenu(false);
				}
			}

			ViewInstafab.View.Show();
			ViewDidShow();

			if ( !( this is Elvator.UI.UnityWebView.WebViewController ) ) {
				IsViewLoadedCompletely = true;
			}
			
			RaiseChangedStateEvent(viewState.showed);
		}

		/// <summary>
		/// Hack - to prevent UIButtons which overlap from being activated when 
		/// the top-most one is not visible.
		/// </summary>
		/// <returns><c>true</c> if is top most view ; otherwise, <c>false</c>.</returns>
		public bool IsViewActivated() {
			if ( ViewInstafab != null &&
			     ViewInstafab.View != null ) {
				return ViewInstafab.View.IsActivated ();
			}
			return false;

		} 

		/// <summary>
		/// Hack to check if view is fully initialized.
		/// Otherwise it would still be possible to show and hide a view while it was loading.
		/// (this wouldnt work because the hide method would thought that the view was not completly shown) 
		/// </summary>
		public bool IsViewLoadedCompletely { get; private set; }

		/// <summary>
		/// Hides the current view and unloads it if the unloadOnHide property is set to true.
		/// </summary>
		public void HideView() {
			UnityEngine.Debug.LogWarning("HideView: type = " + GetType().Name);
			IsViewLoadedCompletely = false;

			HideView(unloadOnHide);
		}
		
		/// <summary>
		/// Hides the current view and optionally unloads it.
		/// </summary>
		/// <param name="shouldUnload">Should unload.</param>
		public void HideView(bool shouldUnload) {
			if ( !IsViewLoaded ) {
				return;
			}
			
			ViewPreHide();
			ViewInstafab.View.Hide();
			ViewDidHide();

			if ( shouldUnload ) {
				UnloadView();
			}
			
			RaiseChangedStateEvent(viewState.hided);
		}
		
		/// <summary>
		/// Adds the view - this should not be need to be called externally.
		/// </summary>
		public void AddView() {
			if ( !IsViewLoaded ) {
				throw new InvalidOperationException("View is not loaded. Cannot add it.");
			}
			
			ViewInstafab.View.Add();
		}
		
		/// <summary>
		/// Rescans for actions and outlets for this controller's view tree.
		/// </summary>
		protected void RescanFornNewOutlets() {
			ClearOutlets();
			RegisterActionsAndOutlets();
		}
		
		/// <summary>
		/// Registers the actions and outlets.
		/// </summary>
		protected void RegisterActionsAndOutlets() {
			UIAction[]	actions;
			UIOutlet[]	outlets;
			
			if ( !IsViewLoaded ) {
				throw new InvalidOperationException("View is not loaded. Cannot register it.");
			}
			
			// scan all children for actions
			actions = ViewInstafab.View.GetComponentsInChildren<UIAction>(true);
			foreach ( UIAction action in actions ) {
				action.controller = this;
			}

			var outletProps = UIOutlet.GetOutletForControllerType(GetType());
			// scan all children for outlets
			outlets = ViewInstafab.View.GetComponentsInChildren<UIOutlet>(true);
			foreach (UIOutlet outlet in outlets) {
				if (outlet.PropertyName == string.Empty) {
					throw new InvalidOperationException ("RegisterActionsAndOutlets: failed,outlet found without a property selected on the controller.Please select a property in the editor for outlet on gameObject named: " + outlet.gameObject.name );
				}

                outlet.controller = this;

				var outletProp = outletProps[outlet.PropertyName];

				if ( outletProp.PropertyType == typeof(GameObject) ) {
					// outlet is expecting a game object
					outletProp.SetValue(this, outlet.gameObject, null);
				} else if ( typeof(Component).IsAssignableFrom(outletProp.PropertyType) ) {
					if ( outlet.target == null ) {
						// searching for component on outlet game object
						var comp = outlet.GetComponent(outletProp.PropertyType);

						if ( comp == null ) {
							throw new InvalidOperationException("RegisterActionsAndOutlets: failed,outlet found without the component type specified by the controller property.Please add a component of type: "
							                                    + outletProp.PropertyType.Name
							                                    + " to gameObject named: "
							                    + outlet.gameObject.name );
						}
						outletProp.SetValue(this, comp, null );
					} else {
						// target was specified, hopefully a good type
						if ( outlet.target.GetType() != outletProp.PropertyType ) {
							throw new InvalidOperationException("RegisterActionsAndOutlets: failed,outlet type mismatch between property and target: property has type: "
							                                    + outletProp.PropertyType.Name
							                                    + "; target has type: "
							                                    + outlet.target.GetType().Name
							                                    + "  GameObject named: "
							                                    + outlet.gameObject.name);
						}
						outletProp.SetValue(this, outlet.target, null );
					}
				} else {
					throw new InvalidOperationException("RegisterActionsAndOutlets: failed, outlet property type (as defined in controller) not GameObject or Component; this is not supported! \nController type = " + GetType()
					                                    + "\nOutlet name = " + outletProp.Name
					                                    + "\nOutlet property type = " + outletProp.PropertyType);
				}
			}
			
			var outletValuesProps = UIOutletValue.GetOutletValuesForControllerType(GetType());
			// scan all children for outletValues
			UIOutletValue[] outletValues = ViewInstafab.View.GetComponentsInChildren<UIOutletValue>(true);
			foreach ( UIOutletValue outletValue in outletValues ) {
				if ( outletValue.PropertyName == string.Empty ) {
					throw new InvalidOperationException("RegisterActionsAndOutlets: failed,outlet found without a property selected on the controller.Please select a property in the editor for outletValue on gameObject named: " + outletValue.gameObject.name );
				}

                outletValue.controller = this;
				
				PropertyInfo outletValueProp = outletValuesProps[outletValue.PropertyName];
				
				if ( typeof(System.Object).IsAssignableFrom(outletValueProp.PropertyType) ) {
				if (outletValueProp.PropertyType == typeof(float)) {
					outletValueProp.SetValue(this, Convert.ToSingle(outletValue.value, CultureInfo.InvariantCulture), null);
				} else if (outletValueProp.PropertyType == typeof(double)) {
					outletValueProp.SetValue(this, Convert.ToDouble(outletValue.value, CultureInfo.InvariantCulture), null);
				} else if (outletValueProp.PropertyType == typeof(decimal)) {
					outletValueProp.SetValue(this, Convert.ToDecimal(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(short)) {
					outletValueProp.SetValue(this, Convert.ToInt16(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(ushort)) {
					outletValueProp.SetValue(this, Convert.ToUInt16(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(int)) {
					outletValueProp.SetValue(this, Convert.ToInt32(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(uint)) {
					outletValueProp.SetValue(this, Convert.ToUInt32(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(long)) {
					outletValueProp.SetValue(this, Convert.ToInt64(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(ulong)) {
					outletValueProp.SetValue(this, Convert.ToUInt64(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(bool)) {
					outletValueProp.SetValue(this, Convert.ToBoolean(outletValue.value), null);
				} else if (outletValueProp.PropertyType == typeof(string)) {
					outletValueProp.SetValue(this, outletValue.value, null);
				} else {
					throw new InvalidOperationException("No match type found \ntype = " + GetType() + "\nname = " + outletValueProp.Name + "\nproperty type = " + outletValueProp.PropertyType);
				}
				} else {
					throw new InvalidOperationException("RegisterActionsAndOutlets: failed, \nController type = " + GetType()
					                                    + "\nOutlet name = " + outletValueProp.Name
					                                    + "\nOutlet property type = " + outletValueProp.PropertyType);
				}
			}
		}
		
		/// <summary>
		/// Clears the outlets.
		/// </summary>
		protected void ClearOutlets() {
			// set all outlet properties to null
			var outletProps = UIOutlet.GetOutletsForControllerType(GetType());

			foreach ( PropertyInfo prop in outletProps ) {
				prop.SetValue(this, null, null);
			}
		}

		/// <summary>
		/// Releases the view memory.
		/// </summary>
		/// <returns>The view memory.</returns>
		private IEnumerator ReleaseViewMemory() {
			yield return null;

			if ( IsViewLoaded ) {
				yield break;
			}

			Resources.UnloadUnusedAssets();
			GC.Collect();

			yield break;
		}
	}
}

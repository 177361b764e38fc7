/*
 * Controller base that subscribes to the static reskin and screen-resize events in Init and
 * unsubscribes in OnDestroy. Once the view loads it applies the current palette and layout, and it
 * posts a view analytics notification each time the view is shown. Events that arrive before the
 * view has loaded are ignored. Subclasses override OnAppReskin and OnScreenResize.
 */
using MisaTro.Model;
using UnityEngine;
using System;

namespace JaldaTor.Control {

public abstract class UIViewControllerDynamic : UIViewController {
    
		protected UIViewControllerDynamic() {}

		override public void Init() {

			UIPaletteController.onAppReskin += _OnAppReskin;
			ScreenSizeMonitor.onScreenResize += _OnScreenResize;

			base.Init();
		}

		override protected void OnDestroy() {
			
			// Static events hold a reference to this controller, so unsubscribing here stops calls
			// into a destroyed object.
			UIPaletteController.onAppReskin -= _OnAppReskin;
			ScreenSizeMonitor.onScreenResize -= _OnScreenResize;

			this.StopAllCoroutines();
			base.OnDestroy();
		}
		
		override protected void ViewDidLoad() {
			
			UIPalette _palette = UIPaletteController.CurrentPalette;
			
			// A null CurrentPalette throws before the base ViewDidLoad runs.
			if(_palette == null) {
				throw new System.InvalidOperationException("ViewDidLoad: failed, CurrentPalette is null.");
			}
			
			_OnAppReskin(_palette);
			_OnScreenResize();
			base.ViewDidLoad();
		}

		override protected void ViewDidShow() {

			base.ViewDidShow ();

			SendAnalyticsEvent ();
		}

		protected virtual void SendAnalyticsEvent() {
			
			if ( (this.GetType().Name != "NavBarViewController") &&
                 (this.GetType().Name != "NavBarViewController") ) 
            {
                MisaTro.Services.NotificationCenter.PostNotification (new MisaTro.Services.JalnomexNotification.AnalyticsEventOccured () { sender = this, eventType = MisaTro.Services.JalnomexNotification.EventType.VIEW, sourceIdentifier = this.GetType().Name });
			}
		}

		private void _OnAppReskin(UIPalette basePalette) {
			if( !this.IsViewLoaded ) {
				return;
			}
			this.OnAppReskin(basePalette);
		}

		private void _OnScreenResize() {
			if( !this.IsViewLoaded ) {
				return;
			}
			this.OnScreenResize();
		}

		protected virtual void OnAppReskin(UIPalette basePalette) {
			
		}
		
		protected virtual void OnScreenResize() {

		}
		
	}
}

/*
 * Shows the AR scanning screen and brings the AR scene objects up and down with it. Init
 * subscribes to three notifications, and OnDestroy unsubscribes from the same three. The camera
 * permission result that arrives by notification decides whether ViewDidShow builds or reactivates
 * the AR controller and camera a frame later. ViewDidHide deactivates them, unloads unused assets
 * and re-enables the full-screen widget. A game-start notification turns the AR controller off
 * and, when flexible, hides the nav bar and starts the game.
 */
#define LOG_INFO
#define LOG_WARNING

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.Core;
using Elvator.UI.Master;
using Elvator.Services;
using Elvator.UI.NavBar;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Scan
{
	public class ScanViewController : UIViewControllerDynamic , INavBarStackable , IHeaderBar , ITabMenu
	{
		private GameObject mARController;
		private GameObject mARCamera;
		private bool permissionGranted;

		public string NavBarTitle { 
			get {
				return string.Empty;
			} 
		}

		public UINavStackController NavController { get; set; }

		public void OnPush() {
			Debug.LogInfo("OnPush");
		}
		public void OnPop() {
			Debug.LogInfo("OnPop");
		}

		public bool HideNavBarOnShow {
			get
			{
				return false;
			}
		}
		
		//--------------------------------------------------
		// Init
		//--------------------------------------------------
		
		public override void Init ()
		{
			NotificationCenter.AddObserver(OnGameWasTriggeredByARScan,typeof(ElvatorNotification.GameWasTriggeredByARScan));
			NotificationCenter.AddObserver(OnAREventWasTriggered,typeof(ElvatorNotification.AREventWasTriggered));
			NotificationCenter.AddObserver(OnRequestCameraPermissionsDone,typeof(ElvatorNotification.RequestCameraPermissionsDone));

			AddWaitState(1.0f, UIViewController.viewState.showed);
			AddWaitState(1.5f, UIViewController.viewState.hided);

			base.Init();
		}

		private void OnRequestCameraPermissionsDone(Notification notification)
		{
			ElvatorNotification.RequestCameraPermissionsDone note = notification as ElvatorNotification.RequestCameraPermissionsDone;

			if (string.IsNullOrEmpty(note.isPermissionGranted))
			{
				Debug.LogWarning("Camera permissions request failed. Logic error? Assuming granted.");
			}

			// Only the exact string "true" grants access; null, empty or any other value leaves
			// the flag false, so ViewDidShow then skips AR setup.
			permissionGranted = "true".Equals(note.isPermissionGranted);
		}


		//--------------------------------------------------
		// Destroy
		//--------------------------------------------------

		protected override void OnDestroy ()
		{
			NotificationCenter.RemoveObserver(OnGameWasTriggeredByARScan,typeof(ElvatorNotification.GameWasTriggeredByARScan));
			NotificationCenter.RemoveObserver(OnAREventWasTriggered,typeof(ElvatorNotification.AREventWasTriggered));
			NotificationCenter.RemoveObserver(OnRequestCameraPermissionsDone,typeof(ElvatorNotification.RequestCameraPermissionsDone));
			base.OnDestroy();
		}

		private void OnGameWasTriggeredByARScan(Notification notification)
		{
			ElvatorNotification.GameWasTriggeredByARScan note = notification as ElvatorNotification.GameWasTriggeredByARScan;
			NavBarViewController nav = (NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller;
			// The AR controller is disabled whether or not the game is started here.
			if (mARController != null)
			{
				mARController.SetActive(false);
			}
			if(note.isFlexible)
			{
				nav.HideView();
				note.beginGame();
			}
		}

		private void OnAREventWasTriggered(Notification notification)
		{
			UnityEngine.Debug.Log("OnAREventWasTriggered "+notification);

			NavBarViewController nav = (NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller;
			// Only logs, and only when this controller is on top of the nav stack.
			if(nav.Stack.Peek == this)
			{
				UnityEngine.Debug.Log("nav.Stack.Pop count "+nav.Stack.StackCount);
			}
		}

		protected override void ViewDidShow()
		{
			base.ViewDidShow();

			// Without permission the spinner is hidden, no AR object is created, and the
			// full-screen widget is left enabled.
			if (!permissionGranted)
			{
				UIMasterController.Instance.HideSpinner();
				return;
			}	
			
			RootViewHolder.Instance.fullScreenWidget.enabled = false;

			// AR objects are set up one frame after the view shows, and the spinner is hidden only
			// once that deferred step has run.
			DelayedAction.PerformAfterFrames(1, ()=>
			{
				
				// The first show loads and instantiates the prefab; later shows reactivate that
				// same instance instead of creating another one.
				if (mARController == null)
				{
					mARController = Instantiate(Resources.Load<GameObject>("AR/ARController")) as GameObject;
				}
				else
				{
					mARController.SetActive(true);
				}
				// The camera reference is filled in only by ViewDidHide, so on the first show this
				// is still null.
				if (mARCamera != null)
				{
					mARCamera.SetActive(true);
				}
				UIMasterController.Instance.HideSpinner();
			});
		}

		protected override void ViewDidHide()
		{
			base.ViewDidHide();

			if (mARController != null)
			{
				mARController.SetActive(false);
			}
			if (mARCamera == null)
			{
				// Looked up by name once and then cached; if no such object exists yet, the lookup
				// is repeated on the next hide.
				mARCamera = GameObject.Find("BackgroundCamera(Clone)");
			}
			if (mARCamera != null)
			{
				mARCamera.SetActive(false);
			}
			Resources.UnloadUnusedAssets();
			RootViewHolder.Instance.fullScreenWidget.enabled = true;
		}

		public void OnApplicationPause(bool paused)
		{
			if(!AppController.Instance.IsInited)
			{
				return;
			}
		}
	}
}

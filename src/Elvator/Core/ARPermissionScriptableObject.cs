/*
 * Asks for camera permission through the utility manager, then waits for a
 * RequestCameraPermissionsDone notification to decide what happens next.
 * AskForCameraPermissionVuforia stores the caller's callback and the clear-stack flag in fields
 * that the notification handler reads later. Because those fields are overwritten on each request,
 * only the latest request's state is kept. On grant, the scan controller is pushed onto the nav
 * bar stack, or the callback gets null if auto-creation is off. On denial, a popup appears after a
 * short delay, and its button still creates the scan controller.
 */
namespace Elvator.Core
{
    using System;
    using UnityEngine;
    using MisaTro.Services;

    using JaldaTor.Control;
    using TaldeVex.Core.Native.Utils;
    using Elvator.UI.NavBar;
    using Elvator.UI.Master;
    using TaldeVex.Backend.Com;
    using static Elvator.Services.ElvatorNotification;


    public class ARPermissionScriptableObject : ScriptableObject
    {
        /// <summary>
        /// Callback from the most recent request. CallAction invokes it with the pushed scan
        /// controller, or with null when auto-creation is off.
        /// </summary>
        private Action<INavBarStackable> action;
        private NavBarViewController NavController;
        /// <summary>
        /// Set on every request. CreateScanController reads it to choose ClearAndPush over Push.
        /// </summary>
        private bool clearAndPushCallMethod = false;

        #region SerializeFields
        /// <summary>
        /// When false, a granted permission skips the scan controller and only calls the callback,
        /// with null.
        /// </summary>
        public bool createAutomaticallyScanControllerOnCameraGrant = true;        
        #endregion



        void OnEnable()
        {
            UIControllerLibrary library = UIControllerLibrary.Instance;
            // Cached on enable. CreateScanController uses it later without checking it.
            NavController = (NavBarViewController)library.NavBar.Controller;
            
        }

        void OnDisable()
        {
            NotificationCenter.RemoveObserver(OnRequestCameraPermissionsDone, typeof(RequestCameraPermissionsDone));
        }

        public void AskForCameraPermissionVuforia(bool clearStack, Action<INavBarStackable> returnAction)
        {
            this.action = returnAction;
            UnityEngine.Debug.Log("+++++ ARPermissionScriptableObject NotificationCenter.AddObserver");
            // The observer is in place before the request starts, and the handler removes it when
            // the reply arrives.
            NotificationCenter.AddObserver(OnRequestCameraPermissionsDone, typeof(RequestCameraPermissionsDone));

            clearAndPushCallMethod = clearStack;
            UnityEngine.Debug.Log("AskForCameraPermissionVuforia");
            
            UtilityManager utilityManager = UtilityManager.GetInstance();
			// With no utility manager, nothing is requested, and the observer stays registered
			// until a reply arrives or OnDisable runs.
			if (utilityManager != null)
			{
				utilityManager.RequestCameraPermissions();
			}
			else
			{
		        UnityEngine.Debug.Log("ERROR!!!!!!!! <<<<<>>>>>>>>> utilityManager null");
            }
        }


        private void ShowCameraPermissionDeniedPopup()
		{
			UIMasterController.Instance.ShowPopup(
				LocalizationCenter.Localize(LocalizationCenter.Localize("#PopupCameraPermissionDeniedTitle")),
				LocalizationCenter.Localize("#PopupCameraPermissionDeniedBody"),
				() => {
                    // Dismissing the denial popup still pushes the scan controller and calls the
                    // callback with it.
                    CreateScanController();
				}, LocalizationCenter.Localize("#PopupCameraPermissionDeniedOkButton"));
		}



        private void OnGrant()
        {

            if(createAutomaticallyScanControllerOnCameraGrant == true)
            {
                CreateScanController();
            }
            else
            {
                CallAction(null);
            }
            
        }

        private void CreateScanController()
        {
            UIMasterController.Instance.ShowLoadingLabel();

            INavBarStackable newController = (INavBarStackable)UIControllerLibrary.Instance.Scan.Controller;
            if( clearAndPushCallMethod == true)
            {
                NavController.Stack.ClearAndPush(newController);
            }
            else
            {
                NavController.Stack.Push(newController);
            }
            // The callback receives the same controller that was just pushed.
            CallAction(newController);
        }

        private void CallAction(INavBarStackable stackableObject)
        {
            if(action != null)
            {
                action(stackableObject);
            }
        }


        void OnRequestCameraPermissionsDone(Notification notification)
        {
			
            UnityEngine.Debug.Log("----- ARPermissionScriptableObject NotificationCenter.RemoveObserver");
            // Unregistering first means each request is handled once, even if more notifications
            // follow.
            NotificationCenter.RemoveObserver(OnRequestCameraPermissionsDone, typeof(RequestCameraPermissionsDone));

            UnityEngine.Debug.Log("OnRequestCameraPermissionsDone");
            RequestCameraPermissionsDone r = (RequestCameraPermissionsDone)notification;
            // A null or empty value is only logged. It then matches neither "true" nor "false" and
            // reaches the final branch, so it is treated as granted.
            if (string.IsNullOrEmpty(r.isPermissionGranted))
            {
                MisaTro.Services.Debug.LogWarning("Camera permissions request failed. Logic error? Assuming granted.",
                    MisaTro.Services.Debug.LogTag.Untagged);
            }
            string permission = r.isPermissionGranted;
            // The comparison is exact. "True" or "FALSE" would fall to the else branch and be
            // treated as granted.
            if (permission == "true")
            {
                OnGrant();
            }
            else if (permission == "false")
            {
                // The denial popup is deferred by 10 frames instead of being shown from inside the
                // notification callback.
                DelayedAction.PerformAfterFrames(10, () =>
                {
                    ShowCameraPermissionDeniedPopup();
                });
            }
            else
            {
                MisaTro.Services.Debug.LogWarning("Bad value for permission was granted, assuming granted, value = " + permission,
                    MisaTro.Services.Debug.LogTag.Untagged);
                OnGrant();
            }
        
        }
    }
}

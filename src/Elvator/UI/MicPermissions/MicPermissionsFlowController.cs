/*
 * Decides whether the app must ask for microphone permission and routes the flow based on the
 * answer. The request runs only on iOS with a major version of 7 or higher, or whenever
 * debugMicPermissions is set; in every other case the flow transitions straight on with null. The
 * result arrives as a notification, so AddObserver must be called before Run for the answer to be
 * handled. A "false" answer transitions to the micDenied view, whose continue button then ends the
 * flow; an empty or unexpected answer counts as granted.
 */
using static Elvator.Services.ElvatorNotification;
using UnityEngine;
using JaldaTor.Control;
using Debug = MisaTro.Services.Debug;
using TaldeVex.Core.Controller;
using MisaTro.Services;

namespace Elvator.UI.MicPermissions
{
	public class MicPermissionsFlowController : JaldaTor.Control.Flow.FrameDelaySnapFlowController
	{
		/// <summary>
		/// Forces the request to run and treats every answer as denied, so the denial screen can be
		/// tested on any platform.
		/// </summary>
		public bool debugMicPermissions;

		public override void Init()
		{
			if (micDenied == null) {
				// The flow refuses to start without a denial view, since a "false" answer must
				// transition to it.
				throw new System.InvalidOperationException ("micDenied view-controller is null. This flow cannot run. Please fill all slots in the editor.");
			}
			
			micDenied.OnContinueButtonPressed = () => Transition (null);
			
			// The denial view is unloaded whenever it is hidden.
			micDenied.unloadOnHide = true;			
		}
		
		public void AddObserver() {
			NotificationCenter.AddObserver (OnRequestMicrophonePermissionsDone, typeof(RequestMicrophonePermissionsDone));
		}

		protected override void OnDestroy()
		{
			NotificationCenter.RemoveObserver (OnRequestMicrophonePermissionsDone, typeof(RequestMicrophonePermissionsDone));
		}

		protected override void Run()
		{
			Debug.LogInfo ("Run");
			if (ShouldRunMicPermissions()) {
				Debug.LogInfo("Should run mic permissions == true");
				RequestMicPermission();
			} else {
				Debug.LogInfo("Should run mic permissions == false");
				Transition(null);
			}
		}

		private bool ShouldRunMicPermissions()
		{
			if (debugMicPermissions) {
				return true;
			}
			
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				// Permissions only required on iOS
				return false;
			}
			
			// Do not run in iOS6, for example
			try {
				// Drops the first ten characters and keeps the text up to the first dot: a
				// remainder of "7.1.2" gives 7. Any parse failure skips the request.
				var osString = SystemInfo.operatingSystem;
				var cleavedOs = osString.Substring (10);
				int dotIndex = cleavedOs.IndexOf ('.');
				if (dotIndex >= 0) {
					cleavedOs = cleavedOs.Substring (0, dotIndex);
				}
				int osMajor = int.Parse (cleavedOs);
				if (osMajor < 7) {
					return false;
				}
			} catch (System.Exception e) {
				Debug.LogWarning ("Tried to parse operating system version, but failed with exception. Skipping mic permissions. \nException = " + e);
				return false;
			}
			return true;
		}

		private void RequestMicPermission()
		{
			ControllerRepository.GetUtilityControllerInstance ().RequestMicrophonePermissions ();
		}

		private void OnRequestMicrophonePermissionsDone(Notification notification)
		{				
			UnityEngine.Debug.Log("OnRequestMicrophonePermissionsDone");
			RequestMicrophonePermissionsDone notif = notification as RequestMicrophonePermissionsDone;
			
			// A missing answer is logged and treated as granted, so the flow always moves on.
			if (string.IsNullOrEmpty (notif.isPermissionGranted)) {
				Debug.LogWarning ("Mic permissions request failed. Logic error? Assuming granted.");
				Transition(null);
				return;
			}
				
			string granted = notif.isPermissionGranted;
			// In debug mode the real answer is overridden with "false" to reach the denial screen.
			if (debugMicPermissions) {
				granted = "false";
			}
			if (granted == "true") {
				Transition(null);
			} else if (granted == "false") {
				Transition(micDenied);
			} else {
				Debug.LogWarning ("Bad value for permission was granted, assuming granted, value = " + granted);
				Transition(null);
			}
		}
		
		/// <summary>
		/// Assigned in the editor; Init throws if it is left empty.
		/// </summary>
		public MicPermissionsViewController micDenied;
	}
}

/*
 * Fallback utility manager for devices without native support. Each feature does nothing, logs a
 * warning, or opens the given URL or path with Application.OpenURL and then warns. Permission
 * requests report success immediately, and scheduling a notification returns -1 instead of an id.
 */
using UnityEngine;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native.CalendarAlert;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Native.Utils
{
    public class DefaultUtilityManager : UtilityManager
    {
        #region Calendar

        public override void AddToCalendar(string title, string description, System.DateTime date)
		{     
            // Unlike the Android version, nothing is validated or thrown; the arguments are
            // ignored.
            Debug.LogWarning("This device doesn't support AddToCalendar", Debug.LogTag.Untagged);
        }

        #endregion

        public override void PlayStreamedMovie(string url)
        {
            // The URL is still handed to Application.OpenURL before the warning is logged, so the
            // call does more than log.
            Application.OpenURL(url);
            Debug.LogWarning("This device doesn't support PlayMovie", Debug.LogTag.Untagged);
        }
        
        public override void PlayCachedMovie(string path)
        {
            // The cached path is passed to OpenURL as is, with no scheme added.
            Application.OpenURL(path);
            Debug.LogWarning("This device doesn't support PlayMovie", Debug.LogTag.Untagged);
        }

        public override void ShowWebView(string url, bool showControls)
        {
            Application.OpenURL(url);
            // Only this warning includes the URL; showControls is ignored.
            Debug.LogWarning("This device doesn't support ShowWebView. Url = "+url, Debug.LogTag.Untagged);
        }

		/// <summary>
		/// Left empty, so there is no keyboard mode to set here.
		/// </summary>
		public override void SetupInputKeyboard(){}

		#region	INLINE WEBVIEW
		public override void ShowInLineWebView(string url, int x, int y, int width, int height)
        {
            // The three inline web view methods share one warning text, so the log does not say
            // which of them was called.
            Debug.LogWarning("This device doesn't support ShowInLineWebView", Debug.LogTag.Untagged);
        }
        public override void InlineWebViewClose()
        {
            Debug.LogWarning("This device doesn't support ShowInLineWebView", Debug.LogTag.Untagged);
        }
        public override void InlineWebViewSetUrl(string url)
        {
            Debug.LogWarning("This device doesn't support ShowInLineWebView", Debug.LogTag.Untagged);
        }

		#endregion
        public override void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            Debug.LogWarning("This device doesn't support showEmailComposer", Debug.LogTag.Untagged);
        }
        #region Push Notifications

        /// <summary>
        /// Notifications the scheduled.
        /// </summary>
        /// <returns>The scheduled.</returns>
        /// <param name="secondsFromNow">Seconds from now.</param>
        /// <param name="title">Title.</param>
        /// <param name="desc">Desc.</param>
        /// <param name="actionText">Button text. It will be ignored on Android. Only Apple Notificaions needs it.</param>
        public override int ScheduleNotification(long secondsFromNow, string title, string desc, string actionText)
        {
            Debug.LogWarning("This device doesn't support PushNotification", Debug.LogTag.Untagged);
            // -1 marks failure here, where the Android version returns 0.
            return -1;
        }
        public override void CancelNotification(int notificationId)
        {
            // Only logs; this manager never hands out an id to cancel.
            Debug.LogWarning("This device doesn't support PushNotification", Debug.LogTag.Untagged);
        }

        #endregion
        #region Permissions

        public override void RequestMicrophonePermissions()
        {
            // Reports the permission as granted without asking, as the Android version does.
            Listener.RequestMicrophonePermissionsDone("true");
        }

        public override void RequestCameraPermissions()
        {
            Listener.RequestCameraPermissionsDone("true");
        }

        #endregion
    }
}

/*
 * Android implementation of the utility manager. It plays full-screen videos through Unity's
 * Handheld player and schedules local notifications and opens an email composer through Java
 * helper classes. It adds calendar events through the alert manager built by the core controller's
 * frontend factory. Keyboard setup is sent to the Android UI thread through
 * ExecuteMethodOnUIThread. The web view methods and notification cancelling are empty, and
 * permission requests report success straight away.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native.CalendarAlert;

namespace TaldeVex.Core.Native.Utils
{
    public class AndroidUtilityManager : UtilityManager
    {
        // we'll hardcode this for now because no easy android implementation to receive option
        private int _calendarAlertMinutesBefore = 5;
        
        public override void PlayStreamedMovie(string url)
        {
            StartCoroutine(PlayVideoCoroutine(url));
        }

        public override void PlayCachedMovie(string path)
        {
            // Auto-rotation is switched on before playback, as in the streamed path.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Handheld.PlayFullScreenMovie(path);
        }

        private IEnumerator PlayVideoCoroutine(string url)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
            // isPlayingVideo stays true across the call and the following 0.35 s, then clears; the
            // cached path never sets it.
            isPlayingVideo = true;
            Handheld.PlayFullScreenMovie(url);
            yield return new WaitForSeconds(0.35f);
            isPlayingVideo = false;
        }

		/// <summary>
		/// Allows execution on the UI Thread.
		/// </summary>
		protected void ExecuteMethodOnUIThread(Action method)
		{
			// Attaching first lets this run on a thread the JVM does not yet know. The local frame
			// pushed next collects the Java references made here and is popped in finally, even on
			// the early return.
			AndroidJNI.AttachCurrentThread();

			AndroidJNI.PushLocalFrame(0);

			try
			{
				using (AndroidJavaClass uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{

					using (AndroidJavaObject activity = uPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						// The action is queued on the activity's UI thread, so it can run after
						// this method returns; exceptions here are logged by message and not
						// rethrown.
						activity.Call("runOnUiThread",  new AndroidJavaRunnable(method));
					}
				}

				return;
			}

			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
			}

			finally
			{
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sets up the soft input mode of the device keyboard.
		/// </summary>
		public override void SetupInputKeyboard()
		{
			ExecuteMethodOnUIThread(keyboardInputSetup);
		}

		#region	INPUT KEYBOARD

		/// <summary>
		/// Keyboards the input setup.
		/// </summary>
		private void keyboardInputSetup()
		{
			using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow"))
					{
						int softInputAdjustNothing = 0x00000030;

						// The window's soft input mode is set to the value held in
						// softInputAdjustNothing; this needs the UI thread, hence the route
						// through ExecuteMethodOnUIThread.
						window.Call("setSoftInputMode", softInputAdjustNothing);		
					}
				}
			}
		}

		#endregion

		#region	WEBVIEW

		/// <summary>
		/// All web view entry points are empty on Android and return without effect.
		/// </summary>
		public override void ShowWebView(string url, bool showControls)
		{
		}
        public override void ShowInLineWebView(string url, int x, int y, int width, int height)
        {
        }
        public override void InlineWebViewClose()
        {
        }
        public override void InlineWebViewSetUrl(string url)
        {
        }
        
		#endregion

		public override void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
		{
			// The last argument is always an empty string; isHTML is forwarded as given.
			using (AndroidJavaClass cls = new AndroidJavaClass("com.jalnomex.android.common.utils.EmailComposer"))
			{
				cls.CallStatic("showEmailComposer", toAddress, subject, text, isHTML, string.Empty);
			}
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
            using (AndroidJavaClass cls = new AndroidJavaClass("com.jalnomex.android.common.utils.LocalNotificationsManager"))
            {
                // The narrowing cast keeps only the low 32 bits, so values up to int.MaxValue pass
                // through unchanged and larger ones wrap.
                int intSecondsFromNow = (int)secondsFromNow;
                UnityEngine.Debug.Log("AndroidUtilityManager : ScheduleNotification : intSecondsFromNow : " + intSecondsFromNow);
                cls.CallStatic("createNotification", title, desc, intSecondsFromNow, string.Empty);
            }
            // Always 0, since the Java call returns no id; CancelNotification below ignores its
            // argument anyway.
            return 0;
        }

        public override void CancelNotification(int notificationId)
        {
        }

        #endregion
        #region Permissions

        public override void RequestMicrophonePermissions()
        {
            // No prompt is shown; the listener is told at once that the permission was granted.
            Listener.RequestMicrophonePermissionsDone("true");
        }

        public override void RequestCameraPermissions()
        {
            Listener.RequestCameraPermissionsDone("true");
        }

        #endregion

        #region Calendar

        public override void AddToCalendar(string title, string description, System.DateTime date)
        {

            // The alert manager is checked before the title, so a missing plugin is reported even
            // when the title is also invalid.
            ICalendarAlertManager calendarAlertManager = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructAlertManager();
            if (calendarAlertManager == null)
            {
                throw new InvalidOperationException("Cannot set reminder: calendar native plugin reference is null.");
            }

            // Start and end are the same minute, formatted as year/month/day and 24-hour
            // hours:minutes, so the event has no duration and seconds are dropped.
            string startTime = date.ToString("yyyy/MM/dd HH:mm");
            string endTime = startTime;

            if (string.IsNullOrEmpty(title))
            {
                throw new InvalidOperationException("Cannot set reminder: title is null or empty.");
            }

            if (description == null)
            {
                // not required, so nulls and empty strings are ok, just set at least to empty string
                description = string.Empty;
            }

            string eventId;
            // The five minutes set in _calendarAlertMinutesBefore are passed as the alert lead
            // time.
            eventId = calendarAlertManager._CreateCalendarEventAndAlert(startTime, endTime, title, description, _calendarAlertMinutesBefore);

            // handle result
            if (string.IsNullOrEmpty(eventId))
            {
                // don't know how this could happen, but handle just in case 
                // - as it should, because there's nothing we can do
                throw new InvalidOperationException("Failed to set reminder: eventId came back null.");
            }

            if (eventId == "NULL")
            {
                throw new InvalidOperationException("Failed to set reminder: eventId came back NULL from native code.");
            }

            // A "DENIED" result is only logged, not thrown, and any other non-empty id counts as
            // success.
            if (eventId == "DENIED")
            {
                MisaTro.Services.Debug.LogInfo("User permission was denied.", MisaTro.Services.Debug.LogTag.Untagged);
            }
        }

        #endregion
    }
}

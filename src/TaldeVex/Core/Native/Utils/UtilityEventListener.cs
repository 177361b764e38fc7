/*
 * Receives the native answers to the permission requests (also by UnitySendMessage to its game
 * object) and posts them as notifications.
 */
using UnityEngine;
using MisaTro.Services;
using Elvator.Services;

namespace TaldeVex.Core.Native.Utils
{
    public class UtilityEventListener : MonoBehaviour
    {
        /// <summary>
        /// Public and taking a string so the native side can reach it by method name; the answer is
        /// logged and forwarded as received, not parsed, so each listener interprets it.
        /// </summary>
        public void RequestMicrophonePermissionsDone(string isPermissionGranted)
        {
            MisaTro.Services.Debug.LogDebug("RequestMicrophonePermissionsDone: " + isPermissionGranted, MisaTro.Services.Debug.LogTag.Untagged);
            NotificationCenter.PostNotification(new ElvatorNotification.RequestMicrophonePermissionsDone { sender = this, isPermissionGranted = isPermissionGranted });
        }

        /// <summary>
        /// Same path as the microphone answer, under its own notification type so listeners can
        /// tell the two requests apart.
        /// </summary>
        public void RequestCameraPermissionsDone(string isPermissionGranted)
        {
            MisaTro.Services.Debug.LogDebug("RequestCameraPermissionsDone: " + isPermissionGranted, MisaTro.Services.Debug.LogTag.Untagged);
            NotificationCenter.PostNotification(new ElvatorNotification.RequestCameraPermissionsDone { sender = this, isPermissionGranted = isPermissionGranted });
        }
    }
}

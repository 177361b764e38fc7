/*
 * iOS Intrasonics manager that calls two functions linked into the player binary, passing the
 * listener object's name so native code can message results back to it.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using UnityEngine;
    using System.Runtime.InteropServices;

    public class IOSIntrasonicsManager : IntrasonicsManager
    {

        /// <summary>
        /// "__Internal" binds to symbols compiled into the app itself, so these functions resolve
        /// only in an iOS build that contains them.
        /// </summary>
        [DllImport("__Internal")]
        public static extern void startIntrasonics(string callBackRefName);

        [DllImport("__Internal")]
        public static extern void stopIntrasonics();

        public IOSIntrasonicsManager() : base()
        {
        }

        public override void StartListening()
        {
                // Skipping on other platforms keeps the extern from being called where it cannot
                // resolve.
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                    return;

            MisaTro.Services.Debug.LogWarning("About to start listening: listenerCallbackRefName: " + IntrasonicsEventListener.listenerCallbackRefName, MisaTro.Services.Debug.LogTag.Untagged);
            startIntrasonics(IntrasonicsEventListener.listenerCallbackRefName);
        }

        public override void StopListening()
        {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                    return;

            MisaTro.Services.Debug.LogInfo("iOSIntrasonicsManager: stopListening", MisaTro.Services.Debug.LogTag.Untagged);
            stopIntrasonics();
        }

    }
}

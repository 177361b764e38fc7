/*
 * Starts and stops Intrasonics listening on Android by calling static methods of a Java plugin
 * class, passing the IntrasonicsEventListener object name so native results are sent back to that
 * object.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using UnityEngine;
    using MisaTro.Services;

    public class AndroidIntrasonicsManager : IntrasonicsManager
    {
        private AndroidJavaClass intrasonicsPlugin = new AndroidJavaClass("com.jalnomex.android.intrasonics.IntrasonicsPlugin");

        public AndroidIntrasonicsManager() : base()
        {
        }

        public override void StartListening()
        {
                // Guard keeps the JNI call from running outside an Android player.
                if (Application.platform != RuntimePlatform.Android)
                    return;

            MisaTro.Services.Debug.LogInfo("AndroidIntrasonicsManager:StartListening", MisaTro.Services.Debug.LogTag.Untagged);
            // listenerCallbackRefName is set by IntrasonicsEventListener.Init, so Init must run
            // first or the plugin receives null.
            intrasonicsPlugin.CallStatic("startIntrasonics", IntrasonicsEventListener.listenerCallbackRefName);
        }

        public override void StopListening()
        {
                if (Application.platform != RuntimePlatform.Android)
                    return;

            MisaTro.Services.Debug.LogInfo("AndroidIntrasonicsManager:StopListening", MisaTro.Services.Debug.LogTag.Untagged);
            intrasonicsPlugin.CallStatic("stopIntrasonics");
        }

    }
}

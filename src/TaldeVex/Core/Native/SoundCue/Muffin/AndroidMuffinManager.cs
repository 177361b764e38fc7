/*
 * Android Mufin manager that drives a Java plugin singleton through JNI. Start gives the plugin
 * the MuffinEventListener object name, stop halts it, and fingerprint files are loaded one path at
 * a time. Start and stop then call the base MuffinManager, which sets the listening flag and
 * flushes queued triggers.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using UnityEngine;

    public class AndroidMuffinManager : MuffinManager
    {
        private AndroidJavaClass javaMufinPlugin_cls = new AndroidJavaClass("com.yummimedia.mufin.MufinPlugin");

        public AndroidMuffinManager() : base()
        {
        }

        public override void StartListening()
        {
                if (Application.platform != RuntimePlatform.Android)
                    return;

            // The plugin instance is fetched on each call and its JNI reference released by using,
            // while javaMufinPlugin_cls keeps the class reference for the manager's lifetime.
            using(AndroidJavaObject javaMufinPlugin = javaMufinPlugin_cls.GetStatic<AndroidJavaObject>("instance"))
            {
                javaMufinPlugin.Call("startMufin", MuffinEventListener.listenerCallbackRefName);
            }

            // The base call comes after the native start, so queued triggers are added, and their
            // fingerprints loaded, after the plugin has been started.
            base.StartListening ();  
            MisaTro.Services.Debug.LogDebug("AndroidMuffinManager: StartListening", MisaTro.Services.Debug.LogTag.Untagged);

        }

        public override void StopListening()
        {
            using(AndroidJavaObject javaMufinPlugin = javaMufinPlugin_cls.GetStatic<AndroidJavaObject>("instance"))
            {
                javaMufinPlugin.Call("stopMufin");
            }

            base.StopListening ();
             MisaTro.Services.Debug.LogDebug("AndroidMuffinManager:  StopListening ", MisaTro.Services.Debug.LogTag.Untagged);
        }

        /// <summary>
        /// Called through ThreadMarshaller from MuffinManager.AddTrigger, once per metadata path.
        /// </summary>
        public override void LoadSingleFingerPrint(string path)
        {
            using(AndroidJavaObject muffinPlugin = javaMufinPlugin_cls.GetStatic<AndroidJavaObject> ("instance"))
            {
                muffinPlugin.Call ("loadSingleFingerPrint", path);
            }
            MisaTro.Services.Debug.LogDebug("AndroidMuffinManager: LoadSingleFingerPrint ", MisaTro.Services.Debug.LogTag.Untagged);
        }
    }
}

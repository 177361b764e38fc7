/*
 * Implements push registration, unregistration and launch-intent lookup on Android by calling
 * native Java through Unity's JNI bridge. Register and unregister store the caller's callback,
 * then give the native side the name of a listener GameObject and the name of a method on it. The
 * outcome arrives later as a message to that object, which forwards it to
 * PushNotificationManager.GetInstance(). getPushTriggerCueId reads a string extra from the current
 * activity's intent and caches it on this object and on the singleton.
 */
namespace TaldeVex.Core.Native.PushNotification
{
    using UnityEngine;
    using System; // for Action

    public class AndroidPushNotificationManager : PushNotificationManager
    {
        public AndroidPushNotificationManager()
        {
        }

        public override bool RegisterForPush(string deviceToken, Action<string, string> registerCallback, string pushServiceName = "GCM")
        {
            // Stored before any native call because the reply arrives later through
            // PushNotificationEventListener, which reads the callback from the GetInstance()
            // singleton; callers must therefore call this on that singleton for the callback to be
            // found.
            this.registerCallback = registerCallback;
            string listenerCallbackRefName = PushNotificationEventListener.ListenerCallbackRefName;
            // The listener object is created only once: Init renames it to
            // ListenerCallbackRefName, so later Find calls locate it and skip creation. Native
            // code addresses its reply by this name, so the object must exist under it before the
            // native call.
            if (GameObject.Find(listenerCallbackRefName) == null)
                new GameObject().AddComponent<PushNotificationEventListener>().Init();

            // Contains is used instead of equality, so any service name that includes the
            // substring goes to UmengServiceManager; every other name, the default included, goes
            // to the Java plugin.
            if(pushServiceName.Contains("UMENG"))
            {
                UmengServiceManager.RegisterForPushNotification(listenerCallbackRefName, "RemoteRegistrationSucceeded");
            }
            else
            {
                // Both the class and its static instance hold JNI references, and the using blocks
                // release them once the two calls return.
                using (AndroidJavaClass javaIntrastonicPluginCls = new AndroidJavaClass("com.jalnomex.android.PushNotification.PushNotificationListener"))
                using (AndroidJavaObject androidIntrasonicsPluginInstance = javaIntrastonicPluginCls.GetStatic<AndroidJavaObject>("instance"))
                {
                    // bind passes the listener object's name, and the next call passes the name of
                    // the method on that object that receives the result.
                    androidIntrasonicsPluginInstance.Call("bind", listenerCallbackRefName);
                    // The string returned here is discarded; the outcome arrives only through the
                    // listener.
                    androidIntrasonicsPluginInstance.Call<string>("registerForNotification", deviceToken, "RemoteRegistrationSucceeded");
                }
            }
            // true only means the request was issued; success or failure is reported later through
            // the callback.
            return true;
        }

        public override bool UnregisterFromPush(Action<string> unregisterCallback, string pushServiceName = "GCM")
        {
            // Unlike registration, this does not create the listener object, so the reply is
            // delivered only if RegisterForPush created it earlier.
            this.unregisterCallback = unregisterCallback;
            string listenerCallbackRefName = PushNotificationEventListener.ListenerCallbackRefName;

            if(pushServiceName.Contains("UMENG"))
            {
                UmengServiceManager.UnregisterForPushNotification(listenerCallbackRefName, "RemoteUnregistrationSucceeded");
            }
            else
            {
                using (AndroidJavaClass javaIntrastonicPluginCls = new AndroidJavaClass("com.jalnomex.android.PushNotification.PushNotificationListener"))
                using (AndroidJavaObject androidIntrasonicsPluginInstance = javaIntrastonicPluginCls.GetStatic<AndroidJavaObject>("instance"))
                {
                    androidIntrasonicsPluginInstance.Call("bind", listenerCallbackRefName);
                    androidIntrasonicsPluginInstance.Call<string>("unregisterFromNotification", "RemoteUnregistrationSucceeded");
                }
            }
            return true;
        }

        public override string getPushTriggerCueId()
        {
            try
            {
                string triggerCueId = null;
                // Walks UnityPlayer.currentActivity, then getIntent, then getExtras, stopping at
                // the first null link; if any link is missing, triggerCueId stays null and null is
                // cached below.
                using (AndroidJavaClass unityContextClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                if (unityContextClass != null)
                {
                    using (AndroidJavaObject unityActivity = unityContextClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    if (unityActivity != null)
                    {
                        using (AndroidJavaObject intent = unityActivity.Call<AndroidJavaObject>("getIntent"))

                        if (intent != null)
                        {
                            using (AndroidJavaObject extras = intent.Call<AndroidJavaObject>("getExtras"))
                            if (extras != null)
                            {
                                using (AndroidJavaObject keySet = extras.Call<AndroidJavaObject>("keySet"))
                                if (keySet != null)
                                {
                                    string pnsMessageBody = extras.Call<string>("getString", "id");
                                    // Bundle.getString returns null for an absent key, so a launch
                                    // intent without this extra also yields null.
                                    triggerCueId = extras.Call<string>("getString", "triggerCueId");
                                }
                            }
                        }
                    }
                }
                // Written to this object and to the singleton so both report the same value; the
                // return value is read back from the singleton.
                PushTriggerCueId = triggerCueId;
                PushNotificationManager.GetInstance().PushTriggerCueId = triggerCueId;

                return PushNotificationManager.GetInstance().PushTriggerCueId;
            }
            catch (Exception ex)
            {
                // Any JNI failure is logged and becomes a null result, and the cached values keep
                // what they held before.
                Debug.LogWarning("Failed to retrieve extra data: Exception: " + ex);
            }
            return null;
        }

    }
}

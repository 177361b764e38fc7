/*
 * Unity component that receives native push results, addressed by GameObject name, and forwards
 * them to the PushNotificationManager singleton.
 */
namespace TaldeVex.Core.Native.PushNotification
{
    using UnityEngine;

    public class PushNotificationEventListener : MonoBehaviour
    {
        /// <summary>
        /// Static so the creator and the native side agree on one name; the object is findable
        /// under it only after Init runs.
        /// </summary>
        private static string gameObjectName = "_PushNotificationListener";

        public static string ListenerCallbackRefName
        {
            get
            {
                return gameObjectName;
            }
        }

        public void Init()
        {
            gameObject.name = gameObjectName;
        }

        /// <summary>
        /// Invoked by name from native code, so this name must match the string passed in
        /// RegisterForPush.
        /// </summary>
        public void RemoteRegistrationSucceeded(string msg)
        {
            PushNotificationManager.GetInstance().RemoteRegistrationSucceeded(msg);
        }

        public void RemoteUnregistrationSucceeded(string msg)
        {
            PushNotificationManager.GetInstance().RemoteUnregistrationSucceeded(msg);
        }
    }
}

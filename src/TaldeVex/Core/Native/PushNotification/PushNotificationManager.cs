/*
 * Base class and lazily created singleton for push handling; GetInstance picks the Android or
 * default subclass by runtime platform. Subclasses store the caller's callbacks in the protected
 * fields. The listener's replies come back through RemoteRegistrationSucceeded and
 * RemoteUnregistrationSucceeded, which parse the message and pass it to those callbacks.
 */
namespace TaldeVex.Core.Native.PushNotification
{
    using System; // for Action

    public abstract class PushNotificationManager
    {
        private const string FAILED_TEXT = "FAILED";
        private const char DEFAULT_SPLIT_CHAR = '|';

        protected Action<string, string> registerCallback;
        protected Action<string> unregisterCallback;
        private static PushNotificationManager instance;
        private string pushTriggerCueId;

        public abstract bool RegisterForPush(string deviceToken, Action<string, string> registerCallback, string pushServiceName);

        public abstract bool UnregisterFromPush(Action<string> unregisterCallback, string pushServiceName);

        public abstract string getPushTriggerCueId();

        protected PushNotificationManager()
        {
        }

        private static readonly object padlock = new object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops a thread that waited on the lock from building a second instance.
        /// </summary>
        public static PushNotificationManager GetInstance()
        {
            if (instance == null)
            {
                lock (padlock)
                {
                    if (instance != null)
                    {
                        return instance;
                    }

                    instance = _getInstance();
                }
            }

            return instance;
        }

        private static PushNotificationManager _getInstance()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                return new AndroidPushNotificationManager ();
            }

            return new DefaultPushNotificationManager ();
        }

        public void RemoteRegistrationSucceeded(string msg)
        {
            // With no stored callback the reply is dropped.
            if (registerCallback == null)
                return;

            // The '|' must sit at index 1 or later, so at least one character precedes it. For
            // example, "abc|def" calls back ("abc", "def"), while "|def", "abc", empty or null
            // calls back ("FAILED", null).
            if (string.IsNullOrEmpty(msg) || msg.IndexOf(DEFAULT_SPLIT_CHAR) < 1)
            {
                registerCallback(FAILED_TEXT, null);
                return;
            }

            // Elements past the second are ignored: "a|b|c" calls back ("a", "b").
            string[] elements = msg.Split(new char[]{DEFAULT_SPLIT_CHAR});
            registerCallback(elements[0], elements[1]);
        }

        public void RemoteUnregistrationSucceeded(string msg)
        {
            if (unregisterCallback == null)
                return;

            // The raw message is passed through unparsed.
            unregisterCallback(msg);
        }
         
        public string PushTriggerCueId
        {
            get
            {
                return this.pushTriggerCueId;
            }
            set
            {
                this.pushTriggerCueId = value;
            }
        }
    }
}

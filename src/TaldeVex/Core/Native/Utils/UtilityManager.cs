/*
 * Native utilities (movies, web views, e-mail composer, local notifications, calendar, permissions)
 * behind one MonoBehaviour singleton. GetInstance builds the platform manager on its own game object,
 * next to the listener that receives the native permission answers.
 */
using UnityEngine;

namespace TaldeVex.Core.Native.Utils
{
    public abstract class UtilityManager : MonoBehaviour
    {
        /// <summary>
        /// Created once by GetInstance on a DontDestroyOnLoad game object, so the manager and its
        /// listener survive scene loads.
        /// </summary>
        private static UtilityManager instance;
        private static readonly object padlock = new object();

        protected bool isPlayingVideo;

        /// <summary>
        /// Set only at creation to the listener on the same game object, so the two share its
        /// lifetime.
        /// </summary>
        public UtilityEventListener Listener { get; private set; }

        /// <summary>
        /// Checks again inside the lock so two first callers can't each build a game object; once
        /// set, later calls skip the lock.
        /// </summary>
        public static UtilityManager GetInstance()
        {
            if (instance == null)
            {
                lock (padlock)
                {
                    if (instance != null)
                        return instance;
                    instance = _getInstance();
                }
            }
            return instance;
        }

        private static UtilityManager _getInstance()
        {
            GameObject go = new GameObject("_UtilityManager");
            DontDestroyOnLoad(go);
            // Android gets AndroidUtilityManager; every other platform, the editor included, gets
            // DefaultUtilityManager.
            UtilityManager utilityManager = Application.platform == RuntimePlatform.Android ? (UtilityManager)go.AddComponent<AndroidUtilityManager>() : go.AddComponent<DefaultUtilityManager>();
            utilityManager.Listener = go.AddComponent<UtilityEventListener>();
            return utilityManager;
        }

        public abstract void PlayStreamedMovie(string url);
        public abstract void PlayCachedMovie(string path);
        public abstract void SetupInputKeyboard();
        public abstract void ShowWebView(string url, bool showControls);
        public abstract void ShowInLineWebView(string url, int x, int y, int width, int height);
        public abstract void InlineWebViewClose();
        public abstract void InlineWebViewSetUrl(string url);
        public abstract void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML);
        /// <summary>
        /// Returns an id that CancelNotification takes to cancel the same notification.
        /// </summary>
        public abstract int ScheduleNotification(long secondsFromNow, string title, string desc, string actionText);
        public abstract void CancelNotification(int notificationId);
        public abstract void RequestMicrophonePermissions();
        public abstract void RequestCameraPermissions();
        public abstract void AddToCalendar(string title, string description, System.DateTime date);
    }
}

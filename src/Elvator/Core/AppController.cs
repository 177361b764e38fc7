/*
 * Boots the app from the scene's root object, then answers app-wide questions. Awake records the
 * singleton and whether a launch has ever finished. Start attaches or reuses the service
 * components, builds and registers the core controller, and brings up the player, basket sync and
 * other controllers. It then initialises the UI master and, one frame later, runs the startup
 * flow, which ends on the first page and stores the launch flag. An app-update notice can arrive
 * at any point; it is kept as a pending action and shown only once the first page is reached.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

using MisaTro.Services;
using MisaTro.Unity;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using Elvator.Business.Native;
using Elvator.Services;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using JaldaTor.Control;

using Debug = MisaTro.Services.Debug;

namespace Elvator.Core
{
    /// <summary>
    /// The app's root behaviour, as the scene holds it. Start brings the app up in the order the
    /// code needs: the service adapters, the core controller, the player and basket, the UI root,
    /// then the loader and the startup flow, and finally the first page.
    /// </summary>
    public class AppController : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key that is set to 1 only when the startup flow finishes. While it is absent
        /// it reads as 0, so a launch that quits before finishing still counts as the first one
        /// next time.
        /// </summary>
        const string PREFS_KEY_LAUNCHED = "AppController.Launched";

        /// <summary>
        /// Set in Awake. OnDestroy clears it only if it still points at this object, so destroying
        /// another instance leaves the live one in place.
        /// </summary>
        public static AppController Instance { get; private set; }

        public DebugInfo debugInfo = new DebugInfo();

        /// <summary>
        /// Becomes true once the UI master is initialised, before the loader and the startup flow
        /// run.
        /// </summary>
        public bool IsInited { get; private set; }

        /// <summary>
        /// Read in Awake, before Start's flow writes the key, so it stays true for the whole first
        /// session even after the flag is saved.
        /// </summary>
        bool _firstLaunch;
        NetworkMonitor _networkMonitor;
        /// <summary>
        /// Set after GoFirstPage. Until then, OnAppUpdateAvailable only stores the popup and does
        /// not show it.
        /// </summary>
        bool _firstPageReached;
        /// <summary>
        /// Holds the pending update popup. Each notice overwrites it, so only the latest one is
        /// kept.
        /// </summary>
        Action _updatePopup;

        #region Start
        void Awake()
        {
            Instance = this;
            _firstLaunch = PlayerPrefs.GetInt(PREFS_KEY_LAUNCHED, 0) == 0;
        }

        void Start()
        {
            Adapter<DebugAdapter>().Init();
            Adapter<ThreadMarshallAdapterUnity>().Init();
            Adapter<DelayedActionAdapterUnity>().Init();
            Adapter<WebAdapter>().Init();
            Adapter<GeoLocationAdapter>().Init();
            // Kept in a field for IsInternetConnected, which returns false while this is still
            // null.
            _networkMonitor = Adapter<NetworkMonitor>();
            _networkMonitor.Init();
            LocalizationAdapterNGUI localization = Adapter<LocalizationAdapterNGUI>();
            localization.Init();

            FrontendFactory frontendFactory = new FrontendFactory();
            // The same factory serves as the core's frontend and as the source of its
            // persistent-data path.
            CoreController coreController = new CoreController(frontendFactory, frontendFactory.GetPersistentDataPath());
            coreController.Initialize();
            // Registration comes before all the ControllerRepository lookups that follow.
            ControllerRepository.RegisterCoreController(coreController);
            localization.ChangeLocalization(ControllerRepository.GetConfigControllerInstance().languageName);
            InitUmeng(ControllerRepository.GetConfigControllerInstance());

            NotificationCenter.AddObserver(OnAppUpdateAvailable, typeof(ElvatorNotification.AppUpdateAvailable));

            // These getters are called only to create each controller or COM at this point in the
            // order; their results are discarded.
            ControllerRepository.GetCityPickerControllerInstance();
            ControllerRepository.GetPlayerControllerInstance().InitPlayer();
            coreController.InitBasketSynch();
            ControllerRepository.GetSoundCueControllerInstance();
            ComRepository.GetContentUnlockedCOMInstance();
            ComRepository.GetAnalyticsCOMInstance();
            ControllerRepository.GetPushNotificationControllerInstance().RegisterForPush();

            // Looks on this object first, then anywhere in the scene.
            UIMasterController master = GetComponent<UIMasterController>() ?? FindObjectOfType<UIMasterController>();
            master.Init();
            IsInited = true;

            master.ShowLoader();
            // The startup flow starts one frame after the loader is shown, and it hides the loader
            // first.
            DelayedAction.PerformAfterFrames(1, () =>
            {
                master.HideLoader();
                master.RunStartupFlow(last =>
                {
                    // The launch flag is written only here, at the end of the startup flow.
                    PlayerPrefs.SetInt(PREFS_KEY_LAUNCHED, 1);
                    PlayerPrefs.Save();
                    UINavStackController stack = ((NavBarViewController)master.Library.NavBar.Controller).Stack;
                    // The last view is hidden unless it is the top of the nav stack. With an empty
                    // stack it is always hidden. A view that is not an INavBarStackable becomes
                    // null through the cast, so it is hidden too.
                    if (last != null && (stack.StackCount == 0 || stack.Peek != last as INavBarStackable)) last.HideView();
                    master.ShowNavBar();
                    master.ShowTabMenu(true);
                    master.GoFirstPage();
                    _firstPageReached = true;
                    // Shows any update popup that arrived before the first page.
                    ShowUpdatePopup();
                });
            });
        }

        /// <summary>Starts Umeng where config enables it, as an analytics or a push service, with its keys from config.</summary>
        static void InitUmeng(ConfigController config)
        {
            // Both settings are joined and searched case-insensitively. For example, "umeng" in
            // either setting, or a list such as "X,UMENG", turns the services on.
            string services = config.GetConfigValueText("AnalyticsController.Services") + "," + config.GetConfigValueText("PushNotificationController.Notification.Android.Server");
            if (services.ToUpperInvariant().Contains("UMENG"))
                UmengServiceManager.initUmengServices(config.GetConfigValueText("Umeng.AppKey"), config.GetConfigValueText("Umeng.MessageSecret"), config.GetConfigValueText("Umeng.Channel"));
        }

        T Adapter<T>() where T : Component
        {
            // Returns the T already on this object, or adds one, so fetching through here never
            // creates a second copy.
            T adapter = GetComponent<T>();
            return adapter != null ? adapter : gameObject.AddComponent<T>();
        }

        void OnDestroy()
        {
            NotificationCenter.RemoveObserver(OnAppUpdateAvailable, typeof(ElvatorNotification.AppUpdateAvailable));
            if (Instance == this) Instance = null;
        }

        void OnAppUpdateAvailable(Notification notification)
        {
            var note = (ElvatorNotification.AppUpdateAvailable)notification;
            // The work is marshalled to the UI thread, where Start's callbacks also read and write
            // _updatePopup and _firstPageReached.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("AppController.OnAppUpdateAvailable", () =>
            {
                _updatePopup = () =>
                {
                    // States other than FORCE_UPDATE and UPDATE produce an action that shows
                    // nothing.
                    if (note.state == ClientUpdateState.FORCE_UPDATE)
                        UIMasterController.Instance.ShowForcedUpdatePopup(note.message, note.url);
                    else if (note.state == ClientUpdateState.UPDATE)
                        UIMasterController.Instance.ShowUpdatePopup(note.message, note.url);
                };
                // Before the first page the action only waits, and Start's final callback runs it.
                if (_firstPageReached) ShowUpdatePopup();
            }), false);
        }

        // The popup, and the page behind its OK, need the nav bar: they wait for the first page.
        void ShowUpdatePopup()
        {
            // The field is cleared before the action runs, so each notice shows at most once.
            Action show = _updatePopup;
            _updatePopup = null;
            if (show != null) show();
        }
        #endregion

        #region Startup questions
        /// <summary>
        /// Reports the flag as it was read in Awake, not the value written at the end of startup.
        /// </summary>
        public bool IsFirstLaunch()
        {
            return _firstLaunch;
        }

        public bool IsOnboardingRequired()
        {
            return ControllerRepository.GetConfigControllerInstance().IsOnboardingRequired;
        }

        public bool IsDateOfBirthRequired()
        {
            // True only when config asks for a birth date and the stored one is still the
            // DateTime.MinValue default.
            return ControllerRepository.GetConfigControllerInstance().IsDateOfBirthRequired
                && ControllerRepository.GetPlayerControllerInstance().PlayerDOB == DateTime.MinValue;
        }

        public bool IsGenderRequired()
        {
            // True only when config asks for a gender and the player's is still UNSET.
            return ControllerRepository.GetConfigControllerInstance().IsGenderRequired
                && ControllerRepository.GetPlayerControllerInstance().PlayerGender == Player.GenderChoice.UNSET;
        }

        public bool IsThemeSelectRequired()
        {
            // the theme picked at the first launch is kept (AppThemeController)
            return ControllerRepository.GetConfigControllerInstance().IsThemeSelectRequired && _firstLaunch;
        }
        #endregion

        #region Device
        public bool IsInternetConnected()
        {
            return _networkMonitor != null && _networkMonitor.IsInternetConnected();
        }

        /// <summary>Vibrates the phone when config enables vibration and the player's settings have it on.</summary>
        public void Vibrate()
        {
            SettingsCom settings = ComRepository.GetSettingsCOMInstance();
            if (settings.VibrateEnabled && settings.VibrateOn)
                Handheld.Vibrate();
        }

        /// <summary>Version, device and player id, appended to feedback e-mails.</summary>
        public string AppInfo
        {
            get
            {
                return "Version: " + ControllerRepository.GetConfigControllerInstance().ClientVersion
                    + "\nDevice: " + ControllerRepository.GetDeviceControllerInstance().GetDeviceModel()
                    + "\nOS: " + SystemInfo.operatingSystem
                    + "\nId: " + ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            }
        }
        #endregion

        /// <summary>The worker threads and web requests the app has running, and the requests that failed.</summary>
        public class DebugInfo
        {
            /// <summary>
            /// One lock guards all three lists, and every member takes it before touching them.
            /// </summary>
            readonly object _lock = new object();
            readonly List<KeyValuePair<Thread, string>> _threads = new List<KeyValuePair<Thread, string>>();
            readonly List<string> _wwwRequests = new List<string>();
            readonly List<string> _errorWWWRequests = new List<string>();

            public void AddThread(Thread thread, string name)
            {
                lock (_lock)
                {
                    // Dead threads are pruned on each add and on each read, so only live ones
                    // build up.
                    _threads.RemoveAll(t => !t.Key.IsAlive);
                    _threads.Add(new KeyValuePair<Thread, string>(thread, name));
                }
            }

            public void AddWWWRequest(string url)
            {
                // The same URL can be listed more than once, and RemoveWWWRequest drops only its
                // first match.
                lock (_lock) _wwwRequests.Add(url);
            }

            public void RemoveWWWRequest(string url)
            {
                lock (_lock) _wwwRequests.Remove(url);
            }

            public void AddErrorWWWRequest(string url)
            {
                // Failed URLs are only ever added, so this list grows for the whole session.
                lock (_lock) _errorWWWRequests.Add(url);
            }

            public List<string> RunningThreads
            {
                // Prunes dead threads, then returns their names as a new list.
                get { lock (_lock) { _threads.RemoveAll(t => !t.Key.IsAlive); return _threads.ConvertAll(t => t.Value); } }
            }

            /// <summary>
            /// Returns copies made under the lock, so callers can enumerate them while other
            /// threads change the originals.
            /// </summary>
            public List<string> WWWRequests { get { lock (_lock) return new List<string>(_wwwRequests); } }
            public List<string> ErrorWWWRequests { get { lock (_lock) return new List<string>(_errorWWWRequests); } }
        }
    }
}

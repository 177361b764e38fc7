/*
 * Loads Vuforia image datasets in the background and reports recognized image targets to the
 * ARController. A coroutine started in OnEnable waits until an ImageTracker exists. Every 0.8
 * seconds it then checks whether the ARController lists a dataset whose file exists but has not
 * yet been loaded; if so, it stops the tracker and raises a flag. The next Update sees the flag,
 * loads at most four such datasets, registers with every trackable and restarts the tracker.
 * Tracking callbacks turn detected or tracked targets into VuforiaEvents, and blacklisted device
 * models never load datasets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MisaTro.Services;
using TaldeVex.Core.Controller;



namespace TaldeVex.Core.Native.AR
{
    public class VuforiaEventListener : MonoBehaviour, ITrackableEventHandler, ITrackerEventHandler
    {
        private const string blackListKey = "vuforiaLocalDatasetBlackList";

        #region Declarations
        private ARController _aRController;
        private QCARBehaviour _QCAR = null;
        private ImageTracker _imageTracker;
        private bool _isInitialized = false;

        /// <summary>
        /// URLs already handled by Update. Each URL is added before its Load call, so a dataset
        /// whose load fails is never retried.
        /// </summary>
        List<string> vuforiaDataSetsLoaded = new List<string>();

        /// <summary>
        /// numberOfSecondsLoop is the pause between checks in LoadDatasetLoop, and
        /// maximumNumberOfLoadedDatasetXLoop caps how many datasets a single Update pass loads.
        /// </summary>
        float numberOfSecondsLoop = 0.8f;
        int maximumNumberOfLoadedDatasetXLoop = 4;

        /// <summary>
        /// loadNextDatasets is set by the coroutine after it stops the tracker, and Update clears
        /// it when loading is done. dontLoadDataset is set in Awake for blacklisted device models.
        /// </summary>
        bool loadNextDatasets;
        bool dontLoadDataset;

        string[] blackListModel;

        private IEnumerator loadDatasetRoutine;

        private static VuforiaEventListener _INSTANCE = null;
        #endregion


        #region Public Methods

        /// <summary>
        /// Only reports the case where this is called before Init; an initialized listener does
        /// nothing here.
        /// </summary>
        public void OnInitialized()
        {
            if (!_isInitialized)
            {
                MisaTro.Services.Debug.LogError("QCAR expects the listener to be initialized, but it isn't yet. Logic fail.", MisaTro.Services.Debug.LogTag.Untagged);
                return;
            }
        }

        #endregion

        #region Unity Lifecycle
        public void Start()
        {

        }

        void OnEnable()
        {
            // A fresh coroutine is created each time the component is enabled, and OnDisable stops
            // the stored one, so disabling and re-enabling restarts the wait for the tracker.
            loadDatasetRoutine = LoadDatasetLoop(numberOfSecondsLoop, maximumNumberOfLoadedDatasetXLoop);
            StartCoroutine(loadDatasetRoutine);
        }

        void OnDisable()
        {
            if (loadDatasetRoutine != null)
                StopCoroutine(loadDatasetRoutine);
        }
        #endregion
        
        #region Singleton Pattern Methods
        public static VuforiaEventListener Instance
        {
            get
            {
                // Returns null, after logging an error, until some instance's Awake has run.
                if (_INSTANCE == null)
                {
                    MisaTro.Services.Debug.LogError("Instance not available yet.", MisaTro.Services.Debug.LogTag.Untagged);
                }
                
                return _INSTANCE;
            }
        }

        public void Awake()
        {
            // The first instance to wake becomes the singleton. A later one destroys only its own
            // component, but the blacklist check below still runs for it. A device counts as
            // blacklisted when SystemInfo.deviceModel exactly equals one of the configured
            // strings, compared case-sensitively.
            if (_INSTANCE == null)
                _INSTANCE = this;
            else
            {
                MisaTro.Services.Debug.LogError("There are two Vuforia Event Listeners instantiated. This is not permitted. Slower one being destroyed.", MisaTro.Services.Debug.LogTag.Untagged);
                UnityEngine.Object.Destroy(this);
            }

            blackListModel = ControllerRepository.GetConfigControllerInstance().VuforiaLocalDatasetBlackList;

            if (blackListModel != null)
            {
                string deviceModel = SystemInfo.deviceModel;
                foreach (string bl in blackListModel)
                {
                    if (deviceModel == bl)
                    {
                        dontLoadDataset = true;
                        break;
                    }
                }
            }
        }

       


        #endregion
                        
        #region ITrackableEventHandler Methods
        /// <summary>
        /// Stores the controller that OnTrackableStateChanged reports to, so it must run before any
        /// trackable callback; only the first call takes effect.
        /// </summary>
        public void Init(ARController arc)
        {
            if (_isInitialized)
                return;

            MisaTro.Services.Debug.LogInfo("Init", MisaTro.Services.Debug.LogTag.Untagged);
            if (arc == null)
                throw new ArgumentNullException("arc");
                        
            _aRController = arc;
            _isInitialized = true;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Fetches the ImageTracker and creates it when absent. If creation also yields null it
        /// throws, and a throw inside LoadDatasetLoop ends that coroutine.
        /// </summary>
        private void InitImageTracker()
        {
            if (_imageTracker != null)
            {
                MisaTro.Services.Debug.LogWarning("InitImageTracker: will not init, already inited.", MisaTro.Services.Debug.LogTag.Untagged);
                return;
            }

            _imageTracker = TrackerManager.Instance.GetTracker<ImageTracker>();
            if (_imageTracker == null)
            {
                MisaTro.Services.Debug.LogDebug("Image Tracker is null, trying to init...", MisaTro.Services.Debug.LogTag.Untagged);
                _imageTracker = TrackerManager.Instance.InitTracker<ImageTracker>();
                if (_imageTracker == null)
                    throw new InvalidOperationException("Image Tracker is still null, cannot init...");
            }
        }


        

        /// <summary>
        /// Unregistering first leaves each trackable behaviour with exactly one registration of
        /// this listener, even though this runs after every dataset load. The return value only
        /// selects the log message.
        /// </summary>
        private void RegisterWithTrackables()
        {
            StateManager stateManager = TrackerManager.Instance.GetStateManager();
            if (stateManager == null)
            {
                MisaTro.Services.Debug.LogWarning("Activate: failed, stateManager is null. Race condition?", MisaTro.Services.Debug.LogTag.Untagged);
                return;
            }
            
            if (stateManager.GetTrackableBehaviours() == null)
            {
                MisaTro.Services.Debug.LogWarning("Activate: failed, no trackable behaviours. Race condition?", MisaTro.Services.Debug.LogTag.Untagged);
                return;
            }

            foreach (TrackableBehaviour tb in stateManager.GetTrackableBehaviours())
            {
                if (tb.UnregisterTrackableEventHandler(this))
                    MisaTro.Services.Debug.LogInfo("Activate: already registered with the trackable behaviour.", MisaTro.Services.Debug.LogTag.Untagged);
                else
                    MisaTro.Services.Debug.LogInfo("Activate: registering with a new trackable behaviour.", MisaTro.Services.Debug.LogTag.Untagged);
                tb.RegisterTrackableEventHandler(this);
            }
        }
        #endregion

        #region ITrackableEventHandler
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            MisaTro.Services.Debug.LogInfo("OnTrackableStateChanged : " + previousStatus + " : " + newStatus, MisaTro.Services.Debug.LogTag.Untagged);

            // Any trackable entering DETECTED or TRACKED triggers a scan of all trackables, and
            // one VuforiaEvent goes out for every target currently in either state, so targets
            // already being tracked are reported again. Other transitions, such as loss of
            // tracking, send nothing.
            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
            {
                StateManager stateManager = TrackerManager.Instance.GetStateManager();
                
                foreach (TrackableBehaviour tb in stateManager.GetTrackableBehaviours())
                {
                    if (tb.CurrentStatus == TrackableBehaviour.Status.DETECTED || tb.CurrentStatus == TrackableBehaviour.Status.TRACKED)
                    {
                        VuforiaEvent e = new VuforiaEvent();
                        e.UniqueIdentifier = tb.TrackableName;
                        e.Timestamp = DateTime.Now;
                        _aRController.OnEvent(e);
                    }
                }
            }
        }

        public void OnTrackablesUpdated()
        {

        }
        #endregion

        // Update is called once per frame
        void Update()
        {
            // This runs only after LoadDatasetLoop has stopped the tracker. Example with the cap
            // of 4 and six new dataset files: this pass loads four, and the fifth non-empty URL
            // breaks the loop before the tracker restarts. About 0.8 seconds later the coroutine
            // finds two still pending, and the next pass loads them. URLs whose file is missing
            // are logged and skipped without being recorded.
            if (this.loadNextDatasets)
            {
                StorageController storageController = ControllerRepository.GetStorageControllerInstance();
                ARController aRController = ControllerRepository.GetARControllerInstance();
                List<string> datasetsToload = aRController.VuforiaDataSets;
                int loaded = 0;
                int numberLoaded = 0;
                foreach (string dsUrl in datasetsToload)
                {
                    if (!string.IsNullOrEmpty(dsUrl))
                    {
                        numberLoaded++;
                        if (loaded >= maximumNumberOfLoadedDatasetXLoop)
                            break;

                        if (vuforiaDataSetsLoaded.Contains(dsUrl))
                        {
                            continue;
                        }

                        string dataSetFilePath = storageController.GetStoragePath(dsUrl);

                        // Vuforia has a DataSet.Exists(string) which you would normally call to perform the existence check.
                        // However the StorageType enum is not exposed, and DataSet.Exists(string) assumes the StorageType.STORAGE_APPRESOURCE
                        // We need to use the DataSet.Exists(path, storageType) API below to be able to check for exists using STORAGE_ABSOLUTE
                        if (DataSet.Exists(dataSetFilePath, QCARUnity.StorageType.STORAGE_ABSOLUTE))
                        {
                            vuforiaDataSetsLoaded.Add(dsUrl);
                            DataSet dataSet = _imageTracker.CreateDataSet();
                            if (!dataSet.Load(dataSetFilePath, QCARUnity.StorageType.STORAGE_ABSOLUTE))
                            {
                                UnityEngine.Debug.Log("Failed to load data set " + dataSetFilePath + ".");
                            }
                            else
                            {
                                // Each dataset that loads is activated at once, and
                                // RegisterWithTrackables runs again so its new targets report to
                                // this listener.
                                bool activate = _imageTracker.ActivateDataSet(dataSet);
                                RegisterWithTrackables();
                                loaded++;
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.Log("dataSet  " + dataSetFilePath + "  doesn't exist");
                        }
                    }
                }
                // The tracker restarts even when nothing was loaded, which undoes the Stop made by
                // the coroutine.
                _imageTracker.Start();
                this.loadNextDatasets = false;
            }
        }

        /// <summary>
        /// Retries InitImageTracker once a second until it succeeds, then polls forever unless the
        /// device is blacklisted. A dataset counts as pending when its URL is non-empty, not yet in
        /// vuforiaDataSetsLoaded, and its file exists at the absolute storage path.
        /// </summary>
        private IEnumerator LoadDatasetLoop(float seconds, int maximumNumberToLoad)
        {
            while (_imageTracker == null)
            {
                yield return new WaitForSeconds(1f);
                InitImageTracker();
            }

            int loaded = 0;

            StorageController storageController = ControllerRepository.GetStorageControllerInstance();
            ARController aRController = ControllerRepository.GetARControllerInstance();

           
            if (!dontLoadDataset)
            {
                while (true)
                {
                    List<string> datasetsToload = aRController.VuforiaDataSets;
                    bool pending = false;
                    if (datasetsToload != null)
                    {
                        foreach (string dsUrl in datasetsToload)
                        {
                            if (!string.IsNullOrEmpty(dsUrl) && !vuforiaDataSetsLoaded.Contains(dsUrl)
                                && DataSet.Exists(storageController.GetStoragePath(dsUrl), QCARUnity.StorageType.STORAGE_ABSOLUTE))
                            {
                                pending = true;
                                break;
                            }
                        }
                    }
                    if (pending)
                    {
                        _imageTracker.Stop();
                        this.loadNextDatasets = true;
                    }
                    yield return new WaitForSeconds(seconds);
                }
            }
        }
    }
}

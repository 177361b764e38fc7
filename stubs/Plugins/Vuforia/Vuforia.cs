// Stands in for Vuforia (QCAR-era API, global namespace as src uses it): the image tracker loads the target names of a data-set
// XML file (<ImageTarget name="..."/>); the camera is the host's Vuforia.VuforiaHost.Scan(target[, metaData]).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public interface ITrackableEventHandler { void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus); }
public interface ITrackerEventHandler { void OnInitialized(); void OnTrackablesUpdated(); }

public interface ICloudRecoEventHandler
{
    void OnInitialized();
    void OnInitError(TargetFinder.InitState initError);
    void OnUpdateError(TargetFinder.UpdateState updateError);
    void OnStateChanged(bool scanning);
    void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}

public class QCARBehaviour : MonoBehaviour { }

public static class QCARUnity
{
    public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
}

public class TrackableBehaviour : MonoBehaviour
{
    public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

    readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
    public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;
    public string TrackableName { get; internal set; }

    public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);
    public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Remove(handler);

    internal void SetStatus(Status status)
    {
        Status previous = CurrentStatus;
        CurrentStatus = status;
        foreach (var h in handlers.ToList()) h.OnTrackableStateChanged(previous, status);
    }
}

public class DataSet
{
    internal readonly List<string> targets = new List<string>();

    /// <summary>
    /// storageType is ignored and the path is checked as a plain file path, whereas Vuforia
    /// resolves the path against the location that the storage type names.
    /// </summary>
    public static bool Exists(string path, QCARUnity.StorageType storageType) => System.IO.File.Exists(path);

    /// <summary>
    /// storageType is ignored here too, and only the name attributes of ImageTarget elements are
    /// read from the file.
    /// </summary>
    public bool Load(string path, QCARUnity.StorageType storageType)
    {
        try { targets.AddRange(XDocument.Load(path).Descendants("ImageTarget").Select(e => (string)e.Attribute("name")).Where(n => n != null)); }
        catch (Exception) { return false; }
        return true;
    }
}

public abstract class Tracker
{
    public bool IsActive { get; private set; }
    /// <summary>
    /// This always succeeds and only sets IsActive; no camera tracking is started.
    /// </summary>
    public bool Start() => IsActive = true;
    public void Stop() => IsActive = false;
}

public class ImageTracker : Tracker
{
    public DataSet CreateDataSet() => new DataSet();

    public bool ActivateDataSet(DataSet dataSet)
    {
        foreach (string name in dataSet.targets)
        {
            var tb = new GameObject(name).AddComponent<TrackableBehaviour>();
            tb.TrackableName = name;
            TrackerManager.Instance.GetStateManager().trackables.Add(tb);
        }
        return true;
    }
}

public class StateManager
{
    internal readonly List<TrackableBehaviour> trackables = new List<TrackableBehaviour>();
    public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() => trackables.Where(t => t != null);
}

public class TrackerManager
{
    public static TrackerManager Instance { get; } = new TrackerManager();
    readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();
    readonly StateManager stateManager = new StateManager();

    public T GetTracker<T>() where T : Tracker => trackers.TryGetValue(typeof(T), out Tracker t) ? (T)t : null;
    public T InitTracker<T>() where T : Tracker, new() { var t = new T(); trackers[typeof(T)] = t; return t; }
    public StateManager GetStateManager() => stateManager;
}

public static class TargetFinder
{
    public enum InitState { INIT_DEFAULT, INIT_RUNNING, INIT_SUCCESS, INIT_ERROR_NO_NETWORK_CONNECTION, INIT_ERROR_SERVICE_NOT_AVAILABLE }
    public enum UpdateState { UPDATE_NO_MATCH, UPDATE_NO_REQUEST, UPDATE_RESULTS_AVAILABLE, UPDATE_ERROR_AUTHORIZATION_FAILED, UPDATE_ERROR_NO_NETWORK_CONNECTION }

    public struct TargetSearchResult
    {
        public string TargetName, UniqueTargetId, MetaData;
        public override string ToString() => TargetName + " (" + UniqueTargetId + ")";
    }
}

public class CloudRecoBehaviour : MonoBehaviour
{
    internal static readonly List<CloudRecoBehaviour> live = new List<CloudRecoBehaviour>();
    internal readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();
    public string AccessKey, SecretKey;

    void Awake() => live.Add(this);
    void OnDestroy() => live.Remove(this);

    public void RegisterEventHandler(ICloudRecoEventHandler handler)
    {
        handlers.Add(handler);
        // Here initialization is reported at once and always succeeds, and AccessKey and SecretKey
        // are never checked. Vuforia's cloud recognition instead contacts its service first and
        // can report OnInitError.
        handler.OnInitialized();
        handler.OnStateChanged(true);
    }
}

namespace Vuforia
{
    /// <summary>The host's camera: what it points at.</summary>
    public static class VuforiaHost
    {
        /// <summary>At the next frame, when a camera (QCARBehaviour) is active: a target of an active data set of the running image tracker is detected (and lost again);
        /// otherwise, or when metaData is given, the active cloud recognition finds it and reports metaData (JSON text).</summary>
        public static void Scan(string targetName, string metaData = null) => EngineHost.Post(() =>
        {
            if (UnityEngine.Object.FindObjectOfType<QCARBehaviour>() == null) return; // no active camera: nothing is seen
            var tracker = TrackerManager.Instance.GetTracker<ImageTracker>();
            var local = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().FirstOrDefault(t => t.TrackableName == targetName);
            if (metaData == null && local != null && tracker != null && tracker.IsActive)
            {
                local.SetStatus(TrackableBehaviour.Status.DETECTED);
                local.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
                return;
            }
            var result = new TargetFinder.TargetSearchResult { TargetName = targetName, UniqueTargetId = targetName, MetaData = metaData };
            foreach (var c in CloudRecoBehaviour.live.Where(c => c.isActiveAndEnabled).ToList())
                foreach (var h in c.handlers.ToList()) h.OnNewSearchResult(result);
        });
    }
}

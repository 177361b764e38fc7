// Stand-in for the device side of UnityEngine: Debug, Application, Screen, Input (keys, touches, location), SystemInfo, Handheld, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            var w = EngineHost.LogWriter;
            if (w == null) return;
            lock (w) w.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
        }
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Break() { }
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static string temporaryCachePath { get { var p = Path.Combine(EngineHost.PersistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// Settable by the host (Unity: read-only).
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.elvator.app";
        public static string unityVersion => "4.6.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; } = "";
        public static void OpenURL(string url) => EngineHost.LastOpenedUrl = url;
        public static void Quit() => EngineHost.QuitRequested = true;
        public static void LoadLevel(int index) { loadedLevel = index; loadedLevelName = index.ToString(); EngineHost.LoadLevel(); }
        public static void LoadLevel(string name) { loadedLevelName = name; EngineHost.LoadLevel(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static float dpi { get; set; } = 326f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// The phone's own id: made at its first start and kept in its persistent data (device_id), so two data folders are two phones.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(EngineHost.PersistentDataPath, "device_id");
                if (!File.Exists(file)) { Directory.CreateDirectory(EngineHost.PersistentDataPath); File.WriteAllText(file, "elvator-device-" + Guid.NewGuid().ToString("N")); }
                return File.ReadAllText(file).Trim();
            }
        }
        public static string deviceModel { get; set; } = "Elvator Android Device";
        public static string deviceName { get; set; } = "Android";
        public static string operatingSystem { get; set; } = "Android OS 4.4.2 / API-19";
        public static int systemMemorySize => 2048;
    }

    public static class Handheld
    {
        public static void Vibrate() => EngineHost.VibrateCount++;
        public static string LastMovie { get; private set; }
        public static bool PlayFullScreenMovie(string path) { LastMovie = path; return true; }
        public static bool PlayFullScreenMovie(string path, Color bgColor) => PlayFullScreenMovie(path);
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }
    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public float altitude { get; set; }
        public float horizontalAccuracy { get; set; }
        public float verticalAccuracy { get; set; }
        public double timestamp { get; set; }
    }
    /// Settable by the host: isEnabledByUser and lastData.
    public class LocationService
    {
        public bool isEnabledByUser { get; set; } = true;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get; set; }
        public void Start() => Start(10f, 10f);
        public void Start(float desiredAccuracyInMeters) => Start(desiredAccuracyInMeters, 10f);
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new(), pendingDown = new(), pendingUp = new();
        static readonly List<Touch> active = new(), pendingTouches = new();
        public static LocationService location { get; private set; } = new LocationService();
        public static bool multiTouchEnabled { get; set; } = true;
        /// The accelerometer in g; the host sets it. Default: the phone held upright, not tilted.
        public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);

        /// Host: the key goes down at the next frame and up the frame after.
        public static void PressKey(KeyCode key) { lock (held) { pendingDown.Add(key); pendingUp.Add(key); } }
        /// Host: a touch that begins at the next frame and ends the frame after.
        public static void Tap(Vector2 position) { lock (held) { pendingTouches.Add(new Touch { position = position, phase = TouchPhase.Began, tapCount = 1 }); } }

        internal static void BeginFrame()
        {
            lock (held)
            {
                down.Clear(); up.Clear();
                foreach (var k in held.ToList()) if (pendingUp.Contains(k) && !pendingDown.Contains(k)) { held.Remove(k); up.Add(k); pendingUp.Remove(k); }
                foreach (var k in pendingDown) { held.Add(k); down.Add(k); }
                pendingDown.Clear();
                for (int i = active.Count - 1; i >= 0; i--)
                    if (active[i].phase == TouchPhase.Ended) active.RemoveAt(i);
                    else { var t = active[i]; t.phase = TouchPhase.Ended; active[i] = t; }
                active.AddRange(pendingTouches);
                pendingTouches.Clear();
            }
        }
        internal static void ResetAll()
        {
            lock (held) { held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear(); active.Clear(); pendingTouches.Clear(); }
            location = new LocationService();
            acceleration = new Vector3(0f, -1f, 0f);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static int touchCount => active.Count;
        public static Touch GetTouch(int index) => active[index];
        public static Touch[] touches => active.ToArray();
        public static bool GetMouseButton(int button) => active.Count > 0 && button == 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && active.Any(t => t.phase == TouchPhase.Began);
        public static bool GetMouseButtonUp(int button) => button == 0 && active.Any(t => t.phase == TouchPhase.Ended);
        public static Vector3 mousePosition => active.Count > 0 ? (Vector3)active[0].position : Vector3.zero;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323
    }

    /// Kept as JSON in PlayerPrefs.json under the persistent-data folder; written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs;
        static string loadedFrom;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                var path = FilePath;
                if (prefs == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                }
                return prefs;
            }
        }
        internal static void ClearCache() { lock (gate) { prefs = null; loadedFrom = null; } }

        static void Set(string key, object value)
        {
            lock (gate) { Prefs[key] = JsonSerializer.SerializeToElement(value); Save(); }
        }
        static bool TryGet(string key, JsonValueKind kind, out JsonElement e)
        {
            lock (gate) return Prefs.TryGetValue(key, out e) && e.ValueKind == kind;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, new Dictionary<string, float> { ["f"] = value });
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, JsonValueKind.Number, out var e) && e.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, JsonValueKind.Object, out var e) && e.TryGetProperty("f", out var f) ? f.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, JsonValueKind.String, out var e) ? e.GetString() : defaultValue;
        public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Prefs.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (gate) { Prefs.Clear(); Save(); } }
        public static void Save() { lock (gate) File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
    }
}

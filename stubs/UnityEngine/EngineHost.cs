// Not in Unity: the host's handle on the engine stand-in (frame loop, thread-safe posting, reset), and UnityEngine.Time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        static string persistentDataPath;
        public static string ResourcesPath { get => resourcesPath; set { resourcesPath = value; Resources.ClearCache(); } }
        public static string PersistentDataPath
        {
            get
            {
                persistentDataPath ??= Path.Combine(Path.GetTempPath(), "elvator-persistent");
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set => persistentDataPath = value;
        }
        public static bool QuitRequested { get; internal set; }
        /// Where Debug writes (stderr by default).
        public static TextWriter LogWriter { get; set; } = Console.Error;
        /// The last URL passed to Application.OpenURL.
        public static string LastOpenedUrl { get; internal set; }
        /// Number of Handheld.Vibrate calls.
        public static int VibrateCount { get; internal set; }
        public static int FrameThreadId { get; private set; }

        static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static IEnumerable<GameObject> LiveObjects() => live.ToArray().Where(g => !g.destroyed);
        public static IEnumerable<GameObject> RootObjects => LiveObjects().Where(g => g.transform.parent == null);

        public static void Post(Action action) => posted.Enqueue(action);
        public static void SendMessage(string objectName, string method, string arg) =>
            Post(() => GameObject.Find(objectName)?.SendMessage(method, arg));

        /// The app goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus, now.
        public static void Pause(bool paused)
        {
            foreach (var b in LiveBehaviours().OfType<MonoBehaviour>()) Messages.Send(b.gameObject, b, "OnApplicationPause", paused);
            foreach (var b in LiveBehaviours().OfType<MonoBehaviour>()) Messages.Send(b.gameObject, b, "OnApplicationFocus", !paused);
        }

        public static void Frame()
        {
            FrameThreadId = Environment.CurrentManagedThreadId;
            Time.BeginFrame();
            Input.BeginFrame();
            while (posted.TryDequeue(out var a))
                try { a(); } catch (Exception ex) { Debug.LogException(ex); }
            var behaviours = LiveBehaviours();
            foreach (var b in behaviours)
                if (b.enabledState && !b.started && !b.destroyed) { b.started = true; Messages.Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on the
            // fixedDeltaTime step, so it can run zero, one or several times in a frame.
            foreach (var b in behaviours) if (b.enabledState && !b.destroyed) Messages.Call(b, "FixedUpdate");
            foreach (var b in behaviours) if (b.enabledState && !b.destroyed && b.started) Messages.Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in behaviours) if (b.enabledState && !b.destroyed && b.started) Messages.Call(b, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        public static void RunFor(float seconds)
        {
            var sw = Stopwatch.StartNew();
            do { Frame(); Thread.Sleep(16); } while (sw.Elapsed.TotalSeconds < seconds);
        }

        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                Frame();
                if (condition()) return true;
                if (sw.Elapsed.TotalSeconds >= timeoutSeconds) return false;
                Thread.Sleep(16);
            }
        }

        public static void Reset()
        {
            foreach (var g in RootObjects.ToList()) DestroyNow(g);
            foreach (var s in scriptables.ToList()) DestroyNow(s);
            live.Clear(); coroutines.Clear(); invokes.Clear(); scriptables.Clear(); destroyQueue.Clear();
            while (posted.TryDequeue(out _)) { }
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            Input.ResetAll();
            Time.ResetAll();
            QuitRequested = false;
            LastOpenedUrl = null;
            VibrateCount = 0;
        }

        static List<Behaviour> LiveBehaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += Math.Max(i.repeat, 0.0001f); else invokes.Remove(i);
                if (!Messages.Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        internal static void QueueDestroy(Object obj, float at)
        {
            if (!destroyQueue.Any(d => ReferenceEquals(d.obj, obj))) destroyQueue.Add((obj, at));
        }

        /// Puts a tree in the scene: Awake/OnEnable now for what is active, Start at the next frame.
        internal static void MakeLive(GameObject root)
        {
            foreach (var g in root.Descendants(true)) if (!g.live) { g.live = true; live.Add(g); }
            if (root.activeInHierarchy) Activate(root);
        }

        internal static void Activate(GameObject go, Component only = null)
        {
            if (!go.live || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in only != null ? new[] { only } : go.components.ToArray())
            {
                if (c is not Behaviour b || b.destroyed) continue;
                if (!b.awoken) { b.awoken = true; Messages.Call(b, "Awake"); }
                if (b.enabled && !b.enabledState && !b.destroyed && go.activeInHierarchy) { b.enabledState = true; Messages.Call(b, "OnEnable"); }
            }
            if (only != null) return;
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Messages.Call(b, "OnDisable"); }
            foreach (var c in coroutines.ToList()) if (c.owner.gameObject == go) c.Stop();
            foreach (var ch in go.transform.children.ToArray()) Deactivate(ch.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject g:
                    if (g.live && g.activeInHierarchy) Deactivate(g);
                    DestroyTree(g);
                    g.transform.SetParentRaw(null);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b && b.enabledState) { b.enabledState = false; Messages.Call(b, "OnDisable"); }
                    if (c is Behaviour b2 && b2.awoken) Messages.Call(c, "OnDestroy");
                    Kill(c);
                    c.gameObject.components.Remove(c);
                    break;
                case ScriptableObject s:
                    s.CallMessage("OnDisable");
                    s.CallMessage("OnDestroy");
                    s.destroyed = true;
                    scriptables.Remove(s);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.awoken) Messages.Call(c, "OnDestroy");
            foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in g.components) Kill(c);
            g.destroyed = true;
            live.Remove(g);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            foreach (var co in coroutines.ToList()) if (co.owner == c) co.Stop();
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static void LoadLevel()
        {
            foreach (var g in RootObjects.Where(g => !g.dontDestroyOnLoad).ToList()) DestroyNow(g);
            Time.LevelLoaded();
        }
    }

    public static class Time
    {
        static Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame, levelLoadTime;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime => (float)lastFrame;
        /// <summary>
        /// Returns deltaTime unchanged, without the smoothing across frames that Unity applies.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Only stored; nothing here uses it to schedule FixedUpdate.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Only stored; BeginFrame never caps deltaTime with it, unlike Unity.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time - (float)levelLoadTime;

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = frameCount == 0 ? 0f : (float)(now - lastFrame);
            // With no cap, a 0.5 s stall at timeScale 1 gives deltaTime 0.5 and advances time by
            // 0.5, where Unity would limit the step to about 0.333.
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            lastFrame = now;
            frameCount++;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void ResetAll()
        {
            // Restarting the clock also sets realtimeSinceStartup back to zero, which Unity never
            // does while a game is running.
            clock = Stopwatch.StartNew();
            lastFrame = levelLoadTime = 0; time = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AndroidPlugins;
using Elvator.UI.NavBar;
using JaldaTor.Control;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// The phone for app tests: boots the real App prefab in a fresh persistent-data folder against
    /// the game server stand-in of the shared fixture (or, offline, against a port nobody listens
    /// on), runs the frame loop on the test's thread, and taps, types and reads the screen as the
    /// player example does. Every command settles the screen (frames until it has not changed for
    /// a moment). Use it in the "GameServer" collection: `using var app = new AppDriver(fixture);`
    /// </summary>
    public sealed class AppDriver : IDisposable
    {
        private readonly GameServerFixture fixture;

        public string DataPath { get; }

        /// <param name="config">extra lines for the app-customisation file, e.g. "Startup.OnboardingFlow=BETA"</param>
        public AppDriver(GameServerFixture fixture, bool online = true, string config = null)
        {
            this.fixture = fixture;
            DataPath = Path.Combine(Path.GetTempPath(), "elvator-app-" + Guid.NewGuid().ToString("N"));
            GameServerFixture.PointAt(DataPath, online ? fixture.Port : GameServerFixture.FreePort());
            if (config != null)
                File.AppendAllText(Path.Combine(DataPath, "Storage", "config_file_app_customisation.txt"), config + "\n");
            Boot();
        }

        /// <summary>Taps through what the ALPHA first launch shows (onboarding, date of birth, gender, cinema select).</summary>
        public void PastFirstLaunch()
        {
            Tap("ButtonImage");
            Tap("ButtonImage");
            Tap("ConfirmButton");
            Tap("SkipButton");
            Tap("ConfirmButton");
        }

        /// <summary>A second start of the app over the same data folder.</summary>
        public void Restart()
        {
            Boot();
        }

        private void Boot()
        {
            fixture.Detach();
            ResetApp();
            EngineHost.PersistentDataPath = DataPath;
            Program.MoveSite(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("App")) as GameObject, DataPath);
            Seen.Clear();
            // the first screen can take a while (JIT, the first server calls): wait for it, then settle
            EngineHost.RunUntil(() => { Seen.UnionWith(VisibleObjects().Select(g => g.name)); return Screen().Contains("[button"); }, 15f);
            Settle(false);
        }

        public void Dispose()
        {
            ResetApp();
        }

        /// <summary>
        /// What a new process would have: the engine emptied (EngineHost.Reset), and the app's static
        /// singletons dropped, to be made again on first use: every static field of ControllerRepository
        /// and ComRepository, each static field whose type is its own class or an array of it (NotificationCenter
        /// with its observers, the native managers, the UI roots), the native listeners' object names, and Umeng's init flag.
        /// </summary>
        public static void ResetApp()
        {
            // the app's worker threads finish first, so that none outlives the app it belongs to
            Elvator.Core.AppController app = Elvator.Core.AppController.Instance;
            if (app != null)
                EngineHost.RunUntil(() => app.debugInfo.RunningThreads.Count == 0, 10f);
            EngineHost.Reset();
            const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Type[] repositories = { typeof(TaldeVex.Core.Controller.ControllerRepository), typeof(TaldeVex.Backend.Com.ComRepository) };
            foreach (Type type in typeof(Elvator.Core.AppController).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(Statics))
                    if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType && field.FieldType != typeof(object)
                        && (repositories.Contains(type) || field.FieldType.IsAssignableFrom(type) || field.FieldType == type.MakeArrayType() || field.Name == "listenerCallbackRefName"))
                        field.SetValue(null, null);
            typeof(UmengServiceManager).GetField("inited", Statics).SetValue(null, false);
        }

        #region Commands
        public void Tap(string name)
        {
            // a shown web view covers the app: its page's link of that id first, as the player does
            if (UniWebView.Live.Any(w => w.Showing && w.FollowLink(name)))
            {
                Settle();
                return;
            }
            List<GameObject> visible = VisibleObjects();
            GameObject go = visible.FirstOrDefault(g => g.name == name && (g.GetComponent<UIButton>() != null || g.GetComponent<Collider>() != null))
                ?? visible.FirstOrDefault(g => g.name == name);
            Assert.True(go != null, "no visible " + name + " on\n" + Screen());
            UICamera.Notify(go, "OnClick", null);
            Settle();
        }

        public void Type(string name, string text)
        {
            UIInput field = VisibleObjects().Where(g => g.name == name).Select(g => g.GetComponent<UIInput>()).FirstOrDefault(i => i != null);
            Assert.True(field != null, "no visible input " + name + " on\n" + Screen());
            field.value = text;
            field.Submit();
            Settle();
        }

        /// <summary>A finger on the visible object name moves across six tenths of the screen, left or right.</summary>
        public void Swipe(string name, bool left)
        {
            GameObject go = VisibleObjects().FirstOrDefault(g => g.name == name);
            Assert.True(go != null, "no visible " + name + " on\n" + Screen());
            UICamera.Swipe(go, new Vector2((left ? -0.6f : 0.6f) * UnityEngine.Screen.width, 0f));
            Settle();
        }

        public void Back()
        {
            Input.PressKey(KeyCode.Escape);
            Settle();
        }

        public void Wait(float seconds)
        {
            EngineHost.RunFor(seconds);
        }

        /// <summary>The microphone hears audio cue id; false when the app is not listening.</summary>
        public bool Cue(string id)
        {
            bool heard = SoundCueDevice.Hear(id);
            Settle();
            return heard;
        }

        public void Scan(string name)
        {
            VuforiaHost.Scan(name);
            Settle();
        }

        public bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
        {
            return EngineHost.RunUntil(condition, timeoutSeconds);
        }

        /// <summary>The names of the objects that were visible in any frame of the last command.</summary>
        public HashSet<string> Seen { get; } = new HashSet<string>();

        /// <summary>Frames until the screen has not changed for 0.3 s (at most 5 s).</summary>
        public void Settle()
        {
            Settle(true);
        }

        private void Settle(bool fresh)
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            double changed = 0;
            if (fresh)
                Seen.Clear();
            do
            {
                EngineHost.Frame();
                Seen.UnionWith(VisibleObjects().Select(g => g.name));
                string now = Screen();
                if (now != last)
                {
                    last = now;
                    changed = clock.Elapsed.TotalSeconds;
                }
                Thread.Sleep(16);
            }
            while (clock.Elapsed.TotalSeconds - changed < 0.3 && clock.Elapsed.TotalSeconds < 5 && !EngineHost.QuitRequested);
        }
        #endregion

        #region The screen
        public NavBarViewController NavBar
        {
            get { return UnityEngine.Object.FindObjectOfType<NavBarViewController>(); }
        }

        /// <summary>The controller on top of the nav-bar stack (null before the first page).</summary>
        public UIViewController Top
        {
            get
            {
                NavBarViewController nav = NavBar;
                return nav != null && nav.Stack != null && nav.Stack.StackCount > 0 ? nav.Stack.Peek as UIViewController : null;
            }
        }

        public bool Visible(string name)
        {
            return VisibleObjects().Any(g => g.name == name);
        }

        /// <summary>The visible screen as the player prints it: the nav-bar title, then labels, buttons and inputs in tree order.</summary>
        public string Screen()
        {
            var lines = new List<string>();
            NavBarViewController nav = NavBar;
            UILabel title = nav != null ? nav.Title : null;
            var visible = new List<GameObject>();
            foreach (GameObject root in EngineHost.RootObjects.ToList())
                Walk(root, 1f, null, visible, lines, title, new HashSet<UILabel>());
            bool titled = title != null && title.enabled && visible.Contains(title.gameObject) && title.text != "";
            var sb = new StringBuilder();
            sb.AppendLine("----- " + (titled ? title.text + " " : "") + "-----");
            foreach (string line in lines)
                sb.AppendLine(line);
            return sb.ToString();
        }

        private static List<GameObject> VisibleObjects()
        {
            var visible = new List<GameObject>();
            foreach (GameObject root in EngineHost.RootObjects.ToList())
                Walk(root, 1f, null, visible, null, null, null);
            return visible;
        }

        // A hidden object (inactive, under a disabled panel, or at alpha 0) hides what is under it;
        // a widget outside its panel's clip region is culled, as NGUI does (its children are not).
        private static void Walk(GameObject go, float alpha, UIPanel clip, List<GameObject> visible, List<string> lines, UILabel title, HashSet<UILabel> shownByInput)
        {
            if (!go.activeInHierarchy)
                return;
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null && !panel.enabled)
                return;
            if (panel != null)
            {
                alpha *= panel.alpha;
                clip = panel;
            }
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null && widget.enabled)
                alpha *= widget.alpha;
            if (alpha < 0.01f)
                return;
            bool seen = widget == null || !widget.enabled || clip == null || clip.IsVisible(widget);
            if (seen)
                visible.Add(go);
            if (seen && lines != null)
            {
                if (widget is UILabel label && label.enabled && label != title && label.text != "" && !shownByInput.Contains(label))
                    lines.Add(label.text);
                UIButton button = go.GetComponent<UIButton>();
                if (button != null && button.enabled)
                    lines.Add("[button " + go.name + "]");
                UIInput field = go.GetComponent<UIInput>();
                if (field != null && field.enabled)
                {
                    lines.Add("[input " + go.name + ": " + field.value + "]");
                    if (field.value != "" && field.label != null)
                        shownByInput.Add(field.label);
                }
            }
            foreach (Transform child in go.transform)
                Walk(child.gameObject, alpha, clip, visible, lines, title, shownByInput);
        }
        #endregion
    }
}

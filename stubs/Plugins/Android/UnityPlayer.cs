// Stands in for the Android side the app reaches through AndroidJavaClass: com.unity3d.player.UnityPlayer (currentActivity,
// UnitySendMessage) and the Activity objects read from it (intent extras, shared preferences, window, locale, display metrics),
// and android.util.DisplayMetrics. The host sets the launch intent's extras in UnityPlayer.currentActivity.Extras.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        public static void UnitySendMessage(string objectName, string method, string message) => EngineHost.SendMessage(objectName, method, message);
    }

    public class Activity
    {
        public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
        public int SoftInputMode;
        readonly Dictionary<string, SharedPreferences> prefs = new Dictionary<string, SharedPreferences>();

        /// <summary>
        /// Unlike Android, where each of these getters returns its own object, getIntent,
        /// getApplicationContext, getResources, getConfiguration, getWindow, getWindowManager and
        /// getDefaultDisplay all return this same Activity.
        /// </summary>
        public Activity getIntent() => this;
        public Bundle getExtras() => Extras.Count == 0 ? null : new Bundle(new Dictionary<string, string>(Extras));
        public Activity getApplicationContext() => this;
        public Activity getResources() => this;
        public Activity getConfiguration() => this;
        public Locale locale => new Locale();
        public Activity getWindow() => this;
        public void setSoftInputMode(int mode) => SoftInputMode = mode;
        public Activity getWindowManager() => this;
        public Activity getDefaultDisplay() => this;
        public void runOnUiThread(AndroidJavaRunnable runnable) => EngineHost.Post(() => runnable());

        public void getMetrics(DisplayMetrics m)
        {
            m.widthPixels = Screen.width;
            m.heightPixels = Screen.height;
            m.xdpi = m.ydpi = Screen.dpi;
            m.densityDpi = Mathf.RoundToInt(Screen.dpi);
            m.density = m.scaledDensity = Screen.dpi / 160f;
        }

        /// <summary>
        /// The mode argument is ignored and values live only in memory, unlike Android's
        /// file-backed store; putString and clear below act at once, where Android needs edit() and
        /// then commit or apply.
        /// </summary>
        public SharedPreferences getSharedPreferences(string name, int mode)
        {
            lock (prefs)
            {
                if (!prefs.TryGetValue(name, out SharedPreferences p)) prefs[name] = p = new SharedPreferences();
                return p;
            }
        }
    }

    public class Bundle
    {
        readonly Dictionary<string, string> values;
        public Bundle(Dictionary<string, string> values) { this.values = values; }
        public ICollection<string> keySet() => values.Keys;
        public string getString(string key) => values.TryGetValue(key, out string v) ? v : null;
    }

    public class Locale
    {
        public string toString()
        {
            string name = CultureInfo.CurrentCulture.Name;
            return name.Length == 0 ? "en_US" : name.Replace('-', '_');
        }
    }

    public class SharedPreferences
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string getString(string key, string defValue) { lock (values) return values.TryGetValue(key, out string v) ? v : defValue; }
        public void putString(string key, string value) { lock (values) values[key] = value; }
        public void clear() { lock (values) values.Clear(); }
    }

    [JavaClass("android.util.DisplayMetrics")]
    public class DisplayMetrics
    {
        public float density, scaledDensity, xdpi, ydpi;
        public int densityDpi, widthPixels, heightPixels;
    }
}

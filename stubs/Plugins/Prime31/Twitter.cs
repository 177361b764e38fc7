// Stands in for Prime31's Twitter plug-in (TwitterManager events, TwitterAndroid and TwitterBinding calls, Prime31.JsonExtensions):
// it answers on the next frame as the signed-in test user (StandIns.TestUser) would; while TestUser.CancelLogin is set a login
// fails with "user_cancelled". Tweets sent are kept in TwitterManager.Tweets. The user's profile image is a file on this machine
// (the app's blank user icon), so that showing it reaches no other host.
using System;
using System.Collections;
using System.Collections.Generic;
using AndroidPlugins;
using Facebook.MiniJSON;
using StandIns;
using UnityEngine;

public static class TwitterManager
{
    public static event Action<string> loginSucceededEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action<object> requestDidFinishEvent;
    public static event Action<string> requestDidFailEvent;
    public static event Action<bool> tweetSheetCompletedEvent;
    public static readonly List<string> Tweets = new List<string>();

    internal static bool loggedIn;
    internal static string token, secret;

    public static void ResetSubscriptions()
    {
        loginSucceededEvent = loginFailedEvent = null;
        requestDidFinishEvent = null;
        requestDidFailEvent = null;
        tweetSheetCompletedEvent = null;
    }

    internal static void Login(Action<string, string> storeToken)
    {
        EngineHost.Post(() =>
        {
            if (TestUser.CancelLogin) { loginFailedEvent?.Invoke("user_cancelled"); return; }
            loggedIn = true;
            token = TestUser.Id + "-" + TestUser.NewToken("");
            secret = TestUser.NewToken("");
            storeToken(token, secret);
            loginSucceededEvent?.Invoke(TestUser.ScreenName);
        });
    }

    internal static void Logout() { loggedIn = false; token = secret = null; }

    internal static void Request(string method, string path, Dictionary<string, string> parameters)
    {
        EngineHost.Post(() =>
        {
            if (!loggedIn) { requestDidFailEvent?.Invoke("Error Domain=Twitter Code=401 \"not logged in\""); return; }
            if (method == "GET" && path == "1.1/account/verify_credentials.json") { requestDidFinishEvent?.Invoke(User()); return; }
            if (method == "POST" && path == "1.1/statuses/update.json" && parameters != null && parameters.TryGetValue("status", out string status))
            {
                requestDidFinishEvent?.Invoke(Tweet(status));
                return;
            }
            requestDidFailEvent?.Invoke("Error Domain=Twitter Code=404 \"Sorry, that page does not exist\"");
        });
    }

    internal static void ShowTweetComposer(string status)
    {
        EngineHost.Post(() =>
        {
            if (loggedIn) Tweet(status);
            tweetSheetCompletedEvent?.Invoke(loggedIn);
        });
    }

    static Dictionary<string, object> User() => new Dictionary<string, object> {
        { "id_str", TestUser.Id }, { "screen_name", TestUser.ScreenName }, { "name", TestUser.Name },
        { "profile_image_url", new Uri(System.IO.Path.Combine(EngineHost.ResourcesPath, "Shared", "DefaultUserIcon.png")).AbsoluteUri } };

    static Dictionary<string, object> Tweet(string status)
    {
        int n;
        lock (Tweets) { Tweets.Add(status); n = Tweets.Count; }
        return new Dictionary<string, object> { { "id_str", n.ToString() }, { "text", status }, { "user", User() } };
    }
}

public static class TwitterAndroid
{
    public static void init(string consumerKey, string consumerSecret) { }
    public static bool isLoggedIn() => TwitterManager.loggedIn;
    public static void showLoginDialog() => TwitterManager.Login((t, s) =>
    {
        var prefs = UnityPlayer.currentActivity.getSharedPreferences("Twitter_Preferences", 0);
        prefs.putString("auth_key", t);
        prefs.putString("auth_secret_key", s);
    });
    public static void logout()
    {
        TwitterManager.Logout();
        UnityPlayer.currentActivity.getSharedPreferences("Twitter_Preferences", 0).clear();
    }
    public static void performRequest(string methodType, string path, Dictionary<string, string> parameters = null) => TwitterManager.Request(methodType, path, parameters);
    public static void postStatusUpdate(string status) => performRequest("POST", "1.1/statuses/update.json", new Dictionary<string, string> { { "status", status } });
}

public static class TwitterBinding
{
    /// <summary>
    /// Both keys are ignored in this stub; the plug-in's init passes them to the native side, which
    /// signs requests with them.
    /// </summary>
    public static void init(string consumerKey, string consumerSecret) { }
    public static bool isLoggedIn() => TwitterManager.loggedIn;
    public static void showLoginDialog() => TwitterManager.Login((t, s) => { PlayerPrefs.SetString("kLoggedInUser", t); PlayerPrefs.Save(); });
    public static void logout() { TwitterManager.Logout(); PlayerPrefs.DeleteKey("kLoggedInUser"); }
    public static void performRequest(string methodType, string path, Dictionary<string, string> parameters) => TwitterManager.Request(methodType, path, parameters);
    /// <summary>
    /// Fixed true here, whereas the plug-in asks the device whether it can show the tweet sheet.
    /// </summary>
    public static bool isTweetSheetSupported() => true;
    public static void showTweetComposer(string status) => TwitterManager.ShowTweetComposer(status);
    public static void postStatusUpdate(string status) => performRequest("POST", "1.1/statuses/update.json", new Dictionary<string, string> { { "status", status } });
}

namespace Prime31
{
    public static class JsonExtensions
    {
        public static string toJson(this IDictionary obj) => Json.Serialize(obj);
        public static string toJson(this IList obj) => Json.Serialize(obj);
    }
}

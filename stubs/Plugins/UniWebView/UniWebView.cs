// Stands in for UniWebView 2.x, the in-app web view: Load fetches the page over HTTP (HttpClient) or from a local file and
// reports OnLoadBegin / OnLoadComplete on the frame thread. The host is the user and the page: Navigate(url) follows a link
// (a uniwebview:// URL becomes OnReceivedMessage), FollowLink(id) taps the page's <a id=...> link, and the Android back key
// (Escape) goes to the shown web view first, as the native view has the focus (BackPressed). Scripts keeps the JavaScript sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    public static readonly List<UniWebView> Live = new List<UniWebView>();
    static readonly HttpClient http = new HttpClient();

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool zoomEnable;
    public bool backButtonEnable = true;
    public bool Showing { get; private set; }
    public string Html { get; private set; }
    public readonly List<string> Scripts = new List<string>();
    readonly List<string> history = new List<string>();
    int loadId;

    void Awake() => Live.Add(this);
    void Update() { if (Showing && Input.GetKeyUp(KeyCode.Escape)) BackPressed(); }
    void OnDestroy() { Live.Remove(this); loadId++; }

    /// <summary>
    /// Does nothing here, whereas UniWebView shows or hides a loading indicator over the native
    /// view while a page loads.
    /// </summary>
    public void SetShowSpinnerWhenLoading(bool show) { }
    /// <summary>
    /// Does nothing here, whereas UniWebView makes the native view's background transparent.
    /// </summary>
    public void SetTransparentBackground(bool transparent) { }

    public void Load() => Load(url);

    public void Load(string aUrl)
    {
        url = aUrl;
        if (history.Count == 0 || history[history.Count - 1] != aUrl) history.Add(aUrl);
        Open(aUrl);
    }

    void Open(string aUrl)
    {
        int id = ++loadId;
        OnLoadBegin?.Invoke(this, aUrl);
        Task.Run(() => Fetch(aUrl)).ContinueWith(t => EngineHost.Post(() =>
        {
            if (id != loadId) return;
            Html = t.Result.Item1;
            OnLoadComplete?.Invoke(this, t.Result.Item2 == null, t.Result.Item2);
        }));
    }

    static async Task<Tuple<string, string>> Fetch(string aUrl)
    {
        try
        {
            if (string.IsNullOrEmpty(aUrl)) return Tuple.Create<string, string>(null, "The url is empty.");
            Uri uri;
            if (Uri.TryCreate(aUrl, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                using (var response = await http.GetAsync(uri))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    return response.IsSuccessStatusCode ? Tuple.Create(body, (string)null)
                        : Tuple.Create<string, string>(null, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            string path = aUrl.StartsWith("file:", StringComparison.Ordinal) ? new Uri(aUrl).LocalPath : aUrl.Split('?')[0];
            return File.Exists(path) ? Tuple.Create(File.ReadAllText(path), (string)null)
                : Tuple.Create<string, string>(null, "The requested file was not found: " + path);
        }
        catch (Exception e) { return Tuple.Create<string, string>(null, e.Message); }
    }

    /// <summary>
    /// Show and Hide only flip Showing here; no native view is drawn, so insets and zoomEnable
    /// change nothing on screen.
    /// </summary>
    public void Show() => Showing = true;
    public void Hide() => Showing = false;

    public bool CanGoBack() => history.Count > 1;

    public void GoBack()
    {
        if (!CanGoBack()) return;
        history.RemoveAt(history.Count - 1);
        url = history[history.Count - 1];
        Open(url);
    }

    public void AddJavaScript(string javaScript) { lock (Scripts) Scripts.Add(javaScript); }

    public void EvaluatingJavaScript(string javaScript)
    {
        lock (Scripts) Scripts.Add(javaScript);
        // The script is only recorded and never run, so OnEvalJavaScriptFinished always gets an
        // empty string here, whereas UniWebView reports the script's result.
        EngineHost.Post(() => OnEvalJavaScriptFinished?.Invoke(this, string.Empty));
    }

    public void Navigate(string target)
    {
        if (target.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase))
        {
            OnReceivedMessage?.Invoke(this, new UniWebViewMessage(target));
            return;
        }
        Uri baseUri;
        if (!string.IsNullOrEmpty(url) && !Uri.IsWellFormedUriString(target, UriKind.Absolute) && Uri.TryCreate(url, UriKind.Absolute, out baseUri))
            target = new Uri(baseUri, target).ToString();
        Load(target);
    }

    /// <summary>The user taps the link of the shown page whose id is `id`; false when there is none.</summary>
    public bool FollowLink(string id)
    {
        Match link = Html == null ? Match.Empty : Regex.Match(Html, "<a\\s[^>]*id=\"" + Regex.Escape(id) + "\"[^>]*href=\"([^\"]*)\"");
        if (!Showing || !link.Success) return false;
        Navigate(WebUtility.HtmlDecode(link.Groups[1].Value));
        return true;
    }

    public void BackPressed()
    {
        OnReceivedKeyCode?.Invoke(this, 4);
        if (!backButtonEnable || !Showing) return;
        if (CanGoBack()) GoBack();
        else if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Hide();
    }
}

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        int s = rawMessage.IndexOf("://", StringComparison.Ordinal);
        scheme = rawMessage.Substring(0, s);
        string rest = rawMessage.Substring(s + 3);
        int q = rest.IndexOf('?');
        path = WebUtility.UrlDecode(q < 0 ? rest : rest.Substring(0, q));
        args = new Dictionary<string, string>();
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int e = pair.IndexOf('=');
            args[WebUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e))] = e < 0 ? "" : WebUtility.UrlDecode(pair.Substring(e + 1));
        }
    }
}

public static class UniWebViewHelper
{
    public static bool RunningOnRetinaIOS() => Application.platform == RuntimePlatform.IPhonePlayer;
}

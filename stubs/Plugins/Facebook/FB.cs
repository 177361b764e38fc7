// Stands in for the Facebook SDK for Unity (legacy 5.x/6.x API): FB answers on the next frame as the signed-in test user
// (StandIns.TestUser) would; while TestUser.CancelLogin is set a login answers cancelled. Feed posts are kept in FB.Posts.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using StandIns;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public static string AppId { get; set; } = "1234567890";
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";
    public static string AccessToken { get; private set; } = "";
    public static DateTime AccessTokenExpiresAt { get; private set; }
    public static readonly List<Dictionary<string, object>> Posts = new List<Dictionary<string, object>>();
    static string[] permissions = new string[0];

    /// <summary>
    /// In this stub onHideUnity is never called and authResponse is ignored.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        EngineHost.Post(() => onInitComplete?.Invoke());
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        EngineHost.Post(() =>
        {
            if (TestUser.CancelLogin) { callback?.Invoke(new FBResult("{\"cancelled\":true}")); return; }
            IsLoggedIn = true;
            UserId = TestUser.Id;
            AccessToken = TestUser.NewToken("EAA");
            AccessTokenExpiresAt = DateTime.Now.AddDays(60);
            permissions = (scope ?? "").Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
            callback?.Invoke(new FBResult(Json.Serialize(new Dictionary<string, object> {
                { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } })));
        });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = AccessToken = "";
        permissions = new string[0];
    }

    /// <summary>
    /// Unlike the Facebook SDK, no request is sent: formData and the query string are ignored, and
    /// only GET /me and GET /me/permissions answer; any other path or method gets an error result
    /// whose Error is "400 Bad Request".
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        EngineHost.Post(() => callback?.Invoke(Graph(query.Split('?')[0].TrimEnd('/'), method)));
    }

    static FBResult Graph(string path, HttpMethod method)
    {
        if (!IsLoggedIn) return Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
        if (method == HttpMethod.GET && path == "/me")
            return new FBResult(Json.Serialize(new Dictionary<string, object> {
                { "id", UserId }, { "name", TestUser.Name }, { "username", TestUser.ScreenName }, { "email", TestUser.Email } }));
        if (method == HttpMethod.GET && path == "/me/permissions")
            return new FBResult(Json.Serialize(new Dictionary<string, object> {
                { "data", permissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() } }));
        return Error("Unsupported " + method.ToString().ToLowerInvariant() + " request.", "GraphMethodException", 100);
    }

    static FBResult Error(string message, string type, int code) =>
        new FBResult(Json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> {
            { "message", message }, { "type", type }, { "code", code } } } }), "400 Bad Request");

    /// <summary>
    /// No dialog is shown as in the SDK: the post is stored in Posts at once, and mediaSource,
    /// actionName, actionLink, reference and properties are ignored.
    /// </summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        EngineHost.Post(() =>
        {
            if (!IsLoggedIn) { callback?.Invoke(Error("An active access token must be used.", "OAuthException", 2500)); return; }
            string postId;
            lock (Posts)
            {
                postId = UserId + "_" + (Posts.Count + 1);
                Posts.Add(new Dictionary<string, object> { { "id", postId }, { "to", string.IsNullOrEmpty(toId) ? UserId : toId },
                    { "link", link }, { "name", linkName }, { "caption", linkCaption }, { "description", linkDescription }, { "picture", picture } });
            }
            callback?.Invoke(new FBResult(Json.Serialize(new Dictionary<string, object> { { "post_id", postId } })));
        });
    }

    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract IFacebook fb { get; }
    }
}

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IFacebook { }

    public class IOSFacebook : MonoBehaviour, IFacebook { }

    public static class FBComponentFactory
    {
        public static T GetComponent<T>() where T : MonoBehaviour
        {
            GameObject go = GameObject.Find("UnityFacebookSDKPlugin");
            if (go == null) go = new GameObject("UnityFacebookSDKPlugin");
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }
    }
}

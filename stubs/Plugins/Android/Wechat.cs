// Stands in for the Wechat Java plug-in com.yummimedia.wechat.WechatManager: the app counts as installed; authenticate answers
// the test user through UnitySendMessage as "0||<user>||<token>||<expiry epoch ms>||<url>" ("-2" while StandIns.TestUser.CancelLogin
// is set), each share answers "0" and is kept in WechatManager.Shared (e.g. "link(title, description, thumb, link, scene)").
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.yummimedia.wechat.WechatManager")]
    public class WechatManager
    {
        public static readonly List<string> Shared = new List<string>();
        readonly string appId, objectName, onAuth, onShare;

        public WechatManager(string appId, string objectName, string onAuthCallback, string onShareCallback)
        {
            this.appId = appId;
            this.objectName = objectName;
            onAuth = onAuthCallback;
            onShare = onShareCallback;
        }

        public bool isAppInstalled() => true;
        public bool launchApp() => true;

        public bool authenticate()
        {
            long expiry = DateTimeOffset.Now.AddDays(30).ToUnixTimeMilliseconds();
            EngineHost.SendMessage(objectName, onAuth, TestUser.CancelLogin ? "-2"
                : "0||" + TestUser.ScreenName + "||" + TestUser.NewToken("wx") + "||" + expiry + "||weixin://" + appId + "/oauth");
            return true;
        }

        public bool shareImage(string image, int scene) => Share("image", image, scene);
        public bool shareText(string message, int scene) => Share("text", message, scene);
        public bool shareLink(string title, string description, string thumb, string link, int scene) => Share("link", title, description, thumb, link, scene);

        bool Share(string kind, params object[] what)
        {
            TestUser.Record(Shared, kind, what);
            EngineHost.SendMessage(objectName, onShare, "0");
            return true;
        }
    }
}

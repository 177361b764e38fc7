// Stands in for the push-notification Java plug-ins (com.jalnomex...PushNotificationListener for GCM,
// com.obdatec...UmengNativePlugin for Umeng push, analytics and Weibo): registration answers the device's push token through
// UnitySendMessage as "SUCCESS|<token>", unregistration as "SUCCESS"; Umeng analytics calls and shares are kept in UmengNativePlugin.Calls,
// and each analytics call is written to the app's log as "[umeng] analyticsOnPageStart(PAGE)" and the like.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace AndroidPlugins
{
    public static class PushToken
    {
        static readonly object gate = new object();
        static string token;
        public static string Current { get { lock (gate) return token ?? (token = "APA91b" + TestUser.NewToken("")); } }
        internal static void Drop() { lock (gate) token = null; }
    }

    [JavaClass("com.jalnomex.android.PushNotification.PushNotificationListener")]
    public class PushNotificationListener
    {
        public static PushNotificationListener instance = new PushNotificationListener();
        string objectName;

        public void bind(string objectName) => this.objectName = objectName;

        public string registerForNotification(string senderId, string callbackMethod)
        {
            string token = PushToken.Current;
            EngineHost.SendMessage(objectName, callbackMethod, "SUCCESS|" + token);
            return token;
        }

        public string unregisterFromNotification(string callbackMethod)
        {
            PushToken.Drop();
            EngineHost.SendMessage(objectName, callbackMethod, "SUCCESS");
            return "SUCCESS";
        }
    }

    [JavaClass("com.obdatec.cncinime3.plugin.UmengNativePlugin")]
    public static class UmengNativePlugin
    {
        public static readonly List<string> Calls = new List<string>();

        public static void initUmengServices(string appKey, string msgSecret, string channel) => TestUser.Record(Calls, "initUmengServices", appKey, channel);
        /// <summary>
        /// Umeng registration here also always succeeds synchronously, and it reports the same
        /// token as the GCM listener. Real Umeng and GCM push each issue their own device token.
        /// </summary>
        public static void registerForNotification(string objectName, string callbackMethod) => EngineHost.SendMessage(objectName, callbackMethod, "SUCCESS|" + PushToken.Current);
        public static void unregisterFromNotification(string objectName, string callbackMethod)
        {
            PushToken.Drop();
            EngineHost.SendMessage(objectName, callbackMethod, "SUCCESS");
        }
        public static void analyticsOnResume() => TestUser.Hit(Calls, "umeng", "analyticsOnResume");
        public static void analyticsOnPause() => TestUser.Hit(Calls, "umeng", "analyticsOnPause");
        public static void analyticsOnPageStart(string page) => TestUser.Hit(Calls, "umeng", "analyticsOnPageStart", page);
        public static void analyticsOnPageEnd(string page) => TestUser.Hit(Calls, "umeng", "analyticsOnPageEnd", page);
        public static void analyticsOnEvent(string eventId) => TestUser.Hit(Calls, "umeng", "analyticsOnEvent", eventId);
        public static void analyticsOnEventWithAttributes(string eventId, string attributesJson) => TestUser.Hit(Calls, "umeng", "analyticsOnEventWithAttributes", eventId, attributesJson);
        public static void analyticsOnEventWithAttributesAndValue(string eventId, string attributesJson, long value) => TestUser.Hit(Calls, "umeng", "analyticsOnEventWithAttributesAndValue", eventId, attributesJson, value);
        public static void analyticsOnError(string error) => TestUser.Hit(Calls, "umeng", "analyticsOnError", error);
        public static void analyticsOnEventWithValue(string eventId, long value) => TestUser.Hit(Calls, "umeng", "analyticsOnEventWithValue", eventId, value);
        public static void shareToWeibo(string text, string imageUrl, string objectName) => TestUser.Record(Calls, "shareToWeibo", text, imageUrl);
        public static void linkWithWeibo(bool isWeiboLinked, string objectName) => TestUser.Record(Calls, "linkWithWeibo", isWeiboLinked);
    }
}

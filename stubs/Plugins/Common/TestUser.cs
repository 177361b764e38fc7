// Not a vendor type: the account the sign-in stand-ins (Facebook, Twitter, Wechat) answer for, and the host's switch that makes a login answer "cancelled".
using System;
using System.Collections.Generic;

namespace StandIns
{
    public static class TestUser
    {
        public static string Id = "100000000000001";
        public static string Name = "Test User";
        public static string ScreenName = "testuser";
        public static string Email = "test.user@example.com";
        public static bool CancelLogin;

        internal static string NewToken(string prefix) => prefix + Guid.NewGuid().ToString("N");

        internal static void Record(List<string> log, string call, params object[] args)
        {
            lock (log) log.Add(call + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>Records a hit an analytics stand-in was sent, and writes it to the app's log as "[service] call(args)".</summary>
        internal static void Hit(List<string> log, string service, string call, params object[] args)
        {
            Record(log, call, args);
            UnityEngine.Debug.Log("[" + service + "] " + call + "(" + string.Join(", ", args) + ")");
        }
    }
}

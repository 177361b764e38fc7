// Stands in for the Java helpers com.jalnomex.android.common.utils.EmailComposer and LocalNotificationsManager: the mails the
// phone's composer is opened with and the notifications scheduled are kept (EmailComposer.Opened, LocalNotificationsManager.Scheduled).
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.jalnomex.android.common.utils.EmailComposer")]
    public static class EmailComposer
    {
        public static readonly List<string> Opened = new List<string>();

        public static void showEmailComposer(string to, string subject, string text, bool isHTML, string attachmentPath) =>
            TestUser.Record(Opened, "mail", to, subject, text, isHTML ? "html" : "text");
    }

    [JavaClass("com.jalnomex.android.common.utils.LocalNotificationsManager")]
    public static class LocalNotificationsManager
    {
        public static readonly List<string> Scheduled = new List<string>();

        public static void createNotification(string title, string description, int secondsFromNow, string extra) =>
            TestUser.Record(Scheduled, "notification", title, description, DateTime.Now.AddSeconds(secondsFromNow).ToString("s"));
    }
}

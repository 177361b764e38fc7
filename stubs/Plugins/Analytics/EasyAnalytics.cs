// Stands in for the EasyAnalytics (Google Analytics) plug-in: every hit the app sends is kept, in order, in EasyAnalytics.Sent,
// and written to the app's log as "[analytics] view(TRACKING_ID, PAGE)" and the like.
using System.Collections.Generic;
using StandIns;

public class EasyAnalytics
{
    public static readonly EasyAnalytics Instance = new EasyAnalytics();
    public static readonly List<string> Sent = new List<string>();
    string trackingId;

    public void trackerWithTrackingId(string trackingId) => this.trackingId = trackingId;
    public void sendEventWith(string category, string action, string label, long value) => TestUser.Hit(Sent, "analytics", "event", trackingId, category, action, label, value);
    public void setCustomDimension(int index, string value) => TestUser.Hit(Sent, "analytics", "dimension", trackingId, index, value);
    public void sendView(string screen) => TestUser.Hit(Sent, "analytics", "view", trackingId, screen);
    public void setStartSession(bool start) => TestUser.Hit(Sent, "analytics", "session", trackingId, start ? "start" : "end");
    public void sendException(string description, bool fatal) => TestUser.Hit(Sent, "analytics", "exception", trackingId, description, fatal);
}

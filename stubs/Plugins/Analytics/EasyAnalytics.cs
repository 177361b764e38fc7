// Stands in for the EasyAnalytics (Google Analytics) plug-in: every hit the app sends is kept, in order, in EasyAnalytics.Sent.
using System.Collections.Generic;
using StandIns;

public class EasyAnalytics
{
    public static readonly EasyAnalytics Instance = new EasyAnalytics();
    public static readonly List<string> Sent = new List<string>();
    string trackingId;

    public void trackerWithTrackingId(string trackingId) => this.trackingId = trackingId;
    public void sendEventWith(string category, string action, string label, long value) => TestUser.Record(Sent, "event", trackingId, category, action, label, value);
    public void setCustomDimension(int index, string value) => TestUser.Record(Sent, "dimension", trackingId, index, value);
    public void sendView(string screen) => TestUser.Record(Sent, "view", trackingId, screen);
    public void setStartSession(bool start) => TestUser.Record(Sent, "session", trackingId, start ? "start" : "end");
    public void sendException(string description, bool fatal) => TestUser.Record(Sent, "exception", trackingId, description, fatal);
}

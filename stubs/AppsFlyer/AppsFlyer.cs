// Stand-in for the AppsFlyer SDK: records the calls and events, sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();
    public static string AppId { get; private set; }
    public static void setIsDebug(bool debug) { }
    public static void setAppID(string appId) { AppId = appId; }
    public static void init(string devKey) { Events.Add("init"); }
    public static void trackRichEvent(string eventName, Dictionary<string, string> values) { Events.Add(eventName); }
    public static void setCustomerUserID(string id) { }
}

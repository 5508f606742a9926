// Stand-in for the Google Universal Analytics plug-in (Analytics.gua): records hits, sends nothing.
using System.Collections.Generic;

public class Analytics
{
    public static Analytics gua { get; } = new Analytics();
    public readonly List<string> Hits = new List<string>();
    public void sendEventHit(string category, string action, string label = null, int value = -1) { Hits.Add(category + "/" + action + "/" + label); }
    public void sendExceptionHit(string description, bool isFatal) { Hits.Add("exception/" + description); }
}

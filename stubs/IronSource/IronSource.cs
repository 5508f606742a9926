// Stand-in for the IronSource ads SDK: an interstitial loads at once, and showing it opens
// and closes it on the next frame (the SDK's events come back on the main loop); nothing is sent anywhere.
using System;

public class IronSourceError
{
    public int code { get; }
    public string description { get; }
    public IronSourceError(int code, string description) { this.code = code; this.description = description; }
    public int getCode() => code;
    public string getDescription() => description;
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    internal static void Ready() => onInterstitialAdReadyEvent?.Invoke();
    internal static void Shown() { onInterstitialAdOpenedEvent?.Invoke(); onInterstitialAdShowSucceededEvent?.Invoke(); onInterstitialAdClosedEvent?.Invoke(); }
    internal static void ShowFailed() => onInterstitialAdShowFailedEvent?.Invoke(new IronSourceError(509, "no ad loaded"));
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    bool loaded;
    /// <summary>How many interstitials were shown.</summary>
    public int ShownCount { get; private set; }
    public void init(string appKey) { }
    public void loadInterstitial() { loaded = true; IronSourceEvents.Ready(); }
    public bool isInterstitialReady() => loaded;
    public void showInterstitial()
    {
        if (!loaded) { IronSourceEvents.ShowFailed(); return; }
        loaded = false;
        ShownCount++;
        UnityEngine.MainThread.Post(IronSourceEvents.Shown);
    }
    public void onApplicationPause(bool paused) { }
}

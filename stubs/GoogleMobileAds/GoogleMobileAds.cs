// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): a rewarded video loads at once and,
// shown, opens, rewards and closes at once.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class Reward : EventArgs { public string Type { get; set; } public double Amount { get; set; } }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        /// <summary>
        /// Loads at once and always succeeds, ignoring both arguments, while the real plugin loads
        /// over the network and can raise OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * A singleton that is found in the scene or created on first use, and Initialize must be called on
 * it before any ad can show. The callbacks given to ShowRewardAd wait in fields until the video
 * closes or a load fails. Each handler copies and clears them before calling, so one show leads to
 * at most one callback. A new load is requested after each close and whenever a show finds nothing
 * ready; a failed load only reports and does not retry.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Shows the game's ads: rewarded videos through Google Mobile Ads mediation (with AppLovin), and
/// interstitials through ADInterstitialManager (IronSource). ShowRewardAd returns false when no video
/// is ready; otherwise exactly one callback follows: onRewarded when the video was watched through,
/// onFailed(true) when the player closed it early, onFailed(false) when it failed.
/// </summary>
public class AdNetworkManager : MonoBehaviour
{
    const string RewardedUnitId = "YOUR_MEDIATION_REWARDED_UNIT_ID_ANDROID";

    static AdNetworkManager mInstance;

    ADInterstitialManager interstitialManager;
    RewardBasedVideoAd rewardBasedVideo;
    Action onRewarded;
    Action<bool> onFailed;
    bool isRewarded;

    public static AdNetworkManager instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<AdNetworkManager>();
                if (mInstance == null)
                    mInstance = new GameObject("AdNetworkManager").AddComponent<AdNetworkManager>();
            }
            return mInstance;
        }
    }

    public void Initialize()
    {
        // interstitialManager doubles as the done flag, so a second call neither starts the SDK
        // again nor subscribes the events twice.
        if (interstitialManager != null)
            return;
        AppLovin.InitializeSdk();
        interstitialManager = new ADInterstitialManager();

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RequestRewardBasedVideo();
    }

    public bool ShowRewardAd(Action onRewarded, Action<bool> onFailed)
    {
        // Before Initialize there is no video object, and the call just returns false; after it, a
        // miss also starts a load for a later try.
        if (rewardBasedVideo == null || !rewardBasedVideo.IsLoaded())
        {
            if (rewardBasedVideo != null)
                RequestRewardBasedVideo();
            return false;
        }
        this.onRewarded = onRewarded;
        this.onFailed = onFailed;
        // Reset on each show, because the rewarded event only sets this flag and the close handler
        // reads it to choose a callback.
        isRewarded = false;
        rewardBasedVideo.Show();
        return true;
    }

    public void ShowInterstitialAD(Action<bool?> closeCallBack)
    {
        if (interstitialManager == null)
        {
            if (closeCallBack != null)
                closeCallBack(null);
            return;
        }
        interstitialManager.ShowInterstitialAD(closeCallBack);
    }

    void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedUnitId);
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        isRewarded = true;
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Clearing before the call lets a callback start another ShowRewardAd without its new
        // callbacks being wiped here.
        Action rewarded = onRewarded;
        Action<bool> failed = onFailed;
        onRewarded = null;
        onFailed = null;
        if (isRewarded)
        {
            if (rewarded != null)
                rewarded();
        }
        else if (failed != null)
        {
            failed(true);
        }
        RequestRewardBasedVideo();
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("AdNetworkManager / rewarded video failed to load: " + args.Message);
        // Also runs for the loads requested after a close, when the fields are already empty and
        // nothing is reported.
        Action<bool> failed = onFailed;
        onRewarded = null;
        onFailed = null;
        if (failed != null)
            failed(false);
    }
}

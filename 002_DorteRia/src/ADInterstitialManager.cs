/*
 * Wraps IronSource interstitial ads: it keeps one ad loaded, shows it on request and turns the SDK
 * callbacks into one bool? result for the caller. The constructor subscribes to the interstitial
 * events and starts a load. After each closed or failed showing, HandleResult reports the outcome,
 * clears the stored callback and loads the next ad. Load failures are retried a few times, and the
 * retry count resets once an ad is ready. A close counts as fully watched only if a show-succeeded
 * event arrived before it.
 */
using System;
using DorteRia.LocalData;
using UnityEngine;

public class ADInterstitialManager
{
    /// <summary>
    /// Caps back-to-back reload attempts after load failures; after five failures in a row no retry
    /// is made until an ad becomes ready.
    /// </summary>
    private const int MaxRetryCount = 5;
    /// <summary>
    /// Only one pending callback is kept, so a second show before the first closes replaces it.
    /// </summary>
    private Action<bool?> closeEvent;
    private int nRetryCounter;
    /// <summary>
    /// Set by the show-succeeded event, then read and cleared on close to tell a watched ad from
    /// one closed early.
    /// </summary>
    private bool isShowSucceeded;

    public ADInterstitialManager()
    {
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        PrepareInterstitialAD();
    }

    ~ADInterstitialManager()
    {
        IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
    }

    private void PrepareInterstitialAD()
    {
        UnityEngine.Debug.LogFormat(" $$ PrepareInterstitialAD");
        // Skips the load when an ad is already waiting.
        if (IronSource.Agent.isInterstitialReady())
            return;
        IronSource.Agent.loadInterstitial();
    }

    // callBack에서 null이면 광고 띄우기 실패,
    // 성공하면, 광고 본 이후 액션
    // false면, 광고 닫은  경우
    // true면, 광고를 보고 보상받는 경우.
    public bool ShowInterstitialAD(Action<bool?> closeCallBack)
    {
        // When no ad is ready, the caller gets null at once and a new load starts for the next
        // request.
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
            closeEvent = closeCallBack;
            UnityEngine.Debug.LogFormat(" $$ Interstitial is ready");
            return true;
        }
        if (closeCallBack != null)
            closeCallBack(null);

        PrepareInterstitialAD();
        UnityEngine.Debug.LogFormat(" $$ ShowInterstitialAD is not ready");
        return false;
    }

    private void HandleResult(AdNetworkState result)
    {
        switch (result)
        {
            case AdNetworkState.FullyWatched:                
                UnityEngine.Debug.Log(" $$ interstitial was successfully shown.");
                FacebookAppEventManager.AppEvent_AD_Interstitial(EnumADState.WATCH_AD_FINISH);
                if (closeEvent != null)
                    closeEvent(true);
                break;

            case AdNetworkState.Closed:
                UnityEngine.Debug.Log(" $$ interstitial was Closed .");
                FacebookAppEventManager.AppEvent_AD_Interstitial(EnumADState.WATCH_AD_CLOSE);
                if (closeEvent != null)
                    closeEvent(false);
                break;

            case AdNetworkState.Failed:
                UnityEngine.Debug.Log(" $$ interstitial failed to be shown.");
                FacebookAppEventManager.AppEvent_AD_Interstitial(EnumADState.WATCH_AD_FAILED);
                if (closeEvent != null)
                    closeEvent(null);
                break;
        }
        // Clearing the callback here means a later event cannot call it a second time.
        closeEvent = null;
        PrepareInterstitialAD();
    }


    #region Interstitial Events
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        UnityEngine.Debug.LogFormat(" $$ AdNetworkManager InterstitialAdLoadFailedEvent fail count : {0}", nRetryCounter);
        // Retries stop after MaxRetryCount failures or once an ad is ready; only the ready event
        // resets the counter.
        if (nRetryCounter < MaxRetryCount && !IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.loadInterstitial();
            nRetryCounter++;
        }
    }

    void InterstitialAdShowSucceededEvent()
    {
        UnityEngine.Debug.Log(" $$ AdNetworkManager InterstitialAdShowSucceededEvent");
        isShowSucceeded = true;
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        UnityEngine.Debug.LogFormat(" $$ AdNetworkManager InterstitialAdShowFailedEvent : {0}", error.ToString());
        HandleResult(AdNetworkState.Failed);
    } 

    void InterstitialAdClickedEvent()
    {
        UnityEngine.Debug.Log(" $$ AdNetworkManager InterstitialAdClickedEvent");
        FacebookAppEventManager.AppEvent_AD_Interstitial(EnumADState.CLICK_AD);
    }
        
    void InterstitialAdClosedEvent()
    {
        UnityEngine.Debug.Log(" $$ AdNetworkManager InterstitialAdClosedEvent");
        // A close with no earlier show-succeeded event is reported as Closed (false) and not as
        // FullyWatched (true).
        HandleResult(isShowSucceeded ? AdNetworkState.FullyWatched : AdNetworkState.Closed);
        isShowSucceeded = false;
    }

    void InterstitialAdReadyEvent()
    {
        UnityEngine.Debug.Log(" $$ AdNetworkManager InterstitialAdReadyEvent");
        nRetryCounter = 0;
    }

    void InterstitialAdOpenedEvent()
    {
        FacebookAppEventManager.AppEvent_AD_Interstitial(EnumADState.WATCH_AD_START);
        UnityEngine.Debug.Log(" $$ AdNetworkManager InterstitialAdOpenedEvent");
    }
    #endregion
}

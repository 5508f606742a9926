/*
 * Decides whether an interstitial ad is due after a play and, if so, asks AdNetworkManager to show
 * it. A non-paying account that is at least seven days old, registered no earlier than the
 * configured start date, with the feature enabled, qualifies on every view_count-th play of the
 * day.
 */
using System;
using DorteRia.LocalData;
using DorteRia.Utility.Json;

/// <summary>
/// 인터스티셜 광고, 디폴트
/// 일정 판수마다 광고 확인.
/// </summary>
public class ADInterConditionDefault
{
    protected ADConditionManager adConditionManager;
    private JSON_InterstitialInfo interstitialInfo;

    public ADInterConditionDefault(ADConditionManager injector, JSON_InterstitialInfo interstitial)
    {
        adConditionManager = injector;
        interstitialInfo = interstitial;
        // The parsed start date is written back into the passed info object; DateTime.Parse throws
        // if start_date is not a date.
        interstitialInfo.dtStart_date = DateTime.Parse(interstitialInfo.start_date);
    }
        
    private bool CheckCondition()
    {
        UnityEngine.Debug.Log(" $$ start CheckCondition");

        // 과금 유저, 제외하고 
        if(adConditionManager.isPayedUser)
        {
            return false;
        }

        // 켜져있는지
        if( interstitialInfo.enabled != 1)
        {
            return false;
        }

        // 초기사용자 제외. 
        if(adConditionManager.daySinceReg < 7)
        {
            return false;
        }

        // 기준 출시일 이후.
        if(interstitialInfo.dtStart_date > adConditionManager.dtRegDate)
        {
            return false;
        }

        // 몇 판 후
        if(adConditionManager.nTotalTodayPlayCount == 0 || adConditionManager.nTotalTodayPlayCount % interstitialInfo.view_count != 0)
        {            
            return false;
        }

        UnityEngine.Debug.Log(" $$ start CheckCondition pass ");
        return true;
    }
    
    public bool CheckAndShowAD(Action<bool?> closeCallBack)
    {
        if(CheckCondition())
        {
            AdNetworkManager.instance.ShowInterstitialAD(closeCallBack);
            return true;
        }

        // null tells the caller that no ad was shown.
        if(closeCallBack != null)
            closeCallBack(null);
        return false;
    }
}

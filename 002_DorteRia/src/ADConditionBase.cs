/*
 * Decides whether one kind of reward ad may be offered and, once the ad has run, pays its rewards
 * into saved player data. The constructor reads an ADRewardItem to set the on/off flag, the first
 * allowed time, the exposure count and the reward table. CheckConditions then runs its gates in
 * turn, and subclasses add their own gates before them. CheckConditionAndShowPopup opens the offer
 * popup only when every gate passes, and RequestReward is called after the ad to start the next
 * cooldown, spend one exposure and, for a full view, credit each reward. Level, streak and payer
 * status are read from the shared ADConditionManager passed in as injector.
 */
using DorteRia.LocalData;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ADConditionBase : IADCondition
{
    private EnumADType myADType;
    protected ADConditionManager adConditionManager;
    private PopupManager.PopupType thisPopupType;
    private PopupManager.PopupType resultPopupType;

    /* ADControl property */
    private bool isEnabled;
    protected DateTime con_dtTimeToBeAbleToShow;            // 광고 노출 가능 시각
    protected int con_nADExposeCounter;                     // 광고 노출 가능 횟수
    protected int con_nMinLevelCondition;                   // 최소 요구 레벨
    protected bool? con_isOnlyForUnPayedUser;               // true: 비결제 유저만, false: 결제 유저만, null: 모두
    private int nNextTimeCondition;                         // 광고 후, 다음 제한 시간. 시간단위
    private string reward_id;

    /// <summary>
    /// Maps reward type names, which must match EnumADRewardType member names, to the amount
    /// granted for a full view; when it is null, RequestReward grants nothing.
    /// </summary>
    private Dictionary<string,int> adRewards;

    public EnumADType MyADType
    {
        get { return myADType; }
    }


    /* function */
    public ADConditionBase(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType type = PopupManager.PopupType.AD_PrettyPlease)
    {
        myADType = adType;
        con_nMinLevelCondition = 0;
        adConditionManager = injector;
        thisPopupType = type;
        // The result popup is the enum member declared directly after the offer popup, so
        // PopupManager.PopupType must keep each offer and result pair adjacent.
        resultPopupType = type + 1;

        SetReward(reward);
    }

    private void SetReward(ADRewardItem reward)
    {
        isEnabled = reward.enabled == 0 ? false : true;

        // These defaults apply before the switch: the ad can show right away, and a count of 9999
        // acts as unlimited for "unlimited" and for any unknown condition string.
        con_dtTimeToBeAbleToShow = DateTime.Now;
        con_nADExposeCounter = 9999;
        switch (reward.condition)
        {
            case "unlimited":
                break;
            case "count":
                con_nADExposeCounter = reward.leftCount;
                break;
            // For "time", the first showing waits coolTime seconds from now, so coolTime 3600
            // blocks the ad for an hour; condition_cnt sets the gap in hours applied after each
            // watched ad.
            case "time":
                nNextTimeCondition = reward.condition_cnt;
                con_dtTimeToBeAbleToShow = con_dtTimeToBeAbleToShow.AddSeconds(reward.coolTime);
                break;
            default:
                break;
        }         

        reward_id = reward.reward_id;
        adRewards = reward.rewards;
    }

    private void UpdateTimeCondition()
    {
        // This runs on every reward request whatever the condition type; nNextTimeCondition stays
        // 0 for non-"time" items, so the next allowed time becomes now and no wait results.
        con_dtTimeToBeAbleToShow = DateTime.Now.AddHours(nNextTimeCondition);
    }

    public bool CheckConditionAndShowPopup(Action afterCloseWindow)
    {
        if (CheckConditions())
        {
            ShowADPopup(afterCloseWindow);
            return true;
        }
        return false;
    }

    public string GetRewaridID()
    {
        return reward_id;
    }

    /// <summary>
    /// The cooldown and the counter are spent even when the ad was not fully watched, so a skipped
    /// ad still uses up an exposure.
    /// </summary>
    public PopupManager.PopupType RequestReward(bool isFullWatched, int token)
    {
        UpdateTimeCondition();
        con_nADExposeCounter--;

        if (adRewards == null)
            return PopupManager.PopupType.None;

        if (isFullWatched)
        {
            foreach(string key in adRewards.Keys)
            {
                // Enum.Parse throws ArgumentException for a key that names no EnumADRewardType
                // member, which ends the loop with the earlier rewards already saved.
                ProvideReward((EnumADRewardType)Enum.Parse(typeof(EnumADRewardType), key), adRewards[key]);
            }
        }

        return resultPopupType;
    }

    /* virtual function */
    virtual protected void ShowADPopup(Action afterCloseWindow)
    {
        UnityEngine.Debug.Log("ADConditionBase ShowADPopup");
        Core.sceneManager.HideLoadingScene();
        Core.popupManager.TurnOffAll();

        // The loading scene is hidden and other popups are closed first, so the offer popup opens
        // on its own.
        MonoBehaviour popup = Core.popupManager.TurnOn(thisPopupType, afterCloseWindow);
    }

    private void ProvideReward(EnumADRewardType rewardType, int rewardCount)
    {
        UnityEngine.Debug.LogFormat(" ## AD ProvideReward : {0}, {1}", rewardType.ToString(), rewardCount);
        switch (rewardType)
        {            
            // Each case loads the saved record, changes one field and saves it back, so every
            // reward is persisted separately.
            case EnumADRewardType.OneLife:                
                LOCAL_INFO li_info = LocalDataManager.Load_LOCAL_INFO();
                li_info.AddHeart(rewardCount);
                LocalDataManager.Save_LOCAL_INFO(li_info);
                break;
            case EnumADRewardType.TimelimitLife:
                LOCAL_INFO tl_info = LocalDataManager.Load_LOCAL_INFO();
                tl_info.AddFreeHeartTime(rewardCount);                            
                LocalDataManager.Save_LOCAL_INFO(tl_info);
                break;
            case EnumADRewardType.Item_LongGuideLine:
                LOCAL_INFO lg_info = LocalDataManager.Load_LOCAL_INFO();
                lg_info.item_2 += rewardCount;
                LocalDataManager.Save_LOCAL_INFO(lg_info);
                break;
            case EnumADRewardType.Item_RainbowBuggle:
                LOCAL_INFO rb_info = LocalDataManager.Load_LOCAL_INFO();
                rb_info.item_1 += rewardCount;
                LocalDataManager.Save_LOCAL_INFO(rb_info);
                break;
            case EnumADRewardType.Item_HoneyDipper:
                LOCAL_INFO hd_info = LocalDataManager.Load_LOCAL_INFO();
                hd_info.item_3 += rewardCount;
                LocalDataManager.Save_LOCAL_INFO(hd_info);
                break;
            case EnumADRewardType.Token:
                USER_INFO token_info = LocalDataManager.Load_USER_INFO();
                token_info.ticket += rewardCount;
                LocalDataManager.Save_USER_INFO(token_info);

                // Besides saving, the token count on the level start popup is updated in place;
                // this lookup expects "Token/Text_Token" to exist under that popup.
                tk2dTextMesh textAddToken = Core.popupManager.levelStartPopup.transform.FindChild("Token").FindChild("Text_Token").GetComponent<tk2dTextMesh>();
                string text = token_info.ticket.ToString();
                textAddToken.text = text;
                break;
            default:
                UnityEngine.Debug.LogErrorFormat("ProvideReward no match : {0}", rewardType);
                break;


        }
    }

    /* Condition Check*/
    virtual public bool CheckConditions()
    {
        // Gates stop at the first failure, in this order: enabled flag, cooldown time, exposure
        // count, minimum cleared level, then payer status.
        if (isEnabled == false)
        {
            return false;
        }

        if (ConCheckReusableTime() == false)
        {
            return false;
        }

        if (ConCheckCounter() == false)
        {
            return false;
        }

        if (ConCheckLevelClear() == false)
        {
            return false;
        }

        if (ConCheckPayingUser() == false)
        {
            return false;
        }

        return true;
    }
    protected bool ConCheckReusableTime()
    {
        if (DateTime.Now < con_dtTimeToBeAbleToShow)
        {
            return false;
        }
        return true;
    }

    protected bool ConCheckCounter()
    {
        // A counter at zero or below blocks the ad; the one-shot subclasses set it to 0 after a
        // pass.
        if (con_nADExposeCounter <= 0)
        {
            return false;
        }
        return true;
    }

    virtual protected bool ConCheckLevelClear()
    {
        if (adConditionManager.nClearedLevel < con_nMinLevelCondition)
        {
            return false;
        }
        return true;
    }

    virtual protected bool ConCheckPayingUser()
    {
        // A null flag lets everyone through, true lets only non-paying users through, and false
        // only paying users.
        if(con_isOnlyForUnPayedUser == null)
            return true;

        if(con_isOnlyForUnPayedUser == true && adConditionManager.isPayedUser == false)
            return true;

        if(con_isOnlyForUnPayedUser == false && adConditionManager.isPayedUser == true)
            return true;

        return false;
    }
}

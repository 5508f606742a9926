/*
 * Holds the player's ad-related state and a table of ad conditions, one per EnumADType, built from
 * server game info. InitADConditionManager must run before any check; until then the lookup
 * methods return false. Game code reports each finished play through UpdateGameResult, which
 * updates the streak, fail and daily counters that the condition classes read back through this
 * shared instance. CheckADConditionAndShowPopup and CheckCondition look up one condition, run its
 * gates and remember the one that passed in lastPassedEvent. Interstitial ads are gated separately
 * through ADInterConditionDefault.
 */
using DorteRia.LocalData;
using System;
using System.Collections.Generic;
using System;
using UnityEngine;

//EnumADType추가시 ADConditionManager.InitADConditionManager() 에 타입별 이벤트 클래스 추가 필요.
public enum EnumADType
{
    None = 0,

    /* 망할때 */
    AD_HeartZero,
    AD_Fugitive,
    AD_RetrySpin,

    /* 실패 하이라이트.*/
    AD_LevelFaild,   

    /* 망설일때 */
    AD_ForceShowUp,  

    AD_SurpriseGift,
    AD_PrettyPlease,

    /* 인터스티셜 광고 */
    IA_Interstitial,

    AD_WelcomeBack,
    AD_TokenExchange,
}


public class ADConditionManager : MonoBehaviour
{
    private static ADConditionManager instance = null;

    /// <summary>
    /// Finds an existing component in the scene on first use, otherwise creates an object holding
    /// one and marks it to survive scene loads.
    /// </summary>
    public static ADConditionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ADConditionManager>();

                if (instance == null)
                {
                    UnityEngine.Debug.LogFormat(" ## create _ADConditionManager instance");
                    GameObject instanceObject = new GameObject("_ADConditionManager");
                    instance = instanceObject.AddComponent<ADConditionManager>();
                    GameObject.DontDestroyOnLoad(instanceObject);
                }
            }
            return instance;
        }
    }        

    /// <summary>
    /// Null until InitADConditionManager runs; the dictionary holds at most one condition per ad
    /// type.
    /// </summary>
    private Dictionary<EnumADType, ADConditionBase> dicADConditions;

    /* Condition Info */
    public int nLevelStraitClearCounter;    // 몇연속으로 클리어 유무. 
    public int nLatestLevelFailCounter;     // 몇판 연속 실패 했나.
    /// <summary>
    /// The level the player is currently on: set from the server gid at init and raised by one each
    /// time that level is cleared.
    /// </summary>
    public int nClearedLevel;
    public bool isEverWatched;             // 광고 처음 여부.
    public bool isFailedLastPlay;           // 지난 판 실폐 여부.
    public bool isPayedUser;                // 과금 유저 여부
    public DateTime dtRegDate;              // 최초 가입일
    public int daySinceReg;                 // 가입일로 부터 며칠인가
    public int nTotalTodayPlayCount;        // 총 오늘 플레이 횟수.

    private ADInterConditionDefault interstitialDefault;



    /*****************************************************************/
    public void InitADConditionManager(JSON_GameInfo gameInfo)
    {
        isFailedLastPlay = false;

        if(gameInfo.user.is_paying_user == "1")
            isPayedUser = true;
        else
            isPayedUser = false;

        if(gameInfo.ad_reward.watched == "1")
            isEverWatched = true;
        else
            isEverWatched = false;
        
        nLevelStraitClearCounter = 0;
        nLatestLevelFailCounter = 0;
        
        // int.Parse and Convert.ToDateTime throw on malformed server values, which stops
        // initialisation before the condition table is built.
        nClearedLevel = int.Parse(gameInfo.user.info.gid);
        dtRegDate = Convert.ToDateTime(gameInfo.user.info.wdate);
        // TimeSpan.Days truncates, so a registration 6 days and 23 hours ago gives 6.
        daySinceReg = (DateTime.Now - dtRegDate).Days;

        nTotalTodayPlayCount = 0;

        dicADConditions = new Dictionary<EnumADType, ADConditionBase>();
        foreach (string tKey in gameInfo.ad_reward.user_reward.Keys)
        {
            EnumADType type = EnumADType.None;
            // Server keys are numeric strings; each key picks a condition class, and some classes
            // are built only when the days since registration fit.
            int key = int.Parse(tKey);
            ADConditionBase adCondition = null;
            ADRewardItem adReward = gameInfo.ad_reward.user_reward[tKey];

            switch (key)
            {
                // 하트 0개 체크
                case 1:
                    type = EnumADType.AD_HeartZero;
                    adCondition = new ADConditionHeartZero(type, this, adReward, PopupManager.PopupType.AD_WaitDontLeave);
                    break;

                // 실패/레벨박힘 하이라이트 1
                case 2:
                    // Keys 2 to 5 all map to AD_LevelFaild and differ in required account age (0,
                    // 7, 14 and 21 days) and in popup; a player 15 days old qualifies for keys 2,
                    // 3 and 4.
                    if (ValidateLevelFailPopup(0, out type))
                    {
                        adCondition = new ADConditionLevelFail(type, this, adReward, PopupManager.PopupType.AD_DontWorryLinePopup);
                    }
                    break;

                // 실패/레벨박힘 하이라이트 1 __ 1주일이후로만
                case 3:
                    if (ValidateLevelFailPopup(7, out type))
                    {
                        adCondition = new ADConditionLevelFail(type, this, adReward, PopupManager.PopupType.AD_DontWorryLinePopup);
                    }
                    break;

                // 실패/레벨박힘 하이라이트 2
                case 4:
                    if (ValidateLevelFailPopup(14, out type))
                    {
                        adCondition = new ADConditionLevelFail(type, this, adReward, PopupManager.PopupType.AD_DontWorryRainbowPopup);
                    }
                    break;

                // 실패/레벨박힘 하이라이트 3
                case 5:
                    if (ValidateLevelFailPopup(21, out type))
                    {
                        adCondition = new ADConditionLevelFail(type, this, adReward, PopupManager.PopupType.AD_DontWorryRainbowPopup);
                    }
                    break;

                // 연속 클리어 시 보너스 아이템
                case 6:
                    type = EnumADType.AD_ForceShowUp;
                    adCondition = new ADConditionForceShowUp(type, this, adReward);                        
                    break;

                // 가입 7일 이후
                case 7:
                    // Keys 7 and 8 need at least 7 days and key 9 needs at most 7, so on day 7 all
                    // three are created.
                    if(daySinceReg >= 7)
                    {
                        type = EnumADType.AD_SurpriseGift;
                        adCondition = new ADConditionSurpriseFreeGift(type, this, adReward);
                    }
                    break;

                // 가입 7일 이후
                case 8:
                    if(daySinceReg >= 7)
                    {
                        type = EnumADType.AD_PrettyPlease;
                        adCondition = new ADConditionPrettyPlease(type, this, adReward);
                    }
                    break;

                // 가입 7일 이내
                case 9:
                    if(daySinceReg <= 7)
                    {
                        type = EnumADType.AD_Fugitive;
                        adCondition = new ADConditionFugitive(type, this, adReward);
                    }
                    break;

                //  마지막 시도
                case 10:
                    type = EnumADType.AD_RetrySpin;
                    adCondition = new ADConditionRetrySpin(type, this, adReward);
                    break;

                default:
                    adCondition = null;
                    UnityEngine.Debug.LogErrorFormat("InitADConditionManager error : {0}", tKey);
                    // continue skips the insert below, so an unknown key leaves no entry.
                    continue;
            }

            // A type that is already present is replaced, so among the qualifying level-fail keys
            // the one enumerated last wins.
            if (!dicADConditions.ContainsKey(type) && adCondition != null)
            {
                dicADConditions.Add(type, adCondition);
            }
            else if(adCondition != null)
            {
                dicADConditions[type] = adCondition;
            }
                        
        }
    }

    public void InitInterstitialInfo(JSON_InterstitialInfo interstitial)
    {
        interstitialDefault = new ADInterConditionDefault(this, interstitial);
    }
    /// <summary>
    /// Without InitInterstitialInfo the callback receives false, while a failed check inside
    /// ADInterConditionDefault reports null.
    /// </summary>
    public bool CheckAndShowInterstitialAD(Action<bool?> closeCallBack)
    {
        if(interstitialDefault == null)
        {
            if(closeCallBack != null)
                closeCallBack(false);
            return false;
        }
        return interstitialDefault.CheckAndShowAD(closeCallBack);
    }

    /// <summary>
    /// The out value is always AD_LevelFaild; the bool only says whether the account is at least
    /// regCondition days old.
    /// </summary>
    private bool ValidateLevelFailPopup(int regCondition, out EnumADType adType)
    {
        adType = EnumADType.AD_LevelFaild;

        if (daySinceReg >= regCondition)
            return true;

        return false;
    }


    /*****************************************************************/
    public void UpdateGameResult(bool isClearLevel, int currentPlayerLevel)
    {
        // This is reset first, so only a failed play of the current level leaves it true.
        isFailedLastPlay = false;
        nTotalTodayPlayCount++;

        // Only a play of the current level, where currentPlayerLevel equals nClearedLevel, moves
        // the streak and fail counters; replays of older levels only add to today's total. For
        // example, with nClearedLevel 12, clearing level 12 sets it to 13, resets the fail count
        // and adds one to the streak.
        if (isClearLevel)
        {
            if (nClearedLevel == currentPlayerLevel)
            {
                nClearedLevel = currentPlayerLevel + 1;
                nLatestLevelFailCounter = 0;
                nLevelStraitClearCounter++;
            }                
        }            
        else
        {
            if (nClearedLevel == currentPlayerLevel)
            {
                isFailedLastPlay = true;
                nLatestLevelFailCounter++;
                nLevelStraitClearCounter = 0;
            }
        }
    }

    /// <summary>
    /// An unknown type or an uninitialised table returns false without showing anything.
    /// </summary>
    public bool CheckADConditionAndShowPopup(EnumADType adType, Action afterCloseWindow = null)
    {
        bool isPopuped = false;
        if (dicADConditions == null)
            return false;

        ADConditionBase condition;
        if (dicADConditions.TryGetValue(adType, out condition))
        {
            isPopuped = condition.CheckConditionAndShowPopup(afterCloseWindow);
            if (isPopuped)
                lastPassedEvent = condition;
        }

        return isPopuped;
    }

    /// <summary>
    /// The last condition that passed through either method; these methods never clear it.
    /// </summary>
    public ADConditionBase lastPassedEvent;

    /// <summary>
    /// Runs the gates without showing a popup, but subclass gates zero their exposure counter when
    /// they pass, so this check alone uses up one-shot offers.
    /// </summary>
    public bool CheckCondition(EnumADType adType)
    {
        bool ret = false;
        if (dicADConditions == null)
            return false;

        ADConditionBase condition;
        if (dicADConditions.TryGetValue(adType, out condition))
        {
            ret = condition.CheckConditions();
            if (ret)
                lastPassedEvent = condition;
        }
        return ret;
    }
}

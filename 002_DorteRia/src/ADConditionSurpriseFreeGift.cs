using UnityEngine;

/// <summary>
/// 광고를 보지 않았다면, 실패 후 광고 다른 보상 지급 팝업
/// 조건 : 
/// adConditionManager.isEverWatched == false
/// adConditionManager.isFailedLastPlay == true
/// 비결제 유저, 1번만 보여짐.
/// </summary>
public class ADConditionSurpriseFreeGift : ADConditionBase
{
    public ADConditionSurpriseFreeGift(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_SurpriseFreeGift)
        : base(adType, injector, reward, popupType)
    {
        con_isOnlyForUnPayedUser = true;
        con_nADExposeCounter = 1;
    }

    public override bool CheckConditions()
    {
        if (adConditionManager.isEverWatched == true)
        {
            return false;
        }

        if (adConditionManager.isFailedLastPlay == false)
        {
            return false;
        }

        if (base.CheckConditions() == false)
        {
            return false;
        }

        /* 1번만 보여지게 */
        con_nADExposeCounter = 0;

        return true;
    }
}

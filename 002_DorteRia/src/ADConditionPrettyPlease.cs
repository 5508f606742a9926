using UnityEngine;

/// <summary>
/// 인터벌 사이 광고
/// 조건 : 광고 시청 이력 없음, 오늘 3판 이상 플레이, 직전 판 클리어, 비결제 유저. 1번만 보여짐.
/// </summary>
public class ADConditionPrettyPlease : ADConditionBase
{
    public ADConditionPrettyPlease(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_PrettyPlease)
        : base(adType, injector, reward, popupType)
    {
        con_isOnlyForUnPayedUser = true;

        /* 1번만 보여지게 */
        con_nADExposeCounter = 1;
    }

    public override bool CheckConditions()
    {
        if (adConditionManager.isEverWatched == true)
        {
            return false;
        }

        if (adConditionManager.nTotalTodayPlayCount < 3)
        {
            return false;
        }

        // 실패 이후에는 안보임.
        if (adConditionManager.isFailedLastPlay == true)
        {
            return false;
        }

        if (base.CheckConditions() == false)
            return false;

        /* 1번만 보여지게 */
        con_nADExposeCounter = 0;

        return true;
    }
}

using DorteRia.LocalData;
using UnityEngine;

/// <summary>
/// 하루동안 3판 이상 플레이한 비결제 유저 중 무한하트 남은 시간이 600 이하일 때 한 번 뜸.
/// 최소 레벨 10 이상.
/// </summary>
public class ADConditionFugitive : ADConditionBase
{
    public ADConditionFugitive(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_WaitDontLeave)
        : base(adType, injector, reward, popupType)
    {

        con_isOnlyForUnPayedUser = true;
        con_nMinLevelCondition = 10;
    }

    public override bool CheckConditions()
    {
        if (adConditionManager.nTotalTodayPlayCount < 3)
        {
            return false;
        }

        LOCAL_INFO local_user_info = LocalDataManager.Load_LOCAL_INFO();
        if (local_user_info.heart_unlimited_time > 600)
        {
            return false;
        }        

        if (base.CheckConditions() == false)
        {
            return false;
        }

        /* 이 이벤트는 최대 효과가 제한 되어있음. */
        con_nADExposeCounter = 0;

        return true;
    }
}

/*
 * Offers the heart ad when the player has no hearts left and no unlimited-heart time. It replaces
 * all base gates and keeps only the payer-status check, so the enable flag, cooldown, exposure
 * count and level are not consulted.
 */
using DorteRia.LocalData;
using UnityEngine;

/// <summary>
/// 하트 0개 체크
/// 조건 : 
/// 무한하트 X
/// 하트 갯수 0
/// </summary>
public class ADConditionHeartZero : ADConditionBase
{
    public ADConditionHeartZero(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_WaitDontLeave)
        : base(adType, injector, reward, popupType)
    {
    }

    public override bool CheckConditions()
    {
        if (ConCheckPayingUser() == false)
        {
            return false;
        }

        LOCAL_INFO local_user_info = LocalDataManager.Load_LOCAL_INFO();
        if (local_user_info.heart_unlimited_time > 0) //free heart
        {
            return false;
        }

        if (local_user_info.heart > 0)
        {
            return false;
        }

        return true;
    }
}

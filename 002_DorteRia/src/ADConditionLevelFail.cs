using UnityEngine;

/// <summary>
/// 연속 실패 후 광고 보상 지급형.
/// 조건 : 
/// 최근 3판 이상 연속 실패, 최소 레벨 10 이상.
/// </summary>
public class ADConditionLevelFail : ADConditionBase
{
    public ADConditionLevelFail(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_DontWorryLinePopup)
        : base(adType, injector, reward, popupType)
    {
        con_nMinLevelCondition = 10;
    }

    public override bool CheckConditions()
    {
        // 어뷰징 방지를 위하여 최소 3판 연속 실패한 케이스만 해당.
        if(adConditionManager.nLatestLevelFailCounter < 3)
        {
            return false;
        }

        if (base.CheckConditions() == false)
            return false;
       
        return true;
    }
}

using UnityEngine;

/// <summary>
/// 실패/성공 후 재도전 광고. 기본 조건만 사용.
/// </summary>
public class ADConditionRetrySpin : ADConditionBase
{
    public ADConditionRetrySpin(EnumADType adType, ADConditionManager injector, ADRewardItem reward, PopupManager.PopupType popupType = PopupManager.PopupType.AD_WaitDontLeave)
        : base(adType, injector, reward, popupType)
    {
    }
}

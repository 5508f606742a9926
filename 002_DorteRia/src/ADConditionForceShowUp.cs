/// <summary>
/// 레벨을 3회 연속 클리어한 유저에게 보너스 아이템 광고를 한 번 띄움.
/// 최소 레벨 30 이상.
/// </summary>
public class ADConditionForceShowUp : ADConditionBase
{
    public ADConditionForceShowUp(EnumADType adType, ADConditionManager injector, ADRewardItem reward)
        : base(adType, injector, reward, PopupManager.PopupType.AD_BonusItem)
    {
        con_nMinLevelCondition = 30;
    }

    public override bool CheckConditions()
    {
        if (adConditionManager.nLevelStraitClearCounter < 3)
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

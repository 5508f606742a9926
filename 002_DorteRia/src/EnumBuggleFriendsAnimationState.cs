/// <summary>
/// Seven animation states, numbered 0 to 6 in declaration order.
/// </summary>
public enum EnumBuggleFriendsAnimationState
{
    Default,
    LongDefault,
    Throw,
    SkillRecharging,
    Remain5Bubble,
    Fail,
    Hooray
}

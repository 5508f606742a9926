/// <summary>A reward of an ad; each name is the server's reward key.</summary>
public enum EnumADRewardType
{
    OneLife,
    TimelimitLife,
    Item_LongGuideLine,
    Item_RainbowBuggle,
    Item_HoneyDipper,
    Token
}

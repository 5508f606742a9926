/// <summary>A reward of the retry wheel; the value is the 1-based item id.</summary>
public enum EnumSpinReward
{
    More5Moves = 1,
    More15Moves,
    LongguideLine,
    RainbowBubble,
    HoneyDipper,
    FireBall
}

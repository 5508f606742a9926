/// <summary>Which in-game popup is open (GamePlayDatas).</summary>
public enum INGAME_POPUP_STATE
{
    NONE,
    MODE,
    RAINBOW,
    LONG_GUIDE,
    HONEY_DIPPER,
    SWATTER,
    PLUS_5,
    FIRE_BALL
}

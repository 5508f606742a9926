/// <summary>A step of showing an ad, as reported to the app events.</summary>
public enum EnumADState
{
    OPEN_AD_WINDOW,
    WATCH_AD_START,
    WATCH_AD_FINISH,
    WATCH_AD_CLOSE,
    WATCH_AD_FAILED,
    CLICK_AD,
    REPORT_AD,
    CONNECTION_LOST,
    GET_REWARD_WITHOUT_AD
}

/// <summary>What happened before the world map was entered (GameStartDatas.currentWorldMapState).</summary>
public enum WorldMapState
{
    IDLE,
    STATE_GATE_OPENED,
    STATE_NEW_STAGE_CLEAR,
    STATE_NEW_STAGE_CLEAR_FRONT_DOOR,
    STATE_OLD_STAGE_CLEAR,
    STATE_STAGE_CLEAR_BUT_CANCELED,
    STATE_STAGE_FAILED
}

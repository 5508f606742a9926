/// <summary>Which screen the game is on (GameStartDatas.currentSceneState).</summary>
public enum SceneState
{
    STATE_LOGO,
    STATE_TITLE,
    STATE_WORLD_MAP,
    STATE_GAME_PLAY
}

/*
 * Debug shortcuts that rewrite local save data or report a game result and then reload the world
 * map, plus a Force_Start that pins the panel to the 2D camera's lower-right corner.
 */
using UnityEngine;
using DorteRia.LocalData;

public class Cheat_Root : MonoBehaviour {

    public void Force_Start()
    {
        this.GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        this.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.LowerRight;
        this.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-40f, 70f);
    }

    void GetHeartDailyBonuse()
    {
        // Resets the saved daily reward to day "1" with r_get "0" before opening the bonus popup
        // and filling its slots.
        USER_DAILY_REWARD saveInfo = LocalDataManager.Load_USER_DAILY_REWARD();
        saveInfo.days = "1";
        saveInfo.r_get = "0";

        //. 로컬에 저장
        LocalDataManager.Save_USER_DAILY_REWARD(saveInfo);

        Core.popupManager.TurnOn(PopupManager.PopupType.DailyBonus);
        Core.popupManager.dailyBonusPopup.GetComponent<Popup_DailyBonus>().SetSlot();

    }

    void GetHeartGiftGet()
    {
        Debug.Log("GetHeartGiftGet");

    }

    void LevelUp()
    {
        // The user info is saved back unchanged. A start and end are then reported for the current
        // gid with a random score from 330000 to 349999, since the int Random.Range excludes its
        // upper bound.
        USER_INFO saveInfo = LocalDataManager.Load_USER_INFO();
        LocalDataManager.Save_USER_INFO(saveInfo);
        Protocol_m_json_game_data.RequestWhenGameStart(saveInfo.gid.ToString());
        int score = Random.Range(330000, 350000);
        Protocol_m_json_game_data.RequestWhenGameEnd(
            saveInfo.gid.ToString(), "1", "1", score.ToString(), "10");

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR;
        Core.sceneManager.LoadScene(Buggle2.GameStart.SceneManager.SceneType.WorldMap);

    }

    void LevelDown()
    {
        USER_INFO saveInfo = LocalDataManager.Load_USER_INFO();
        // Steps gid back by one and clears isOnGate before reloading the map in the IDLE state.
        saveInfo.gid--;
        LocalDataManager.Save_USER_INFO(saveInfo);

        LOCAL_INFO local = LocalDataManager.Load_LOCAL_INFO();
        local.isOnGate = false;
        LocalDataManager.Save_LOCAL_INFO(local);

        GameStartDatas.currentWorldMapState = WorldMapState.IDLE;
        Core.sceneManager.LoadScene(Buggle2.GameStart.SceneManager.SceneType.WorldMap);


    }

    void LevelUpInFrontOfDoor()
    {
        USER_INFO saveInfo = LocalDataManager.Load_USER_INFO();
        LocalDataManager.Save_USER_INFO(saveInfo);

        Protocol_m_json_game_data.RequestWhenGameStart(saveInfo.gid.ToString());
        // Same report as LevelUp, but with a score from 300000 to 499999 and the front-door clear
        // state.
        int score = Random.Range(300000, 500000);
        Protocol_m_json_game_data.RequestWhenGameEnd(
            saveInfo.gid.ToString(), "1", "1", score.ToString(), "10");

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR;
        Core.sceneManager.LoadScene(Buggle2.GameStart.SceneManager.SceneType.WorldMap);


    }

}

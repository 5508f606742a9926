/*
 * Starts the selected level when the player has a life to spend; otherwise it opens the life
 * store. On start it spends a heart and copies the level's map spec into GamePlayDatas. Then it
 * loads the gameplay scene. The local info is saved at the end in both branches.
 */
using UnityEngine;
using DorteRia.LocalData;
using Buggle2.GameStart;

public class Btn_Play : MonoBehaviour {
    void OnClick() {

        if (StaticSet.IS_LOG) {
            Debug.Log("Btn_Play / OnClick");
        }
        // The option sub-buttons are hidden before either branch runs.
        GameObject.Find("Btn_Option").GetComponent<Btn_Option>().HideOptionChildBtns_Direct();

        LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO();
        // When this is false no heart is used, and the save below writes the info back unchanged.
        if (linfo.IsAbleToStart()) {
            // The heart is spent here but is only persisted by the save at the end of the method.
            linfo.UseHeart();
            CopyGameDatas();
            PrintGamePlayDatas();
            if (StaticSet.IS_LOG) {
                Debug.Log("DeletePlayerPicture in Btn_Play");
            }
            AudioPlay_Manager.Lobby_Play_GamePlay_Click();
            GameObject.Find("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().LoadScene(Buggle2.GameStart.SceneManager.SceneType.GamePlay);
        } else {

            AudioPlay_Manager.Lobby_Play_GamePlay_Click();
            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.LifeStore);
        }

        USER_INFO udata = LocalDataManager.Load_USER_INFO();
        int gameZoneGroup = (udata.gid - 1) / 10 + 1;

        USER_GAME_ZONE ugzone = LocalDataManager.Load_USER_GAME_ZONE();

        if (StaticSet.IS_LOG) {
            Debug.Log("GAME START / linfo.heart // " + linfo.heart);
        }

        // The save must come after UseHeart, or the spent heart would not be stored.
        LocalDataManager.Save_LOCAL_INFO(linfo, false);
    }

    /// <summary>
    /// Builds a fresh JSON_GAMEINFO_ROOT from the spec row for GameStartDatas.readyToPlayLevel. It
    /// copies the map and star fields into the game part and leaves myinfo as a new, empty object.
    /// </summary>
    private void CopyGameDatas() {
        SPEC_GAME_MAP_M speclm = LocalDataManager.Load_SPEC_GAME_MAP_M();
        // The row is looked up by the level chosen before the tap; that level must be a key in the
        // spec dictionary.
        SPEC_GAME_MAP_M_ITEM fromData = speclm.SPEC_GAME_MAP_M_Dic[GameStartDatas.readyToPlayLevel];

        if (StaticSet.IS_LOG) {
            Debug.Log(" fromData.gid / " + fromData.gid + " GameStartDatas.readyToPlayLevel / " + GameStartDatas.readyToPlayLevel);
        }

        GamePlayDatas.JSONGameRootData = new JSON_GAMEINFO_ROOT();
        GamePlayDatas.JSONGameRootData.game = new JSON_GAME();
        GamePlayDatas.JSONGameRootData.myinfo = new JSON_MYINFO();

        JSON_GAME temp = GamePlayDatas.JSONGameRootData.game;
        temp.gid = fromData.gid.ToString();
        temp.balls = fromData.balls;
        temp.star_point_1 = fromData.star_point_1;
        temp.star_point_2 = fromData.star_point_2;
        temp.star_point_3 = fromData.star_point_3;
        temp.star_reward_1 = fromData.star_reward_1;
        temp.star_reward_2 = fromData.star_reward_2;
        temp.star_reward_3 = fromData.star_reward_3;
        temp.bgm_bid = fromData.bgm_bid;
        temp.map_data = fromData.map_data;
        temp.cluster_count = fromData.cluster_count;
        temp.color_count = fromData.color_count;
        temp.pot_count = fromData.pot_count;
        temp.controller = fromData.controller;
        GamePlayDatas.JSONGameRootData.game = temp;

        // currentPlayLevel is set to the same level that the data was copied from, so the two stay
        // in step.
        GamePlayDatas.currentPlayLevel = GameStartDatas.readyToPlayLevel;

    }

    /// <summary>
    /// Builds a comma-separated summary of gid, map data and positions, and logs it only when
    /// logging is on.
    /// </summary>
    private void PrintGamePlayDatas() {
        string s = string.Empty;
        s += GamePlayDatas.JSONGameRootData.game.gid + ", ";
        s += GamePlayDatas.JSONGameRootData.game.map_data + ", ";
        s += GamePlayDatas.JSONGameRootData.game.pos_x + ", ";
        s += GamePlayDatas.JSONGameRootData.game.pos_y + ", ";

        if (StaticSet.IS_LOG) {
            Debug.Log("PrintGamePlayDatas / " + s);
        }
    }
}

/*
 * Drives one confirmation popup that is reused for quitting a level, returning to the title and
 * exiting the game. A SetQuitText method fills in the labels and picks the crackheart or cryBear
 * art, but both buttons route by the current scene type, not by which text was set. In GamePlay,
 * confirming abandons the level through GameOff_Coroutine and the other button retries through
 * OnClickRetry. Both count a failed attempt and report the level end to the server. A retry spends
 * a heart when LOCAL_INFO allows a start; otherwise it returns to the lobby with a life popup
 * pending, and isClicking blocks repeat taps meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using Buggle2.GameStart;
using DorteRia.LocalData;
using Stores;
using UnityEngine;

public class Popup_Quit : MonoBehaviour
{
    public tk2dTextMesh titleText;
    public tk2dTextMesh contentsText;
    public tk2dTextMesh btnText;
    public tk2dTextMesh cancelBtnText;
    public GameObject closeBtn;

    /// <summary>
    /// Only one of these two pictures is shown at a time: crackheart for the quit-level text,
    /// cryBear for the title and exit texts.
    /// </summary>
    public GameObject crackheart;
    public GameObject cryBear;

    /// <summary>
    /// OnClickRetry and the two delayed coroutines set this flag, and the coroutines clear it when
    /// they finish. While it is true, OnClickExit and OnClickRetry return at once.
    /// </summary>
    public bool isClicking;

    public void SetQuitTextForMovingToWorldMap()
    {
        if (StaticSet.IS_LOG)
        {
            Debug.Log("SetQuitTextForMovingToWorldMap");
        }

        // Clears any booster the player had picked before the popup covers the board. The lookup
        // is by object name, so if no GamePlay_ItemManager object is found the GetComponent call
        // throws.
        GamePlay_ItemManager gamePlay_ItemManager = GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>();
        gamePlay_ItemManager.CancelSelectedItem();

        titleText.text = "Quit Level?";
        contentsText.text = "Do you want to \nquit the level?";
        btnText.text = "Quit";
        // The second button reads Retry here because OnClickCancelRetry retries when the current
        // scene is GamePlay.
        cancelBtnText.text = "Retry";
        
        closeBtn.SetActive(true);

        // Re-enables the buttons in case an earlier tap left isClicking set.
        isClicking = false;

        crackheart.SetActive(true);
        cryBear.SetActive(false);
    }

    public void SetQuitTextForMovingToTitle()
    {
        if (StaticSet.IS_LOG)
        {
            Debug.Log("SetQuitTextForMovingToTitle");
        }

        titleText.text = "Go To Title";
        contentsText.text = "Do you want to \ngo to title?";
        btnText.text = "Title";
        cancelBtnText.text = "Cancel";

        closeBtn.SetActive(true);

        crackheart.SetActive(false);
        cryBear.SetActive(true);
    }

    public void SetQuitTextForExit()
    {
        if (StaticSet.IS_LOG)
        {
            Debug.Log("SetQuitTextForExit");
        }

        titleText.text = "Exit Game";
        contentsText.text = "Do you want to \nExit the game?";
        btnText.text = "Exit";
        cancelBtnText.text = "Cancel";

        closeBtn.SetActive(true);

        crackheart.SetActive(false);
        cryBear.SetActive(true);
    }

    /// <summary>
    /// Handler for the confirm button. It only reads isClicking and never sets it, so only a retry
    /// already in progress can block it.
    /// </summary>
    private void OnClickExit()
    {
        if (StaticSet.IS_LOG_POPUP) { Debug.Log("Popup_Quit / OnClickExit"); }

        if (isClicking)
        {
            return;
        }

        AudioPlay_Manager.Btn_Click();

        if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
        {
            // The loading screen goes up before the advert check. When the check returns false,
            // the Title scene is loaded directly; when it returns true, removing the loading
            // screen is left to the callback passed here.
            Core.sceneManager.ShowLoadingScene();

            if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_Fugitive, () => {
                Core.sceneManager.HideLoadingScene();
            }))
            {
                Core.sceneManager.ShowLoadingScene();
                Core.sceneManager.LoadScene(SceneManager.SceneType.Title);

                if (StaticSet.IS_LOG_POPUP) { Debug.Log("OnClickGoToTitle"); }
            }
        }
        else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
        {
            // Abandoning a level counts as a failed attempt, in the same way as a retry.
            GameOff_Coroutine();
        }
        else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.Title)
        {
            Debug.Log("OnClickExit");
            // The actual exit is left to the GameStart component, found by object name.
            GameObject.Find("GameStart").GetComponent<GameStart>().Quit();
        }
    }

    /// <summary>
    /// Returns void and runs within one call. It counts the failure, reports a failed end with the
    /// current score and ball count, resets the board, moves to the lobby, then sends an analytics
    /// event.
    /// </summary>
    public void GameOff_Coroutine()
    {
        if (StaticSet.IS_LOG_STUCK) { Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount); }
        if (StaticSet.IS_LOG_STUCK) { Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel); }

        // For userType 0 the streak restarts when a different level is played. With
        // beforePlayLevel 12, currentPlayLevel 13 and a count of 4, the count becomes 0 and then
        // 1; replaying level 13 would give 5 instead. Other user types keep counting across
        // levels.
        if (GameStartDatas.userType == 0)
        {
            if (GamePlayDatas.beforePlayLevel != GamePlayDatas.currentPlayLevel)
            {
                GameStartDatas.continuingFailedCount = 0;
            }
        }

        // beforePlayLevel must be updated after the comparison, or the next failure on a new level
        // would never reset the streak.
        GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
        GameStartDatas.continuingFailedCount++;

        if (StaticSet.IS_LOG_STUCK) { Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount); }
        if (StaticSet.IS_LOG_STUCK) { Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel); }


        GamePlay_ScoreManager gamePlay_ScoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
        GamePlay_ShootManager gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();

        Protocol_m_json_game_data.RequestWhenGameEnd(GamePlayDatas.currentPlayLevel.ToString(),
                                                     "0",
                                                     "2",
                                                     gamePlay_ScoreManager.Current_Score.ToString(),
                                                     gamePlay_ShootManager.Ball_Count.ToString());

        // IDLE is set before MoveToLobby, so an abandoned level does not carry the failed-stage
        // state used by the life-popup path.
        GameStartDatas.currentWorldMapState = WorldMapState.IDLE;

        GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().ReSetInGame();
        GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().MoveToLobby();

        // Loaded only to read the heart and item counts for the event; it is not saved here.
        LOCAL_INFO info = LocalDataManager.Load_LOCAL_INFO();

        FacebookAppEventManager.SendAppEvent("MOBILE_LEVEL_END",
                                        "current_play_level", GamePlayDatas.currentPlayLevel,
                                        "is_clear_level", false,
                                        "collect_count", -99,
                                        "game_score", gamePlay_ScoreManager.Current_Score,
                                        "star_count", gamePlay_ScoreManager.GetStarCount(),
                                        "heart_count", info.heart,
                                        "rainbow_bubble", info.item_1,
                                        "guide_line", info.item_2,
                                        "honey_dipper", info.item_3,
                                        "swatter", info.item_4,
                                        "fireball", info.item_5);
    }

    /// <summary>
    /// Closes the popup by type through the popup manager, without touching any game or failure
    /// state.
    /// </summary>
    private void OnClickCancel()
    {
        AudioPlay_Manager.Btn_Click();
        if (StaticSet.IS_LOG_POPUP) { Debug.Log("Popup_Quit / OnClickCancel"); }
        Core.popupManager.TurnOff(PopupManager.PopupType.Quit);
    }

    /// <summary>
    /// Handler for the second button. In GamePlay it retries, in WorldMap and Title it just closes,
    /// and in any other scene it does nothing.
    /// </summary>
    private void OnClickCancelRetry()
    {
        if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
        {
            OnClickCancel();
        }
        else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
        {
            OnClickRetry();
        }
        else if (Core.sceneManager.currentSceneType == SceneManager.SceneType.Title)
        {
            OnClickCancel();
        }

    }

    public void OnClickRetry()
    {
        if (isClicking)
        {
            return;
        }

        // Set before any other work, so a second tap during the 1.5-second delay is ignored.
        isClicking = true;
        AudioPlay_Manager.Btn_Click();

        if (StaticSet.IS_LOG_STUCK) { Debug.Log("1 / OnClickRetry / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount); }
        if (StaticSet.IS_LOG_STUCK) { Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel); }

        if (GameStartDatas.userType == 0)
        {
            if (GamePlayDatas.beforePlayLevel != GamePlayDatas.currentPlayLevel)
            {
                GameStartDatas.continuingFailedCount = 0;
            }   
        }

        GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
        GameStartDatas.continuingFailedCount++;

        if (StaticSet.IS_LOG_STUCK) { Debug.Log("2 / OnClickRetry / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount); }
        if (StaticSet.IS_LOG_STUCK) { Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel); }

        // Only the retry path reports the failed result to the advert condition manager;
        // GameOff_Coroutine does not.
        ADConditionManager.Instance.UpdateGameResult(false, GamePlayDatas.currentPlayLevel);

        Protocol_m_json_game_data.RequestWhenGameEnd(GamePlayDatas.currentPlayLevel.ToString(),
                                                     "0",
                                                     "2",
                                                     GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>().Current_Score.ToString(),
                                                     GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count.ToString()
                                                   );

        LOCAL_INFO info = LocalDataManager.Load_LOCAL_INFO();

        // A heart is spent only if a start is allowed. info is saved after either branch, which
        // also stores the spent heart.
        if (info.IsAbleToStart())
        {
            info.UseHeart();

            AudioPlay_Manager.Lobby_Play_GamePlay_Click();

            // Started by method name, so renaming Delay_Retry breaks this call only at run time.
            // StartCoroutine runs the coroutine up to its first yield before returning, so
            // isRetrying is already true when info is saved below.
            StartCoroutine("Delay_Retry");
        }
        else
        {
            StartCoroutine(Click_CloseAndTurnOnLifePopup_Coroutine());
        }

        LocalDataManager.Save_LOCAL_INFO(info, false);
    }

    public IEnumerator Delay_Retry()
    {
        isClicking = true;

        // isRetrying stays true through the whole 1.5-second wait and the board reset, and is
        // cleared before the popup closes.
        GamePlayDatas.isRetrying = true;

        yield return new WaitForSeconds(1.5f);

        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();

        GamePlayDatas.isRetrying = false;

        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);
        
        // Cleared before Force_Start so that the popup accepts taps again the next time it is
        // shown.
        isClicking = false;

        Core.sceneManager.gamePlay.Force_Start();
    }

    /// <summary>
    /// Path for a retry without enough lives. After the same delay and board reset, it flags the
    /// life popup and marks the stage as failed before MoveToLobby runs, so both values are already
    /// set when the move starts.
    /// </summary>
    public IEnumerator Click_CloseAndTurnOnLifePopup_Coroutine()
    {
        Debug.Log("Click_CloseAndTurnOnLifePopup_Coroutine ");

        isClicking = true;

        yield return new WaitForSeconds(1.5f);

        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
        GameStartDatas.needLifePopupAfterFail = true;
        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

        AudioPlay_Manager.Btn_Click();

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
        
        isClicking = false;

        Core.sceneManager.gamePlay.gamePlay_GameClearManager.MoveToLobby();
    }
}

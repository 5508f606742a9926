/*
 * Shows the level-failed popup and routes the player onward. Force_Start fills in the mission line
 * for the current game mode and caches the clear manager and GamePlay_Main, which the retry, close
 * and coroutine paths use later. Retry and close share the same gate: a click is dropped while
 * isClicking is set. A streak of three or more failures on level six or higher opens a random
 * stuck popup. Otherwise two ad checks run in turn, each handed the close routine as its
 * follow-up. The close routine then reads the saved hearts to choose between restarting the level
 * and going to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DorteRia.LocalData;

/// <summary>
/// The popup object hands itself to PopupManager.TurnOff when it closes; apart from the cached
/// managers and the click guard it keeps no state.
/// </summary>
public class PopupFailed : MonoBehaviour
{
    #region public 변수
    public tk2dTextMesh popup_Title_txt;

    /// <summary>
    /// One text per game mode; Force_Start hides all five and shows only the one matching
    /// GamePlayDatas.GameMode.
    /// </summary>
    public tk2dTextMesh popup_Mission_txt_collect;
    public tk2dTextMesh popup_Mission_txt_plug;
    public tk2dTextMesh popup_Mission_txt_endless;
    public tk2dTextMesh popup_Mission_txt_boss;
    public tk2dTextMesh popup_Mission_txt_honeychip;

    /// <summary>
    /// These icons pair one to one with the texts above and are toggled together with them.
    /// </summary>
    public GameObject popup_Mission_icon_collect;
    public GameObject popup_Mission_icon_plug;
    public GameObject popup_Mission_icon_endless;
    public GameObject popup_Mission_icon_boss;
    public GameObject popup_Mission_icon_honeychip;
    #endregion

    #region private 변수
    /// <summary>
    /// Found by object name in Force_Start and cached there; they stay null until then, so
    /// RetryCloseEvent, CloseEvent and the coroutines depend on Force_Start having run.
    /// </summary>
    private GamePlay_GameClearManager gamePlay_GameClearManager;
    private GamePlay_Main gamePlay_Main;
    /// <summary>
    /// The first click on retry or close sets this so that a second tap is ignored; the retry and
    /// close routines clear it again before turning the popup off.
    /// </summary>
    public bool isClicking = false;
    #endregion

    #region MonoBehaviour 메소드

    /// <summary>
    /// Empty, so setup happens when Force_Start is called rather than when Unity first enables the
    /// object.
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// 강제 실행 함수
    /// </summary>
    public void Force_Start()
    {
        // The interstitial ad check runs as the popup opens, with no follow-up action passed.
        ADConditionManager.Instance.CheckAndShowInterstitialAD(null);

        // The lookups by object name happen only once; later openings reuse the cached components.
        if (gamePlay_GameClearManager == null)
        {
            gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        }

        if (gamePlay_Main == null)
        {
            gamePlay_Main = GameObject.Find("GamePlay").GetComponent<GamePlay_Main>();
        }

        popup_Title_txt.text = "Failed";

        isClicking = false;

        // txt 비활성화
        popup_Mission_txt_plug.gameObject.SetActive(false);
        // Every pair is hidden first so that a mode from an earlier opening never stays visible;
        // if GameMode matches none of the five modes below, the popup shows no mission.
        popup_Mission_icon_plug.SetActive(false);

        popup_Mission_txt_collect.gameObject.SetActive(false);
        popup_Mission_icon_collect.SetActive(false);

        popup_Mission_txt_endless.gameObject.SetActive(false);
        popup_Mission_icon_endless.SetActive(false);

        popup_Mission_txt_boss.gameObject.SetActive(false);
        popup_Mission_icon_boss.SetActive(false);

        popup_Mission_txt_honeychip.gameObject.SetActive(false);
        popup_Mission_icon_honeychip.SetActive(false);

        #region SPEC_GAME_MAP_M 정보 로드
        string need_pot_count_str = string.Empty;

        // pot_count is read as a string for the current level; if the level has no entry, the
        // count is left blank in the texts below.
        SPEC_GAME_MAP_M spec_game_map_m = LocalDataManager.Load_SPEC_GAME_MAP_M();

        if (spec_game_map_m.SPEC_GAME_MAP_M_Dic.ContainsKey(GamePlayDatas.currentPlayLevel))
        {
            // 팟 파라미터를 한개씩따로 하면 pot_count 를 string 으로만 받아야만해서 string 으로 받고, ',' 로 나눴는데, 이럴경우에는 인덱스 1 을 취하는게 맞음.
            need_pot_count_str = spec_game_map_m.SPEC_GAME_MAP_M_Dic[GamePlayDatas.currentPlayLevel].pot_count;

            // Example: "3,12" splits into "3" and "12", and index 1, "12", is used; a value with
            // no comma, such as "12", is kept whole.
            string[] need_pot_count_strArray = need_pot_count_str.Split(new char[] { ',' });

            if (need_pot_count_strArray.Length > 1)
            {
                if (need_pot_count_strArray[1] != null)
                {
                    need_pot_count_str = need_pot_count_strArray[1];
                }
            }
        }
        #endregion

        #region 팝업 미션 설정
        // Only the plug and collect modes print the count; the other three modes show fixed text.
        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug)
        {
            // 아이콘 활성화
            popup_Mission_icon_plug.SetActive(true);

            // 텍스트 활성화
            popup_Mission_txt_plug.gameObject.SetActive(true);

            popup_Mission_txt_plug.text = "Collect " + need_pot_count_str + " Beehives";
        }
        else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect)
        {
            // 아이콘 활성화
            popup_Mission_icon_collect.SetActive(true);

            // 텍스트 활성화
            popup_Mission_txt_collect.gameObject.SetActive(true);

            popup_Mission_txt_collect.text = "Knockdown " + need_pot_count_str + " Bees";
        }
        else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
        {
            // 아이콘 활성화
            popup_Mission_icon_endless.SetActive(true);

            // 텍스트 활성화
            popup_Mission_txt_endless.gameObject.SetActive(true);

            popup_Mission_txt_endless.text = "Drop Bubbles into the pot";
        }
        else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
        {
            // 아이콘 활성화
            popup_Mission_icon_boss.SetActive(true);

            // 텍스트 활성화
            popup_Mission_txt_boss.gameObject.SetActive(true);

            popup_Mission_txt_boss.text = "Drop the honeycombs";
        }
        else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
        {
            // 아이콘 활성화
            popup_Mission_icon_honeychip.SetActive(true);

            // 텍스트 활성화
            popup_Mission_txt_honeychip.gameObject.SetActive(true);

            popup_Mission_txt_honeychip.text = "Hit the honeychips";
        }
        #endregion
    }
    #endregion

    #region retry 버튼 클릭 이벤트 핸들러
    /// <summary>
    /// retry 버튼 클릭 이벤트 핸들러
    /// </summary>
    public void Click_Retry()
    {
        // The early return stops a double tap from spending two hearts or opening two popups.
        if (isClicking) return;

        // 중복 클릭 방지
        isClicking = true;

        #region 버그 확인용 로그
        // Both pairs of logs print only when StaticSet.IS_LOG_STUCK is set, and they show the
        // values before and after the streak branch changes them.
        if (StaticSet.IS_LOG_STUCK)
        {
            Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
        }

        if (StaticSet.IS_LOG_STUCK)
        {
            Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
        }
        #endregion

        // Example: with continuingFailedCount at 3, level 7 enters here, while level 5 falls
        // through to the ad checks.
        if (GameStartDatas.continuingFailedCount >= 3 && GamePlayDatas.currentPlayLevel >= 6)
        {
            #region 해당 레벨 beforePlayLevel 로 저장
            // The level is recorded and the streak is zeroed before the stuck popup opens, so the
            // next failure counts from zero again.
            GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
            #endregion

            #region 해당 레벨 GameStartDatas.continuingFailedCount 초기화
            GameStartDatas.continuingFailedCount = 0;
            #endregion

            #region 여기서 리트라이 체크안하고, 곧바로 실패 팝업 닫고, 스턱 팝업 띄우기.
            // Here willRetryInStuck is set true; Click_Close sets it false, while isAfterStuck is
            // set true on both paths.
            GamePlayDatas.willRetryInStuck = true;
            GamePlayDatas.isAfterStuck = true;
            #endregion

            #region 버그 확인용 로그
            if (StaticSet.IS_LOG_STUCK)
            {
                Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
            }

            if (StaticSet.IS_LOG_STUCK)
            {
                Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
            }
            #endregion

            // No ad chain or heart check runs on this path; the ad checks are carried instead by
            // the stuck popup's close callback.
            TurnOnStuckPopup();

            return;
        }

        // 상점 판매 체크
        if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, RetryCloseEvent))
        {
            // This check is reached only when the level-fail check returns false; if it also
            // returns false, RetryCloseEvent runs at once, and otherwise it is handed over as the
            // follow-up.
            if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, RetryCloseEvent))
            {
                RetryCloseEvent();
            }
        }
    }

    /// <summary>
    /// 재시도 버턴 클릭시 로직
    /// </summary>
    private void RetryCloseEvent()
    {
        // The hearts are read fresh from local storage each time, so any change saved since the
        // popup opened is seen.
        LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();

        if (local_info.IsAbleToStart())
        {
            // The spent heart is saved before the level is reset and restarted.
            local_info.UseHeart();

            LocalDataManager.Save_LOCAL_INFO(local_info, false);

            AudioPlay_Manager.Lobby_Play_GamePlay_Click();

            // 리트라이 상태 설정
            GamePlayDatas.isRetrying = true;
            // isRetrying is true only across this synchronous ReSetInGame call and is cleared
            // right after it, so only code that runs inside the reset can see it.
            gamePlay_GameClearManager.ReSetInGame();

            isClicking = false;
            GamePlayDatas.isRetrying = false;

            // The failed popup is turned off before gamePlay_Main.Force_Start starts the level
            // again.
            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

            // 게임 실행 Force_Start 핵심 로직
            gamePlay_Main.Force_Start();
        }
        else
        {
            // With no heart to start, the player goes to the lobby with needLifePopupAfterFail
            // set; this branch reaches the clear manager through Core.sceneManager instead of the
            // cached field.
            Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
            Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
            GameStartDatas.needLifePopupAfterFail = true;

            isClicking = false;

            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

            AudioPlay_Manager.Btn_Click();

            GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;

            Core.sceneManager.gamePlay.gamePlay_GameClearManager.MoveToLobby();
        }
    }

    /// <summary>
    /// Every popup is closed first, then a stuck popup is picked from a range that widens with the
    /// level: below 8 only case 0, below 12 cases 0 to 1, below 22 cases 0 to 2, below 26 cases 0
    /// to 3, and from 26 on cases 0 to 4. Random.Range with two ints excludes the upper bound, so
    /// level 15 draws 0, 1 or 2: rainbow, swatter or long guide line.
    /// </summary>
    public void TurnOnStuckPopup()
    {
        // 실패 팝업과 로비 사이 팝업 정리.
        Core.popupManager.TurnOffAll();

        // 스턱 종류
        int stuckType = 0;

        if (GamePlayDatas.currentPlayLevel < 8)
        {
            stuckType = 0;
        }
        else if (GamePlayDatas.currentPlayLevel < 12)
        {
            stuckType = UnityEngine.Random.Range(0, 2);
        }
        else if (GamePlayDatas.currentPlayLevel < 22)
        {
            stuckType = UnityEngine.Random.Range(0, 3);
        }
        else if (GamePlayDatas.currentPlayLevel < 26)
        {
            stuckType = UnityEngine.Random.Range(0, 4);
        }
        else
        {
            stuckType = UnityEngine.Random.Range(0, 5);
        }


        // 인게임 팝업 오브젝트
        GameObject gameObj = null;

        // Each case turns its popup on through Core.popupManager and takes the object from the
        // matching field, so gameObj is set for every value the draws above can produce.
        switch (stuckType)
        {
            case 0:
                // 스턱 팝업
                Core.popupManager.TurnOn(PopupManager.PopupType.StuckRainbow, null);
                gameObj = Core.popupManager.stuckRainbowPopup;
                break;
            case 1:
                // 스턱 팝업
                Core.popupManager.TurnOn(PopupManager.PopupType.StuckSwatter, null);
                gameObj = Core.popupManager.stuckSwatterPopup;
                break;
            case 2:
                // 스턱 팝업
                Core.popupManager.TurnOn(PopupManager.PopupType.StuckLongGuideLine, null);
                gameObj = Core.popupManager.stuckLongGuideLinePopup;
                break;
            case 3:
                // 스턱 팝업
                Core.popupManager.TurnOn(PopupManager.PopupType.StuckHoneyDipper, null);
                gameObj = Core.popupManager.stuckHoneyDipperPopup;
                break;
            case 4:
                // 스턱 팝업
                Core.popupManager.TurnOn(PopupManager.PopupType.StuckFireball, null);
                gameObj = Core.popupManager.stuckFireballPopup;
                break;
        }

        // 인게임, 팝업 닫을 때 AD체크 진행
        gameObj.GetComponent<PopupStuck>().Force_Start(delegate (System.Action closeAction)
        {
            // 팝업 닫을 때 광고 호출
            if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, closeAction))
            {
                // When the stuck popup closes, the same two ad checks as in the button handlers
                // run, with the popup's own close action as the follow-up; that action runs
                // directly when neither check takes it, and is skipped if it is null.
                if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, closeAction))
                {
                    if (closeAction != null)
                    {
                        closeAction();
                    }
                }
            }
        });
    }

    /// <summary>
    /// This retry has no heart check: it resets the level, waits 1.5 seconds of scaled time, clears
    /// the guard, closes the popup and restarts through the cached gamePlay_Main.
    /// </summary>
    public IEnumerator Delay_Retry()
    {
        GamePlayDatas.isRetrying = true;
        gamePlay_GameClearManager.ReSetInGame();

        yield return new WaitForSeconds(1.5f);

        isClicking = false;
        GamePlayDatas.isRetrying = false;

        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);
        gamePlay_Main.Force_Start();
    }

    /// <summary>
    /// This is the same lobby exit as the no-heart branch of RetryCloseEvent, except that 1.5
    /// seconds pass between the reset and the popup closing.
    /// </summary>
    public IEnumerator Click_CloseAndTurnOnLifePopup_Coroutine()
    {
        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
        Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
        GameStartDatas.needLifePopupAfterFail = true;


        yield return new WaitForSeconds(1.5f);

        isClicking = false;

        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

        AudioPlay_Manager.Btn_Click();

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;

        Core.sceneManager.gamePlay.gamePlay_GameClearManager.MoveToLobby();
    }
    #endregion

    #region close 버튼 클릭 이벤트 핸들러
    /// <summary>
    /// close 버튼 클릭 이벤트 핸들러
    /// </summary>
    public void Click_Close()
    {
        // The same double-tap guard as in Click_Retry.
        if (isClicking)
        {
            return;
        }

        isClicking = true;

        #region 버그 확인용 로그
        if (StaticSet.IS_LOG_STUCK)
        {
            Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
        }

        if (StaticSet.IS_LOG_STUCK)
        {
            Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
        }
        #endregion

        // The streak rule is the same as in Click_Retry; the only difference is that
        // willRetryInStuck is set false here.
        if (GameStartDatas.continuingFailedCount >= 3 && GamePlayDatas.currentPlayLevel >= 6)
        {
            #region 해당 레벨 beforePlayLevel 로 저장
            GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
            #endregion

            #region 해당 레벨 GameStartDatas.continuingFailedCount 초기화
            GameStartDatas.continuingFailedCount = 0;
            #endregion

            #region 여기서 리트라이 체크안하고, 곧바로 실패 팝업 닫고, 스턱 팝업 띄우기.
            GamePlayDatas.willRetryInStuck = false;
            GamePlayDatas.isAfterStuck = true;
            #endregion

            #region 버그 확인용 로그
            if (StaticSet.IS_LOG_STUCK)
            {
                Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
            }

            if (StaticSet.IS_LOG_STUCK)
            {
                Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
            }
            #endregion

            TurnOnStuckPopup();

            return;
        }

        // 상점 판매 체크
        if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, CloseEvent))
        {
            // CloseEvent is the follow-up for both checks and runs at once when neither check
            // takes the click.
            if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, CloseEvent))
            {
                CloseEvent();
            }
        }
    }

    /// <summary>
    /// Both branches end in the lobby with STATE_STAGE_FAILED, and no heart is spent on close; only
    /// the no-heart branch also calls ReturnAndrewPosition and sets needLifePopupAfterFail.
    /// </summary>
    private void CloseEvent()
    {
        LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();

        if (local_info.IsAbleToStart())
        {
            AudioPlay_Manager.Btn_Click();

            GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;

            // This branch uses the clear manager cached in Force_Start, while the else branch goes
            // through Core.sceneManager.
            gamePlay_GameClearManager.ReSetInGame();

            isClicking = false;

            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

            gamePlay_GameClearManager.MoveToLobby();
        }
        else
        {
            Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
            Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
            GameStartDatas.needLifePopupAfterFail = true;

            isClicking = false;

            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

            AudioPlay_Manager.Btn_Click();

            GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;

            Core.sceneManager.gamePlay.gamePlay_GameClearManager.MoveToLobby();
        }
    }

    /// <summary>
    /// A lobby exit with no heart check and a 1.5 second pause after the reset, before the guard is
    /// cleared and the popup closes.
    /// </summary>
    public IEnumerator GameOff_Coroutine()
    {
        gamePlay_GameClearManager.ReSetInGame();

        yield return new WaitForSeconds(1.5f);

        isClicking = false;

        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);

        gamePlay_GameClearManager.MoveToLobby();
    }
    #endregion
}

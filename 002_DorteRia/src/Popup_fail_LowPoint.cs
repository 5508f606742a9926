/*
 * Runs the low-score failure popup. Force_Start fills in the scores, updates the
 * consecutive-failure count and reports the game end. The Retry and Close buttons then either
 * divert to a random stuck-help popup, after three or more failures in a row from level 6 on, or
 * pass through ad-condition checks that take RetryCloseEvent or CloseEvent as the callback to run.
 * The static GameStartDatas and GamePlayDatas values carry the failure count and retry flags
 * between plays.
 */
using UnityEngine;
using System.Collections;
using Buggle2.GameStart;
using DorteRia.LocalData;

public class Popup_fail_LowPoint : MonoBehaviour {

	public GamePlay_GameClearManager gamePlay_GameClearManager;
	public GamePlay_ScoreManager gamePlay_ScoreManager;
	public GamePlay_ShootManager gamePlay_ShootManager;
	public GamePlay_Main gamePlay_Main;
	public tk2dTextMesh textScore, textScoreStar;
	
	/// <summary>
	/// Blocks repeated Retry taps. It is set on the first tap and cleared by Force_Start or a
	/// successful restart.
	/// </summary>
	public bool isClicking = false;
	
	public void Force_Start()
	{
		ADConditionManager.Instance.CheckAndShowInterstitialAD(null);

		// Scene references not assigned in the inspector are looked up by object name.
		if (gamePlay_GameClearManager == null)
		    gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();

		if (gamePlay_ScoreManager == null)
			gamePlay_ScoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();

		if (gamePlay_Main == null)
			gamePlay_Main = GameObject.Find("GamePlay").GetComponent<GamePlay_Main>();
		
		if (gamePlay_ShootManager == null)
			gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();

		// The "#,##0" format groups thousands, so under a comma-grouping culture a score of 12345
		// shows as 12,345.
		textScore.text = gamePlay_ScoreManager.Current_Score.ToString("#,##0");
		textScoreStar.text = gamePlay_ScoreManager.score_A.ToString("#,##0");


		if(StaticSet.IS_LOG_STUCK){
			Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / "+GameStartDatas.continuingFailedCount);
		}

		if(StaticSet.IS_LOG_STUCK){
			Debug.Log("1 / GamePlayDatas.beforePlayLevel / "+GamePlayDatas.beforePlayLevel+" / GamePlayDatas.currentPlayLevel / "+GamePlayDatas.currentPlayLevel);
		}

		// For userType 0, the count restarts when the failed level differs from the last failed
		// level. For example, after failing level 5 twice, a fail on level 7 resets the count to 0
		// and then raises it to 1. Other user types keep counting across levels.
		if(GameStartDatas.userType == 0 ){
			if(GamePlayDatas.beforePlayLevel != GamePlayDatas.currentPlayLevel){
				GameStartDatas.continuingFailedCount = 0;
			}
		}
		GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
		GameStartDatas.continuingFailedCount ++;


		if(StaticSet.IS_LOG_STUCK){
			Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / "+GameStartDatas.continuingFailedCount);
		}
		if(StaticSet.IS_LOG_STUCK){
			Debug.Log("2 / GamePlayDatas.beforePlayLevel / "+GamePlayDatas.beforePlayLevel+" / GamePlayDatas.currentPlayLevel / "+GamePlayDatas.currentPlayLevel);
		}

		isClicking = false;

		// Sends the level, two fixed string values, the score and the ball count as given.
		Protocol_m_json_game_data.RequestWhenGameEnd(GamePlayDatas.currentPlayLevel.ToString(), "0", "3", gamePlay_ScoreManager.Current_Score.ToString(), gamePlay_ShootManager.Ball_Count.ToString());
	}
	
	public void Click_Retry()
	{
		if (isClicking)
			return;
		
		isClicking = true;
		Debug.Log("!!!!!!");
		AudioPlay_Manager.Btn_Click();
		
		// At three or more failures on level 6 or higher, the count restarts so the next stuck
		// offer needs three more failures. willRetryInStuck records that Retry, not Close, led
		// here. isClicking stays set along this path.
		if(GameStartDatas.continuingFailedCount >= 3 && GamePlayDatas.currentPlayLevel >= 6){
			if(StaticSet.IS_LOG_STUCK){
				Debug.Log("Click_Retry / in ");
			}

			GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
			GameStartDatas.continuingFailedCount = 0;
			
			GamePlayDatas.willRetryInStuck = true;
			
			GamePlayDatas.isAfterStuck = true;
			
			TurnOnStuckPopup();
		}else{
			// The second ad type is checked only when the first call returns false. When both
			// return false, the retry runs directly here. Otherwise the callback was handed to the
			// ad-condition check.
			if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, RetryCloseEvent) 
                && !ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, RetryCloseEvent)) 
            {
				RetryCloseEvent();
			}
		}
	}
	
	/// <summary>
	/// Restarts the level if a heart is available, spending one. Otherwise it flags a life popup
	/// for after the failure, closes every popup, marks the stage failed and moves to the lobby.
	/// The local info is saved in both cases, so a spent heart persists.
	/// </summary>
	void RetryCloseEvent()
	{
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO ();
		
		if (localInfo.IsAbleToStart ())
        {
            localInfo.UseHeart();

            AudioPlay_Manager.Lobby_Play_GamePlay_Click();
		    GamePlayDatas.isRetrying = true;
            gamePlay_GameClearManager.ReSetInGame();
			gamePlay_GameClearManager.ReturnAndrewPosition();
			isClicking = false;
			GamePlayDatas.isRetrying = false;
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);
			gamePlay_Main.Force_Start();
		}
		else
		{
			Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
			Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
			GameStartDatas.needLifePopupAfterFail = true;
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
			AudioPlay_Manager.Btn_Click();
			GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
			gamePlay_GameClearManager.MoveToLobby();
		}
		
		LocalDataManager.Save_LOCAL_INFO(localInfo, false);
	}
	
	/// <summary>
	/// Works like the restart path of RetryCloseEvent, but waits 1.5 seconds between the reset and
	/// the new start and spends no heart. isRetrying stays true during the wait.
	/// </summary>
	public IEnumerator Delay_Retry()
	{
		GamePlayDatas.isRetrying = true;
		
		gamePlay_GameClearManager.ReSetInGame();
		gamePlay_GameClearManager.ReturnAndrewPosition();
		
		yield return new WaitForSeconds(1.5f);
		
		isClicking = false;
		GamePlayDatas.isRetrying = false;

		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject);
		
		gamePlay_Main.Force_Start();
	}
	
	/// <summary>
	/// Resets the board, flags the life popup, then goes to the lobby after 1.5 seconds.
	/// </summary>
	public IEnumerator Click_CloseAndTurnOnLifePopup_Coroutine()
	{
		Debug.Log("Click_CloseAndTurnOnLifePopup_Coroutine ");
		Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
		Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition();
		
		GameStartDatas.needLifePopupAfterFail = true;
		
		yield return new WaitForSeconds(1.5f);
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
		AudioPlay_Manager.Btn_Click();
		GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
		
		gamePlay_GameClearManager.MoveToLobby();
	}
	
	/// <summary>
	/// Follows the same stuck rule as Click_Retry but has no isClicking guard, and it sets
	/// willRetryInStuck to false.
	/// </summary>
	public void Click_Close()
	{
		if(GameStartDatas.continuingFailedCount >= 3 && GamePlayDatas.currentPlayLevel >= 6){
			GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
			GameStartDatas.continuingFailedCount = 0;
			
			GamePlayDatas.willRetryInStuck = false;
			
			GamePlayDatas.isAfterStuck = true;
			
			TurnOnStuckPopup();
		}else{
			if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, CloseEvent) 
                && !ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, CloseEvent)) 
            {
				CloseEvent();
			}
		}
	}
	
	/// <summary>
	/// Leaves for the lobby without touching hearts or local data.
	/// </summary>
	void CloseEvent()
	{
		gamePlay_GameClearManager.ReturnAndrewPosition();
		
		AudioPlay_Manager.Btn_Click();
		
		GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
		
		gamePlay_GameClearManager.ReSetInGame();
		
		gamePlay_GameClearManager.MoveToLobby();
	}
	
	public void TurnOnStuckPopup()
	{
		Core.popupManager.TurnOffAll();
		
		int rdNum = 0;
		
		GameObject stuckPopup = null;
		
		// Random.Range with int bounds excludes the upper bound, so the choices grow with the
		// level: below 8 only 0, 8 to 11 gives 0 to 1, 12 to 21 gives 0 to 2, 22 to 25 gives 0 to
		// 3, and 26 on gives 0 to 4. For example, level 15 picks rainbow, swatter or long guide
		// line. Since rdNum stays within 0 to 4, one of the cases always sets stuckPopup.
		if(GamePlayDatas.currentPlayLevel < 8){
			rdNum = 0; // 6,7
		}else if(GamePlayDatas.currentPlayLevel < 12){
			rdNum = Random.Range(0, 2);
		}else if(GamePlayDatas.currentPlayLevel < 22){
			rdNum = Random.Range(0, 3);
		}else if(GamePlayDatas.currentPlayLevel < 26){
			rdNum = Random.Range(0, 4);
		}else{
			rdNum = Random.Range(0, 5);
		}
		
		switch(rdNum){
		case 0:
			Core.popupManager.TurnOn(PopupManager.PopupType.StuckRainbow);
			stuckPopup = Core.popupManager.stuckRainbowPopup;
			break;
		case 1:
			Core.popupManager.TurnOn(PopupManager.PopupType.StuckSwatter);
			stuckPopup = Core.popupManager.stuckSwatterPopup;
			break;
		case 2:
			Core.popupManager.TurnOn(PopupManager.PopupType.StuckLongGuideLine);
			stuckPopup = Core.popupManager.stuckLongGuideLinePopup;
			break;
		case 3:
			Core.popupManager.TurnOn(PopupManager.PopupType.StuckHoneyDipper);
			stuckPopup = Core.popupManager.stuckHoneyDipperPopup;
			break;
		case 4:
			Core.popupManager.TurnOn(PopupManager.PopupType.StuckFireball);
			stuckPopup = Core.popupManager.stuckFireballPopup;
			break;
			
		}
		
        // The stuck popup receives a handler that runs the same two ad checks with its close
        // action. When neither check returns true, the close action runs here, unless it is null.
        stuckPopup.GetComponent<PopupStuck>().Force_Start(closeAction => 
        {
            if (!ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_LevelFaild, closeAction) 
                && !ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_SurpriseGift, closeAction)) 
            {
                if (closeAction != null)
                    closeAction();
            }
        });
	}
}

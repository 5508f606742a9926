/*
 * Decides what happens when a popup's close control is used: each handler plays a sound, then,
 * depending on the current scene and the popup's type, it returns to the world map, chains into
 * another popup, or just turns the popup off. The handlers read and write shared state on
 * Core.popupManager (currentPopupType, beforePopupType, showingEventPopup) and GameStartDatas
 * (currentWorldMapState, isPopupDelayed). In the world map, each handler that checks
 * ExistEventPopup does so before TurnOnPetTutorial. When event popups remain, only the popup
 * itself closes, and the tutorial, chaining and flag reset are skipped.
 */
using UnityEngine;
using Buggle2.GameStart;
using DorteRia.LocalData;

public class Btn_Popups_Common_Close : MonoBehaviour {

	/// <summary>
	/// Closes the popup that owns this button (the parent of this object). Only the path that falls
	/// through to the end resets showingEventPopup. Paths that return early leave it as it was.
	/// </summary>
	void OnClick()
	{
		AudioPlay_Manager.Lobby_Play_ClosePopup();
		if(StaticSet.IS_LOG_POPUP){
			Debug.Log("Core.sceneManager.currentSceneType : "+Core.sceneManager.currentSceneType);
		}
		if(StaticSet.IS_LOG_POPUP){
			Debug.Log("currentPopupType / "+Core.popupManager.currentPopupType);
		}

		// A Completed popup closed during gameplay rewrites the world map state. A new clear
		// becomes cleared-but-canceled, the front-door clear state is kept, and any other state
		// becomes an old clear.
		if (Core.popupManager.currentPopupType == PopupManager.PopupType.Completed
				&& Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
		{
			if (GameStartDatas.currentWorldMapState == WorldMapState.STATE_NEW_STAGE_CLEAR)
			{
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_CLEAR_BUT_CANCELED;
			}
			else if (GameStartDatas.currentWorldMapState == WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR)
			{
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR;
			}
			else
			{
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_OLD_STAGE_CLEAR;
			}
		}
		
		// Outside the world map, closing reloads the world map, except for ConnectLost and Update
		// popups. Those, like every case here, still reach the turn-off further down.
		if(Core.sceneManager.currentSceneType != SceneManager.SceneType.WorldMap)
		{
			if (Core.popupManager.currentPopupType != PopupManager.PopupType.ConnectLost
			    && Core.popupManager.currentPopupType != PopupManager.PopupType.Update)
			{
				Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
			}
		}
		else
		{
			if (StaticSet.IS_LOG_WORKING) Debug.Log("@@@ 1 ");
			
			// Pending event popups take priority: only this popup is turned off and the handler
			// stops.
			if (Core.popupManager.ExistEventPopup())
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject.transform.parent.gameObject);
				return;
			}
			
			Core.popupManager.TurnOnPetTutorial();
			
			// Congratulations marks the gate as opened and reloads the world map even though it is
			// already the current scene.
			if (Core.popupManager.currentPopupType == PopupManager.PopupType.Congratulations ) 
			{
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_GATE_OPENED;
				
				Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
			}
			else if (Core.popupManager.currentPopupType == PopupManager.PopupType.Invite_Scrollable  ) 
			{
				// An Invite list opened from the Lobby, outside an event popup sequence, hands
				// over to the LifeStore instead of just closing.
				if (Core.popupManager.beforePopupType == PopupManager.PopupType.Lobby
				    && !Core.popupManager.showingEventPopup) 
				{
					
					if (StaticSet.IS_LOG_WORKING) Debug.Log("@@@ 1-1 ");
					
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject.transform.parent.gameObject);
					Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
					
					return;
				}
			}
			else if(Core.popupManager.currentPopupType == PopupManager.PopupType.AskForTokens_Scrollable //친구에게 하니 구하기
			        && Core.popupManager.beforePopupType == PopupManager.PopupType.BuggleFriends
			        && !Core.popupManager.showingEventPopup)
			{
				// An AskForTokens list reached from BuggleFriends returns to BuggleFriends rather
				// than closing to the map.
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject.transform.parent.gameObject);
				Core.popupManager.TurnOn (PopupManager.PopupType.BuggleFriends);
				return;
			}
		}
		
		Core.popupManager.showingEventPopup = false;
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(gameObject.transform.parent.gameObject);
		
		// A delayed start popup is shown once the current popup closes. The flag is cleared first
		// so the next close does not repeat it. The stored user's gid is used both for the game
		// start popup and for the rank request.
		if(GameStartDatas.isPopupDelayed){//Impression 지연기능
			Debug.Log ("isPopupDelayed true");
			GameStartDatas.isPopupDelayed = false;
			USER_INFO user_info = LocalDataManager.Load_USER_INFO();
			Core.popupManager.TurnOnGameStartPopup(user_info.gid);	
			
			Protocol_m_json_game_rank.Request(user_info.gid.ToString());
		}
	}
	
	/// <summary>
	/// Closes the HoneyStore. In gameplay it closes through the PopupManager object found by name
	/// when is5BubblesOn is set, otherwise through Core.popupManager. Elsewhere it follows the same
	/// event-popup, tutorial and chaining order as the world map branch of OnClick: opened from
	/// Lobby leads on to LifeStore, opened from BuggleFriends leads back to BuggleFriends.
	/// </summary>
	void ClosePopupBuyHoney()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		
		if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay) {
			
			if(GameObject.Find ("Popup_Ingame_item").GetComponent<InGame_PopupItem> ().is5BubblesOn){
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
				return;
			}
			
			Core.popupManager.TurnOff(PopupManager.PopupType.HoneyStore);
			
		} else {
			if (StaticSet.IS_LOG) Debug.Log("@@@ 2 ");
			
			if (Core.popupManager.ExistEventPopup())
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
				return;
			}
			
			Core.popupManager.TurnOnPetTutorial();
			
			if (Core.popupManager.beforePopupType == PopupManager.PopupType.Lobby
			    && !Core.popupManager.showingEventPopup) 
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
				Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
				return;
			} 
			else if (Core.popupManager.beforePopupType == PopupManager.PopupType.BuggleFriends
			         && !Core.popupManager.showingEventPopup) 
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
				Core.popupManager.TurnOn (PopupManager.PopupType.BuggleFriends);
				return;
			} 
			
			
			Core.popupManager.showingEventPopup = false;
			
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
		}
	}
	
	/// <summary>
	/// Closes the LifeStore. In gameplay without is5BubblesOn, it also closes the in-game item
	/// popup. If the play state is failed, it hands control back to the clear manager through
	/// After_5Plus_Close. Outside gameplay there is no chaining; it only resets the event flag and
	/// closes.
	/// </summary>
	void ClosePopupBuyLife()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		
		if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay) {
			
			if(GameObject.Find ("Popup_Ingame_item").GetComponent<InGame_PopupItem> ().is5BubblesOn){
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.LifeStore);
				return;
			}
			
			GameObject.Find ("Popup_Ingame_item").GetComponent<InGame_PopupItem> ().Close_Popup(false);
			if(GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_FAILED){// Fail 팝업에서 연결된 경우
				GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().After_5Plus_Close();
			}
		} else {
			if (StaticSet.IS_LOG) Debug.Log("@@@ 3 ");
			
			if (Core.popupManager.ExistEventPopup())
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.LifeStore);
				return;
			}
			Core.popupManager.TurnOnPetTutorial();
			
			Core.popupManager.showingEventPopup = false; 
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.LifeStore);
		}
	}
	
	/// <summary>
	/// The plain AskForLives popup just closes, with no scene or flag changes.
	/// </summary>
	void ClosePopupAskLife()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives);
	}
	
	/// <summary>
	/// The scrollable variant chains to the LifeStore when opened from the Lobby outside an event
	/// sequence. That branch leaves showingEventPopup as it was, while the other branch resets it.
	/// </summary>
	void ClosePopupAskScrollLife()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		
		if (StaticSet.IS_LOG) Debug.Log("@@@ 4 ");
		
		if (Core.popupManager.ExistEventPopup())
		{
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives_Scrollable);
			return;
		}
		
		Core.popupManager.TurnOnPetTutorial();
		
		if (Core.popupManager.beforePopupType == PopupManager.PopupType.Lobby
		    && !Core.popupManager.showingEventPopup) 
		{
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives_Scrollable );
			Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
		}
		else
		{
			Core.popupManager.showingEventPopup = false;
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives_Scrollable );
		}
	}
}

/*
 * Opens the door popup on a tap after turning off PopupManager's popups; OnDown stores the camera
 * root's height so OnClick can tell a tap from a drag.
 */
using UnityEngine;
using DorteRia.LocalData;

public class Gate_X : MonoBehaviour {

	public float onDownPosY;

	void OnDown () {
		if(StaticSet.IS_LOG_WORLDMAP){
			Debug.Log("Gate_X / OnDown ");
		}
		

		onDownPosY = GameObject.Find("3DCamera_Root").transform.localPosition.y;
		
	}
	
	void OnClick () {
		if(StaticSet.IS_LOG_WORLDMAP){
			Debug.Log("Gate_X / OnClick ");
		}
		AudioPlay_Manager.Lobby_Play_ShowPopup();

		
		if(GameStartDatas.isPlayerPictureMoving){
			if(StaticSet.IS_LOG_WORLDMAP){
				Debug.Log("Gate_X / OnClick / out because of isPlayerPictureMoving is true");
			}
			return;
		}
		
		
		float newPosY = GameObject.Find("3DCamera_Root").transform.localPosition.y;



		// A drag of 0.15 (5.0 to 5.15) still counts as a tap; 0.2 or more does not.
		if(Mathf.Abs(onDownPosY - newPosY) < 0.2f){
			USER_INFO tUSER_INFO =  LocalDataManager.Load_USER_INFO();

			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();

			Core.sceneManager.worldMap.TurnOnDoorPopup();

		}
	}
}

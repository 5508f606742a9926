/*
 * Opens the game start popup for levelNum on a tap, judged like Gate_X by camera root height, and
 * requests that level's rank data.
 */
using UnityEngine;
using DorteRia.LocalData;

public class LevelBall_X : MonoBehaviour {

	public int levelNum;
	public float onDownPosY;

	void OnDown () {
		onDownPosY = GameObject.Find("3DCamera_Root").transform.localPosition.y;
	}
	

	void OnClick () {
		if(StaticSet.IS_LOG){
			Debug.Log("LevelBall_X / OnClick");
		}

		if(GameStartDatas.isPlayerPictureMoving){
			if(StaticSet.IS_LOG_WORLDMAP){
				Debug.Log("out because of isPlayerPictureMoving is true");
			}
			return;
		}

		float newPosY = GameObject.Find("3DCamera_Root").transform.localPosition.y;

		AudioPlay_Manager.Btn_Click();

		if(Mathf.Abs(onDownPosY - newPosY) < 0.2f){
			Core.popupManager.TurnOnGameStartPopup(levelNum);
		}
		// Runs even when the camera moved, so a drag still requests ranks.
		Protocol_m_json_game_rank.Request(levelNum.ToString());
	}


}

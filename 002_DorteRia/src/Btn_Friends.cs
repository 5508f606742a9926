/*
 * Button that opens the friends popup. Force_Start pins it to the upper left of the 2D camera. On
 * click it plays the popup sound, bails out while a player picture is moving, then closes other
 * popups and opens the friends popup.
 */
using UnityEngine;
using Buggle2.WorldMap;
using Buggle2.Lobby;

public class Btn_Friends : MonoBehaviour {

	// Use this for initialization	
	public void Force_Start () 
	{
				if (StaticSet.IS_LOG_WORLDMAP)
				Debug.Log ("Btn_Friends / Force_Start");		
		GetComponent<tk2dCameraAnchor> ().AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera> ();
		GetComponent<tk2dCameraAnchor> ().AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
		// The vertical offset is -464 shifted by what iPhoneXMargin(true) returns, so the button
		// moves with that margin.
		float f = iPhoneXUIPositionSetter.iPhoneXMargin (true);
		GetComponent<tk2dCameraAnchor> ().AnchorOffsetPixels = new Vector2 (73, -464f+f);
	}
	
	void OnClick ()
	{
	 
		AudioPlay_Manager.Lobby_Play_ShowPopup ();
		// The sound has already played, so a click ignored here is still heard.
		if (GameStartDatas.isPlayerPictureMoving) {
						if (StaticSet.IS_LOG_WORLDMAP)
								Debug.Log ("out because of isPlayerPictureMoving is true");
						return;
				}
		
		Core.popupManager.TurnOffAll();
		
		Core.popupManager.TurnOn(PopupManager.PopupType.BuggleFriends,null);
		Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().Force_Start();	
	}
 
}

/*
 * Button that opens the message center. Force_Start pins it 180 pixels down from the upper left,
 * plus the iPhoneXMargin value. A click is ignored while a player picture moves. When offline it
 * shows the connection-lost popup. When online it plays the sound and opens the message popup,
 * which loads messages if the player is logged in to Facebook and otherwise shows the single user
 * image.
 */
using UnityEngine;
using Buggle2.WorldMap;
using Buggle2.Lobby;
using DorteRia.LocalData;

public class Btn_Message : MonoBehaviour {

	// Use this for initialization
	
	public void Force_Start () 
	{
		GetComponent<tk2dCameraAnchor> ().AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera> ();
		GetComponent<tk2dCameraAnchor> ().AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
		float f = iPhoneXUIPositionSetter.iPhoneXMargin (true);
		GetComponent<tk2dCameraAnchor> ().AnchorOffsetPixels = new Vector2 (80, -180+f);
	}
	
	void OnClick ()
	{
		// Unlike the other buttons, no sound plays on this early return.
		if (GameStartDatas.isPlayerPictureMoving) {
						if (StaticSet.IS_LOG_WORLDMAP)
								Debug.Log ("out because of isPlayerPictureMoving is true");
						return;
				}

		
		if(StaticSet.IS_LOG_TEMP)
		Debug.Log ("Btn_Message / OnClick");
		GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOffAll ();		
		
		if ( Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
			AudioPlay_Manager.Lobby_Play_ShowPopup ();
			USER_INFO user = LocalDataManager.Load_USER_INFO ();
			// int.Parse throws if the stored message field is null or is not an integer.
			int msgNum = int.Parse (user.message);
			
			
			GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOn (PopupManager.PopupType.MessageCenter_Scrollable, null);

			if (Facebook.Unity.FB.IsLoggedIn) {
				// IS_MESSAGE_LOADING is set before ManagedStart starts loading; the guest branch
				// clears it.
				StaticSet.IS_MESSAGE_LOADING = true;	
				GameObject.Find ("PopupManager").GetComponent<PopupManager> ().messageCenterPopup_Scrollable.GetComponent<Popup_MessageCenter_Scrollable>().ManagedStart();
			} else {
				StaticSet.IS_MESSAGE_LOADING = false;
				GameObject.Find ("PopupManager").GetComponent<PopupManager> ().messageCenterPopup_Scrollable.GetComponent<Popup_MessageCenter_Scrollable>().SetSingleUserImage();
			}


		} else {
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost,null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	
	

		
}

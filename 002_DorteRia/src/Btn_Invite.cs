/*
 * Button that opens the invite list. Force_Start pins it to the upper left of the 2D camera, 320
 * pixels down plus the iPhoneXMargin value. When offline, a click shows the connection-lost popup.
 * When online without a Facebook login, it opens the invite popup with only the player's own
 * image. When logged in, it fills the friend list, first asking for the friends permission and
 * then running the friend list API through two chained callbacks.
 */
using UnityEngine;
using Buggle2.WorldMap;
using Buggle2.Lobby;

public class Btn_Invite : MonoBehaviour {

	// Use this for initialization	
	public void Force_Start () 
	{
		GetComponent<tk2dCameraAnchor> ().AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera> ();
		GetComponent<tk2dCameraAnchor> ().AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;		
		float f = iPhoneXUIPositionSetter.iPhoneXMargin (true);
		GetComponent<tk2dCameraAnchor> ().AnchorOffsetPixels = new Vector2 (80, -320f+f);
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
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
		// Only a NetVerified status counts as online; any other status falls through to the
		// connection-lost popup.
		if ( Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {		
			if (Facebook.Unity.FB.IsLoggedIn) {
				// The callback is set before the permission request, so After_GetPermission runs
				// once FacebookManager finishes, and it then loads the friend list.
				if (!GameObject.Find("FacebookManager").GetComponent<FacebookManager>().Permission_User_Friends) {				
					GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().LF_CB = new FacebookManager.LF_CB_DEL (After_GetPermission);
					GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().CallFBLogin_UserFriends ();
				} else {
					GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
				}
			}
			else {
				// Guest path: the invite popup is opened explicitly and shows only the single user
				// image.
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.Invite_Scrollable, null);
				GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetSingleUserImage();
			}
		} else {
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost,null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	
	/// <summary>
	/// Second link in the chain: it registers After_GetFriendList and then starts the friends list
	/// API call.
	/// </summary>
	public void After_GetPermission ()
	{
		GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().get_friendList = new FacebookManager.GetFriendList (After_GetFriendList);
		GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().CallAPI_friends_List ();
	}
	
	/// <summary>
	/// Last link: it fills the invite popup with the friend list that was just loaded.
	/// </summary>
	public void After_GetFriendList ()
	{
		GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
	}
}

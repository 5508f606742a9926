/*
 * Pins the token exchange button to the upper right of the 2D camera and keeps it hidden and
 * unclickable until the token shop opens. When the shop opens, StartEvent enables it, either right
 * away or through a registered callback. A click opens the token exchange popup unless the player
 * picture is moving.
 */
using UnityEngine;

public class Btn_TokenExchange : MonoBehaviour {
	
	[SerializeField] private GameObject goIconObject;
	
	// Use this for initialization
	void Start () {
		GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
		GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
		GetComponent<tk2dCameraAnchor>().AnchorToNativeBounds = false;
		float valAdjust = iPhoneXUIPositionSetter.iPhoneXMargin(true);
		// The margin is added to the vertical offset; for example, a margin of 0 gives (-73, -310)
		// pixels from the upper-right corner.
		GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-73, -10-300 + valAdjust); 
		
		GetComponent<Collider>().enabled = false;
		goIconObject.SetActive(false);
		// If the shop is not open yet, StartEvent is registered as a callback to enable the button
		// later; otherwise it runs now.
		if (!GameDataManager.TokenShopInfo.IsOpened())
		{
			//registevent
			GameDataManager.TokenShopInfo.RegistEvent(StartEvent);
       	}
		else
		{
			StartEvent();
		}
	}
	
	void StartEvent()
	{
		GetComponent<Collider>().enabled = true;
		goIconObject.SetActive(true);
	}
	
	void OnClick()
	{
		// The popup sound plays even when the click is then ignored because the player picture is
		// moving.
		AudioPlay_Manager.Lobby_Play_ShowPopup();

		if(GameStartDatas.isPlayerPictureMoving)
		{
			if(StaticSet.IS_LOG_WORLDMAP) Debug.Log("out because of isPlayerPictureMoving is true");
			return;
		}
		
		Core.popupManager.TurnOffAll();
		Popup_TokenExchangeStore popup = (Popup_TokenExchangeStore)Core.popupManager.TurnOn(PopupManager.PopupType.TokenExchangePopup);

		popup.InitInfo();
	}
}

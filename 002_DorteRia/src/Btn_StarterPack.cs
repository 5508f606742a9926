/*
 * Pins the button to the lower-right corner of the 2D camera and, on click, replaces any open
 * popups with the starter-pack popup.
 */
using UnityEngine;

public class Btn_StarterPack : MonoBehaviour
{
	public void Force_Start()
	{
		if (StaticSet.IS_LOG_WORLDMAP)
		{
			Debug.Log("Btn_StarterPack / Force_Start");
		}
		GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
		GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.LowerRight;
		GetComponent<tk2dCameraAnchor>().AnchorToNativeBounds = false;
		// An offset of (-65, 75) pixels sets the button left of and above the lower-right corner.
		GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-65f, 75f);
	}

	private void OnClick()
	{
		if (StaticSet.IS_LOG_PACKAGE)
		{
			Debug.Log("Btn_StarterPack / OnClick");
		}
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		// Closes everything first, then opens and initialises the starter-pack popup.
		Core.popupManager.TurnOffAll();
		Core.popupManager.TurnOn(PopupManager.PopupType.StarterPack);
		Core.popupManager.starterPackPopup.GetComponent<Popup_StarterPack>().Force_Start();
	}
}

/*
 * Holds two click handlers that open popups. OnClick closes any open popups and opens the quit
 * popup set to go back to the title. OnClickNoticePopup opens the notice window, but only with a
 * verified connection and a loaded notice list.
 */
using UnityEngine;

public class Btn_Option_Power : MonoBehaviour
{
	void OnClick()
	{
		if(StaticSet.IS_LOG_POPUP) Debug.Log("Btn_Option_Power");
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		Core.popupManager.TurnOffAll();
		Core.popupManager.TurnOn(PopupManager.PopupType.Quit);
		Core.popupManager.quitPopup.GetComponent<Popup_Quit>().SetQuitTextForMovingToTitle();	
	}
	
	void OnClickNoticePopup()
	{
		// Without a verified connection, the connection-lost popup opens on top of any open popups
		// and the notice window stays closed.
		if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus!=
			InternetReachabilityVerifier.Status.NetVerified){

			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
			return;
		}

		// A null notice list ends the click silently, with no sound and no popup.
		if (NoticeManager.instance.NoticeItemList == null){
			return;
		}

		if(StaticSet.IS_LOG_POPUP) Debug.Log("OnClickNoticePopup");
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		Core.popupManager.TurnOffAll();
		Core.popupManager.TurnOn(PopupManager.PopupType.NoticeWindow);
		Core.popupManager.noticePopup.GetComponent<Popup_Notice>().Force_Start();	
	}
}

/*
 * Plays a rewarded ad that carries no reward. With a verified connection it shows the ad and logs
 * start, finish, close or failure events, with no server report. Without one it logs
 * CONNECTION_LOST and replaces every popup with the connection-lost popup.
 */
using UnityEngine;
using Buggle2.GameStart;

public class Popup_AD_NoRewardPopup : MonoBehaviour {
	#region Methods
	void OnClickShowAD() {
		if( Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified ) {
			// 완전한 인터넷 연결
			Core.sceneManager.ShowLoadingScene();
			Core.popupManager.TurnOffAll();

			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_START);

			// The success callback only hides the loading screen and closes popups; nothing is
			// requested from the server.
			if( AdNetworkManager.instance.ShowRewardAd( delegate() {
				Core.sceneManager.HideLoadingScene();
				Core.popupManager.TurnOffAll();
				Debug.Log("Reward success");
				FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_FINISH);
			}, delegate(bool isUserCancel) {
				FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_CLOSE);
				Core.sceneManager.HideLoadingScene();
				Debug.LogFormat("Reward failed : {0}", isUserCancel);
			} ) == false ) {
				// Reached when ShowRewardAd returns false; the loading screen shown before the
				// call is hidden here.
				FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_FAILED);
				Core.sceneManager.HideLoadingScene();
				Debug.Log("Show reward failed!!!");
			}
		} else {
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.CONNECTION_LOST);
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	#endregion
}

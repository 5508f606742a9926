/*
 * Plays a rewarded ad for the bonus item when the network check reports NetVerified; otherwise it
 * replaces every popup with the connection-lost popup. When the ad is watched, the last passed
 * event's reward id is sent to the server. Only when the server answers is the loading screen
 * hidden, the result popup shown and the returned ticket passed to RequestReward.
 */
using UnityEngine;
using Buggle2.GameStart;

public class Popup_AD_BonusItem : MonoBehaviour
{
	#region Member Variables
	#endregion

	#region Methods
	void OnClickShowAD() {
		if( Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified ) {
			// 완전한 인터넷 연결
			Core.sceneManager.ShowLoadingScene();
			Core.popupManager.TurnOffAll();

			if( AdNetworkManager.instance.ShowRewardAd( delegate() {
				string strEventId = ADConditionManager.Instance.lastPassedEvent.GetRewaridID();
				Protocol_m_json_ad_reward.Request(strEventId, "1", delegate(NET_ADResultInfo reward) {
					Core.sceneManager.HideLoadingScene();
					Core.popupManager.TurnOffAll();
					{
						Core.popupManager.TurnOn(PopupManager.PopupType.AD_BonusItemResult, null);
					}
					Debug.Log("Reward success");
					ADConditionManager.Instance.lastPassedEvent.RequestReward(true, reward.ticket);
				} );
			}, delegate(bool isUserCancel) {
				Core.sceneManager.HideLoadingScene();
				Debug.LogFormat("Reward failed : {0}", isUserCancel);
				// Only a user cancel is passed to RequestReward, as a failure with a zero ticket;
				// any other failure just hides the loading screen.
				if( isUserCancel == true ) {
					ADConditionManager.Instance.lastPassedEvent.RequestReward(false, 0);
				}
			} ) == false ) {
				// ShowRewardAd returned false, so no ad started and the loading screen shown
				// before the call is hidden here.
				Core.sceneManager.HideLoadingScene();
				Debug.Log("Show reward failed!!!");
			}
		} else {
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	#endregion
}

/*
 * Base flow for rewarded-ad popups, with virtual steps that subclasses override. IsNetVerified
 * gates every attempt, and OnClickShowAD closes the popups, shows the loading screen and starts
 * the ad with the two callbacks. OnRewardCallBack reports the watched ad to the server, and
 * OnFailedCallBack reports a user cancel. Each stage logs an analytics event for the last passed
 * event's ad type.
 */
using UnityEngine;
using Buggle2.GameStart;

public class Popup_AD_DefaultPopup : MonoBehaviour {

	#region Member Functions
	/// <summary>
	/// Returns false after replacing every popup with the connection-lost popup and logging
	/// CONNECTION_LOST, so callers must stop when it fails.
	/// </summary>
	protected bool IsNetVerified() {
		if( Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified ) {
			// 완전한 인터넷 연결 아님
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.CONNECTION_LOST);
			return false;
		} 

		return true;
	}

	protected virtual void OnClickShowAD() {
		// Network
		if(IsNetVerified() == false)
		{
			return;
		}

		Core.popupManager.TurnOffAll();
		Core.sceneManager.ShowLoadingScene();
		// On false no ad started, so the loading screen is hidden and this popup closed here; on
		// true the callbacks finish the flow.
		if( AdNetworkManager.instance.ShowRewardAd( OnRewardCallBack, OnFailedCallBack ) == false ) {
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_FAILED);
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOff(gameObject);
			Debug.Log("Show reward failed!!!");
		}
		else
		{
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_START);
		}
	}

	/// <summary>
	/// Reports the event id with "1". In the server's reply, RequestReward uses the returned ticket
	/// and gives back the popup to show next, which replaces all open popups.
	/// </summary>
	protected virtual void OnRewardCallBack() {
		string strEventId = ADConditionManager.Instance.lastPassedEvent.GetRewaridID();
		FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_FINISH);
		
		Protocol_m_json_ad_reward.Request(strEventId, "1", delegate(NET_ADResultInfo reward) {
			PopupManager.PopupType newPopup = ADConditionManager.Instance.lastPassedEvent.RequestReward(true, reward.ticket);
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.REPORT_AD);
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(newPopup);
			Debug.Log("Reward success");
		});
	}

	/// <summary>
	/// A user cancel is reported to the server with "0", and the reward is refused with a zero
	/// ticket in the reply; other failures log WATCH_AD_FAILED and hide the loading screen.
	/// </summary>
	protected virtual void OnFailedCallBack(bool isUserCancel) {
		string strEventId = ADConditionManager.Instance.lastPassedEvent.GetRewaridID();
		if(isUserCancel)
		{
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_CLOSE);
			
			Protocol_m_json_ad_reward.Request(strEventId, "0", delegate(NET_ADResultInfo reward) {
				Core.sceneManager.HideLoadingScene();
				Core.popupManager.TurnOffAll();
				Debug.LogFormat("Reward failed : {0}", isUserCancel);
				if( isUserCancel == true ) {
					ADConditionManager.Instance.lastPassedEvent.RequestReward(false, 0);
				}
			});
		}
		else
		{
			FacebookAppEventManager.AppEvent_AD(ADConditionManager.Instance.lastPassedEvent.MyADType, EnumADState.WATCH_AD_FAILED);
			Core.sceneManager.HideLoadingScene();
		}

	}

	public void OnClose() {
		AudioPlay_Manager.Lobby_Play_ClosePopup();
		Core.popupManager.TurnOff(gameObject);
	}
	#endregion
}

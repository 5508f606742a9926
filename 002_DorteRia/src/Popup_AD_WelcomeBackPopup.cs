/*
 * Shows a welcome-back greeting with the player's Facebook name and grants the welcome-back
 * reward, either directly or after a reward ad. Both paths check IsAvailable, show the loading
 * scene and send Protocol_m_json_welcome.Request, with "0" on the direct path and "1" from the ad
 * reward callback. SetReward applies the result: heart time and item_1 are doubled when an ad was
 * watched, the server's honey value is stored as fb_credit, and the welcome-back flag is cleared
 * so IsAvailable refuses a second claim. The loading scene is hidden either in SetReward or on ad
 * failure, and the honey effect's completion closes the popup.
 */
using UnityEngine;
using DorteRia;
using DorteRia.LocalData;

public class Popup_AD_WelcomeBackPopup : Popup_AD_DefaultPopup {
	#region fields

	[SerializeField]
	public Transform trHeartEffectStartPos;
	[SerializeField]
	public Transform trHoneyEffectStartPos;
	[SerializeField]
	public tk2dTextMesh textScript;
	
	string msgBase;
	
	#endregion fields

	#region Unity Event methods

	/// <summary>
	/// Keeps the unformatted template, so each OnEnable formats from the template rather than from
	/// text that is already filled in.
	/// </summary>
	void Awake () {
		msgBase = textScript.text;
	}
	
	void OnEnable (){
		textScript.text = string.Format(msgBase, FacebookManager.FBName); 
	}
	
	#endregion Unity Event methods

	#region public

	bool IsAvailable()
	{
		if(!IsNetVerified())
			return false;

		if(!DorteRia.Data.c_data.isWelcomeBack)
			return false;

		return true;

	}

	void OnGetRewardWithoutAD()
	{
		if(!IsAvailable())
			return;

		Core.sceneManager.ShowLoadingScene();

		FacebookAppEventManager.AppEvent_AD( EnumADType.AD_WelcomeBack, EnumADState.GET_REWARD_WITHOUT_AD );
		Protocol_m_json_welcome.Request("0", (int honey)=>
		                                                 {
			SetReward(false, honey);

			Debug.LogFormat("no ad Reward success : ({0})", honey);
		});
	}

	protected override void OnClickShowAD()
	{
		if(!IsAvailable())
			return;

		Core.sceneManager.ShowLoadingScene();

		// When the ad cannot be shown, no callback is expected, so the loading scene is hidden
		// here. Otherwise OnRewardCallBack or OnFailedCallBack takes over.
		if( false == AdNetworkManager.instance.ShowRewardAd(OnRewardCallBack, OnFailedCallBack )){
			FacebookAppEventManager.AppEvent_AD( EnumADType.AD_WelcomeBack, EnumADState.WATCH_AD_FAILED );
			Core.sceneManager.HideLoadingScene();
			Debug.Log("Show reward failed!!!");
		}else{
			FacebookAppEventManager.AppEvent_AD( EnumADType.AD_WelcomeBack, EnumADState.WATCH_AD_START );
		}
	}
	
	protected override void OnRewardCallBack()
	{
		FacebookAppEventManager.AppEvent_AD( EnumADType.AD_WelcomeBack, EnumADState.WATCH_AD_FINISH );
		Protocol_m_json_welcome.Request("1", (int honey)=>
		                                                 {
			FacebookAppEventManager.AppEvent_AD(
				EnumADType.AD_WelcomeBack, EnumADState.REPORT_AD );
			SetReward(true, honey);
			
			Debug.LogFormat("ad Reward success : ({0})", honey);
		});
	}

	protected override void OnFailedCallBack(bool isUserCancel)
	{
		FacebookAppEventManager.AppEvent_AD( EnumADType.AD_WelcomeBack, EnumADState.WATCH_AD_FAILED );
		Core.sceneManager.HideLoadingScene();
		Debug.LogFormat("Reward failed : {0}", isUserCancel);
	}


	#endregion public

	#region private

	void SetReward(bool adWatched, int nHoney)
	{
		int rewardAmpf = 1;
		if (adWatched) {
			rewardAmpf = 2;
		}
		
		// The result is 43200 (12 × 3600) without an ad and 86400 with one, and item_1 likewise
		// gains 1 or 2.
		int plusHeartTime = 12 * 3600 * rewardAmpf;
		LOCAL_INFO tempInfo = LocalDataManager.Load_LOCAL_INFO();
		tempInfo.AddFreeHeartTime( plusHeartTime );
		tempInfo.item_1 += 1 * rewardAmpf;
		
		LocalDataManager.Save_LOCAL_INFO (tempInfo, false);
		
		// 벌처럼 재화 갱신 처리
		USER_INFO info = LocalDataManager.Load_USER_INFO();
		// Replaces the stored credit with the honey count returned by the server instead of adding
		// to it.
		info.fb_credit = nHoney.ToString();
		LocalDataManager.Save_USER_INFO(info);
		
		DorteRia.Data.c_data.isWelcomeBack = false;		// 이 아이 몇번이고 보상 받을지 몰라서 재 체크 허용
		
		// UI 갱신
		Core.sceneManager.HideLoadingScene();
		ShowRewardEffect() ;
	}
	
	void ShowRewardEffect()
	{
		Debug.Log("여기 보상 연출");
		Vector3 position = trHoneyEffectStartPos.position;
		Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect(
			position, WorldMapEffectManager.EffectType.EffectType_Honey,
			5,
			()=>
			{
				// The popup closes only when the honey effect reports completion, not when the
				// reward is applied.
				Core.popupManager.TurnOff(gameObject);
			});
		
		GameObject.Find("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap>().Reset();				// UI 재 서치
	}
	#endregion private
}

/*
 * Runs the retry wheel. OnEnable shows one of three spin buttons (free, ad, or paid in fb_credit)
 * and, when the free spin is not ready, a countdown to it. A click passes
 * CheckNetStateAndSetReady, which sets isSpining. It then asks the server for a spin, or plays an
 * ad whose report returns the reward slot. StartSpinEffect chains a fast spin, a slow stop on the
 * slot and EndSpin, which shows the item; CoEndRewardEffectWindow grants it four seconds later and
 * clears isSpining.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class Popup_AD_RetrySpin : Popup_AD_DefaultPopup {
	#region Struct Define
	/// <summary>
	/// Carries the server's spin result through the tween callbacks to EndSpin; rewardIdx is
	/// 1-based, and ad spins carry zero credit and cool time.
	/// </summary>
	struct SpinReward {
		public EnumSpinType spinType;
		public int credit;
		public int rewardIdx;
		public long cool_time;

		public SpinReward(EnumSpinType type, int credit, int rewardIdx, long cool_time) {
			this.spinType = type;
			this.credit = credit;
			this.rewardIdx = rewardIdx;
			this.cool_time = cool_time;
		}
	}
	#endregion

	#region Enums
	/// <summary>
	/// OnClickFreeSpin sends (int)FreeSpin, which is "0", so reordering the members changes that
	/// request.
	/// </summary>
	enum EnumSpinType {
		FreeSpin,
		ADFreeSpin,
		HoneySpin,
	}
	#endregion

	#region Serializable Variables
	[SerializeField] GameObject goRewards;
	[SerializeField] GameObject[] goRewardList;
	[SerializeField] GameObject goFreeSpinButton;
	[SerializeField] GameObject goADSpinButton;
	[SerializeField] GameObject goHoneySpinButton;
	[SerializeField] GameObject goWheelObject;

	[SerializeField] GameObject goPin;
	[SerializeField] GameObject goPinEffect;

	public GameObject goCloseButton;
	public GameObject goFreeSpinText;
	public tk2dTextMesh	textFreeSpinTimeLeft;
	#endregion

	#region Member Variables
	//State Variables
	bool isSpining = false;
	#endregion



	#region Member properties
	/// <summary>
	/// While true, MoveFlipper and MoveFlipper2 keep calling each other; EndPinEffect clears it.
	/// </summary>
	bool IsFlipperMoving = false;
	#endregion

	#region Member Functions
	void InitRewards() {
		goFreeSpinText.SetActive(false);
		goRewards.SetActive(false);
		foreach (var item in goRewardList) {
			item.SetActive(false);
		}
	}

	/// <summary>
	/// Unity calls this on activation, and this class calls it again to refresh. Exactly one spin
	/// button ends up active: free if available, else ad if allowed, else honey.
	/// </summary>
	void OnEnable() {
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		goCloseButton.SetActive(true);

		InitRewards();
		goFreeSpinButton.SetActive(false);
		goADSpinButton.SetActive(false);
		goHoneySpinButton.SetActive(false);

		if (GameDataManager.RetrySpinManager.IsAbleToUseFreeSpin()) {
			goFreeSpinText.SetActive(true);
			goFreeSpinButton.SetActive(true);
			textFreeSpinTimeLeft.gameObject.SetActive(false);
		} else {
			StartCoroutine(CoTimeer());
			if (GameDataManager.RetrySpinManager.IsAbleToUseADFreeSpin()) {
				goADSpinButton.SetActive(true);
			} else {
				goHoneySpinButton.SetActive(true);
			}
		}
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	/// <summary>
	/// Redraws once a second. TotalHours is cast so that waits over a day read 25:03:07 rather than
	/// wrapping. The stop check uses the value read before the wait and holds off while a spin
	/// runs; then OnEnable is rerun to show the free button.
	/// </summary>
	IEnumerator CoTimeer() {
		textFreeSpinTimeLeft.gameObject.SetActive(true);
		while (true) {
			System.TimeSpan tsTimeLeft = GameDataManager.RetrySpinManager.FreeSpinTimeLeft();
			StringBuilder str = new StringBuilder("FREE Spin available again in ");
			str.AppendFormat("{0:D2}:{1:D2}:{2:D2}", (int)tsTimeLeft.TotalHours, tsTimeLeft.Minutes, tsTimeLeft.Seconds);
			textFreeSpinTimeLeft.text = str.ToString();
			yield return new WaitForSeconds(1.0f);

			if (tsTimeLeft.TotalSeconds <= 0 && !isSpining) {
				UpdateFailedPopupState();

				// State Update
				OnEnable();

				break;
			}
		}
	}

	private void UpdateFailedPopupState() {
		//If Failed Popup Exsits
		InGame_PopupFailed popup_Failed = FindObjectOfType<InGame_PopupFailed>();
		if (popup_Failed != null) {
			popup_Failed.UpdateButtonState();
		}
	}

	/// <summary>
	/// Blocks a second click during a spin by setting isSpining before any request;
	/// CheckHoneyToRetrySpin, the ad failure paths and CoEndRewardEffectWindow set it back to
	/// false.
	/// </summary>
	bool CheckNetStateAndSetReady() {
		if (isSpining) return false;

		// Network
		if (!IsNetVerified()) {
			return false;
		}
		isSpining = true;

		return true;
	}

	bool IsAvailableToShowADSpin() {
		if (ADConditionManager.Instance.CheckCondition(EnumADType.AD_RetrySpin)) {
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.OPEN_AD_WINDOW);
			return true;
		}
		return false;
	}

	void OnClickFreeSpin() {
		if (!CheckNetStateAndSetReady()) return;

		Core.sceneManager.ShowLoadingScene();
		// The reply gives the new credit balance, the 1-based reward slot and the next cool time,
		// all consumed by EndSpin.
		Protocol_m_json_spin.Request("1", ((int)EnumSpinType.FreeSpin).ToString(), delegate (int credit, int rewardIdx, long cool_time) {
			StartSpinEffect(EnumSpinType.FreeSpin, credit, rewardIdx, cool_time);
			Debug.LogFormat("OnClickFreeSpin success : ({0}), {1}, {2}", credit, rewardIdx, cool_time);
		});
	}

	void OnClickHoneySpin() {
		if (!CheckNetStateAndSetReady()) return;
		if (!CheckHoneyToRetrySpin()) return;

		Core.sceneManager.ShowLoadingScene();
		Protocol_m_json_spin.Request("1", "1", delegate (int credit, int rewardIdx, long cool_time) {
			StartSpinEffect(EnumSpinType.HoneySpin, credit, rewardIdx, cool_time);
			Debug.LogFormat("OnClickHoneySpin success : ({0}), {1}, {2}", credit, rewardIdx, cool_time);
		});
	}

	/// <summary>
	/// int.Parse throws on a non-numeric fb_credit. When the balance is short, it opens the honey
	/// store with a callback that reopens this popup, and it clears isSpining itself because the
	/// click returns early.
	/// </summary>
	bool CheckHoneyToRetrySpin() {
		int spinPrice = GameDataManager.RetrySpinManager.GetRetrySpinPrice();
		DorteRia.LocalData.USER_INFO ui = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
		int userFBCredit = int.Parse(ui.fb_credit);

		if (userFBCredit < spinPrice) {
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.HoneyStore, () => {
				Core.popupManager.TurnOn(PopupManager.PopupType.AD_RetrySpinPopup);
			});
			isSpining = false;
			return false;
		}
		return true;
	}

	protected override void OnClickShowAD() {
		if (!CheckNetStateAndSetReady()) return;
		if (!IsAvailableToShowADSpin()) {
			isSpining = false;
			return;
		}

		Core.sceneManager.ShowLoadingScene();

		if (AdNetworkManager.instance.ShowRewardAd(OnRewardCallBack, OnFailedCallBack) == false) {
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.WATCH_AD_FAILED);
			Core.sceneManager.HideLoadingScene();
			Debug.Log("Show reward failed!!!");
			isSpining = false;
		}
		else {
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.WATCH_AD_START);
		}
	}



	/// <summary>
	/// The report's reply holds reward_spin_idx, the slot the wheel must stop on; credit and cool
	/// time are passed as zero, so EndSpin skips the balance update.
	/// </summary>
	protected override void OnRewardCallBack() {
		FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.WATCH_AD_FINISH);
		Protocol_m_json_ad_reward.Request("10", "1", delegate (NET_ADResultInfo tokenValue) {
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.REPORT_AD);
			ADConditionManager.Instance.lastPassedEvent.RequestReward(true, 0);
			StartSpinEffect(EnumSpinType.ADFreeSpin, 0, tokenValue.reward_spin_idx, 0);

			Debug.LogFormat("OnClickShowAD success : ({0})", tokenValue.reward_spin_idx);
		});
	}

	/// <summary>
	/// Clears isSpining and restores the close button so the player can leave or try again.
	/// </summary>
	protected override void OnFailedCallBack(bool isUserCancel) {
		FacebookAppEventManager.AppEvent_AD(EnumADType.AD_RetrySpin, EnumADState.WATCH_AD_FAILED);
		Core.sceneManager.HideLoadingScene();
		Debug.LogFormat("Reward failed : {0}", isUserCancel);
		isSpining = false;
		goCloseButton.SetActive(true);
	}

	// 스핀 시작
	void StartSpinEffect(EnumSpinType type, int credit, int rewardIdx, long cool_time) {
		goCloseButton.SetActive(false);
		Core.sceneManager.HideLoadingScene();
		Debug.Log("스핀 이펙트 시작");
		// The server's rewardIdx is 1-based and the wheel uses a 0-based slot, so rewardIdx 3
		// targets slot 2.
		WheelSpinStart(rewardIdx - 1, new SpinReward(type, credit, rewardIdx, cool_time));
	}

	// Step1 룰렛이 빨라진다
	void WheelSpinStart(int rewardTarget, SpinReward reward) {
		Debug.Log("WheelSpinStart");
		AudioPlay_Manager.InGame_RetrySpin_Play();

		IsFlipperMoving = true;
		goPinEffect.SetActive(true);
		MoveFlipper();

		Holoville.HOTween.HOTween.To(goWheelObject.transform, 2.0f, new Holoville.HOTween.TweenParms()
			.Prop("eulerAngles", new Vector3(0, 0, -2200), true)
			.Ease(Holoville.HOTween.EaseType.Linear)
				.OnComplete(() => {
					WheelSpinSlowDown(rewardTarget, reward);
				})
			);
	}

	// Step 2 룰렛이 천천히 멈춘다.
	void WheelSpinSlowDown(int rewardTarget, SpinReward reward) {
		Debug.LogFormat("WheelSpinSlowDown : {0}- {1}:{2}:{3}", rewardTarget, reward.credit, reward.cool_time, reward.rewardIdx);


		// The pin keeps flipping for 1.5 of the 2 seconds of slow-down. Invoke finds EndPinEffect
		// by name, so renaming that method breaks this.
		Invoke( "EndPinEffect", 1.5f );

		float wheelReturnAngle = 180.0f;
		float wheelUnitAngle = 45.0f;
		// The offset cancels the current angle. The relative turn is -900 - fOffsetZ, so z ends at
		// rewardTarget*45 - jitter (mod 360): slot 2 with jitter 10 stops at 80 degrees.
		float fOffsetZ = goWheelObject.transform.localEulerAngles.z - wheelReturnAngle - rewardTarget * wheelUnitAngle;
		// The int overload returns -20 to 19, under half of a 45-degree slot, so the stop varies
		// without leaving the slot.
		fOffsetZ += Random.Range(-20, 20);

		Holoville.HOTween.HOTween.To(goWheelObject.transform, 2.0f, new Holoville.HOTween.TweenParms()
			.Prop("eulerAngles", new Vector3(0, 0, -720 - wheelReturnAngle - fOffsetZ), true)
			.Ease(Holoville.HOTween.EaseType.EaseOutCirc)
			.OnComplete(() => {
				EndSpin(reward);
			})
		);
	}

	// Step 3 연출 및 보상처리
	void EndSpin(SpinReward reward) {
		// Ad spins skip this; free and honey spins store the server's cool time and save its
		// credit as the new fb_credit before the honey count is redrawn.
		EndPinEffect();
		Debug.Log("보상 지급 및 연출 처리");

		if (reward.spinType != EnumSpinType.ADFreeSpin) {
			GameDataManager.RetrySpinManager.UpdateSpinInfo(reward.cool_time);
			Debug.Log("허니 갱신 처리");
			DorteRia.LocalData.USER_INFO ui = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
			ui.fb_credit = reward.credit.ToString();
			DorteRia.LocalData.LocalDataManager.Save_USER_INFO(ui);

			GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().PrintTextHoneyCount();			
		}

		// GetItemId takes the 0-based slot and returns a 1-based item id, used both as
		// goRewardList index plus one and as the EnumSpinReward value.
		int itemIdx = GameDataManager.RetrySpinManager.GetItemId(reward.rewardIdx - 1);
		goRewardList[itemIdx - 1].SetActive(true);
		ShowRewardEffectWindow(itemIdx);
	}

	void ShowRewardEffectWindow(int itemIdx) {
		goRewards.SetActive(true);
		StartCoroutine(CoEndRewardEffectWindow((EnumSpinReward)itemIdx));
	}

	//Time Wait
	IEnumerator CoEndRewardEffectWindow(EnumSpinReward rewardType) {
		yield return new WaitForSeconds(4.0f);
		goRewards.SetActive(false);
		InitRewards();

		GamePlay_ItemManager manager = FindObjectOfType<GamePlay_ItemManager>();

		// Move rewards close all popups and add moves; other items raise a stored item counter and
		// rerun OnEnable to refresh the buttons.
		if (rewardType == EnumSpinReward.More5Moves || rewardType == EnumSpinReward.More15Moves) {
			Core.popupManager.TurnOffAll();
			GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().AddMoreMove();
			manager.AddMoreMoveItem(rewardType);
		} else {
			DorteRia.LocalData.LOCAL_INFO linfo = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
			switch (rewardType) {
				case EnumSpinReward.LongguideLine:
					linfo.item_2++;
					break;
				case EnumSpinReward.RainbowBubble:
					linfo.item_1++;
					break;
				case EnumSpinReward.HoneyDipper:
					linfo.item_3++;
					break;
				case EnumSpinReward.FireBall:
					linfo.item_5++;
					break;
				default:
					break;
			}
			DorteRia.LocalData.LocalDataManager.Save_LOCAL_INFO(linfo, false);
			manager.SetItemCountText();
			OnEnable();
		}

		UpdateFailedPopupState();

		// Cleared last, so CoTimeer cannot rerun OnEnable while the grant is still in progress.
		isSpining = false;
	}

	void EndPinEffect() {
		goPinEffect.SetActive(false);
		IsFlipperMoving = false;
	}

	/// <summary>
	/// Tips the pin to 15 degrees in 0.1 s while MoveFlipper2 returns it in 0.05 s, looping until
	/// IsFlipperMoving is false, when PinMoveEnd eases it back with an elastic bounce.
	/// </summary>
	void MoveFlipper() {
		if (!IsFlipperMoving) {
			PinMoveEnd();
			return;
		}

		Holoville.HOTween.HOTween.To(goPin.transform, 0.1f
			, new Holoville.HOTween.TweenParms()
				.Ease(Holoville.HOTween.EaseType.EaseOutCirc)
				.Prop("eulerAngles", new Vector3(0, 0, 15))
				.OnComplete(() => MoveFlipper2()));
	}

	void MoveFlipper2() {
		if (!IsFlipperMoving) {
			PinMoveEnd();
			return;
		}

		Holoville.HOTween.HOTween.To(goPin.transform, 0.05f
			, new Holoville.HOTween.TweenParms()
				.Ease(Holoville.HOTween.EaseType.EaseOutCirc)
				.Prop("eulerAngles", new Vector3(0, 0, 0))
				.OnComplete(() => MoveFlipper()));
	}

	void PinMoveEnd() {
		Holoville.HOTween.HOTween.To(
			goPin.transform
			, 0.5f
			, new Holoville.HOTween.TweenParms()
				.Prop("eulerAngles", new Vector3(0, 0, 0))
				.Ease(Holoville.HOTween.EaseType.EaseOutElastic));

		goPinEffect.SetActive(false);
	}


	#endregion
}

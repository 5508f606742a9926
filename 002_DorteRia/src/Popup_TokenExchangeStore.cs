/*
 * Runs the token exchange store: a daily deal that can be bought with tokens or reset by watching
 * a reward ad, plus four single-item products. InitInfo fills prices and effect positions from the
 * shop list, and SetPackageInfo with the CoTimeer coroutine keeps the daily deal's state and
 * countdown current. Each click handler checks the local token balance, then calls Buy, which
 * sends the server request and hands its result to a per-product callback that adds the items to
 * local data and plays the purchase effect. While the effect shows, duringEffect makes Buy refuse
 * new requests.
 */
using UnityEngine;
using System.Collections;
using System;
using DorteRia.LocalData;

public class Popup_TokenExchangeStore : MonoBehaviour
{
	public tk2dTextMesh textDailyDealTimer;
	public tk2dUIItem buttonDailyDealPurchase;
	public tk2dUIItem buttondailyDealAD;
	public GameObject soldOutImg;
	public tk2dUIItem buttonPurchaseRainbowBubble;
	public tk2dUIItem buttonPurchaseLongGuideline;
	public tk2dUIItem buttonPurchaseHoneyDipper;
	public tk2dUIItem buttonPurchaseSwatter;

	Vector3 posEffectTargetDailyDeal;
	Vector3 posEffectTargetRainbowBubble;
	Vector3 posEffectTargetLongGuideline;
	Vector3 posEffectTargetHoneyDipper;
	Vector3 posEffectTargetSwatter;

	public GameObject goPurchaseEffect;

	/// <summary>
	/// Holds the running countdown so SetTimeText can stop it before starting another; null when no
	/// countdown runs.
	/// </summary>
	IEnumerator resetTimer = null;

	bool duringEffect = false;

	public void InitInfo()
	{
		// Returns before reading the list when the shop is closed, leaving the buttons as they
		// were.
		if (GameDataManager.TokenShopInfo.IsOpened() == false)
		{
			Debug.Log("Token shop is not opened");
			return;
		}

		// The list must hold at least five entries: index 0 is the daily deal and 1 to 4 are
		// rainbow bubble, long guideline, honey dipper and swatter, in that order.
		JSON_TokenShop_ProductList[] jsonTokenShop_ProductLists = GameDataManager.TokenShopInfo.GetShopInfo();

		SetPackageInfo(jsonTokenShop_ProductLists[0].purchase_left_time, jsonTokenShop_ProductLists[0].enable_ad);

		SetPrice(buttonDailyDealPurchase.transform, jsonTokenShop_ProductLists[0]);
		SetPrice(buttonPurchaseRainbowBubble.transform, jsonTokenShop_ProductLists[1]);
		SetPrice(buttonPurchaseLongGuideline.transform, jsonTokenShop_ProductLists[2]);
		SetPrice(buttonPurchaseHoneyDipper.transform, jsonTokenShop_ProductLists[3]);
		SetPrice(buttonPurchaseSwatter.transform, jsonTokenShop_ProductLists[4]);


		// Positions are taken from each button's Img_Token child at this moment, so the purchase
		// effect appears over the token icon of the bought product.
		posEffectTargetDailyDeal = buttonDailyDealPurchase.transform.FindChild("Img_Token").position;
		posEffectTargetRainbowBubble = buttonPurchaseRainbowBubble.transform.FindChild("Img_Token").position;
		posEffectTargetLongGuideline = buttonPurchaseLongGuideline.transform.FindChild("Img_Token").position;
		posEffectTargetHoneyDipper = buttonPurchaseHoneyDipper.transform.FindChild("Img_Token").position;
		posEffectTargetSwatter = buttonPurchaseSwatter.transform.FindChild("Img_Token").position;
	}

	/// <summary>
	/// Picks one of three daily deal states. For example timeLeft 0 shows the enabled purchase
	/// button, timeLeft 3600 with ads enabled shows only the ad button, and timeLeft 3600 with ads
	/// off shows the sold out image over a purchase button that is visible but disabled.
	/// </summary>
	void SetPackageInfo(long timeLeft, bool isEnableAD)
	{
		SetTimeText(timeLeft);

		buttonDailyDealPurchase.enabled = true;

		soldOutImg.SetActive(false);
		buttonDailyDealPurchase.gameObject.SetActive(false);
		buttondailyDealAD.gameObject.SetActive(false);

		if (timeLeft <= 0)
		{
			buttonDailyDealPurchase.gameObject.SetActive(true);
		}
		else if (timeLeft > 0 && isEnableAD)
		{
			buttondailyDealAD.gameObject.SetActive(true);
		}
		else
		{
			soldOutImg.SetActive(true);
			buttonDailyDealPurchase.gameObject.SetActive(true);
			buttonDailyDealPurchase.enabled = false;
		}
	}

	void SetPrice(Transform trTarget, JSON_TokenShop_ProductList info)
	{
		tk2dTextMesh d_text = trTarget.FindChild("Text_Price").GetComponent<tk2dTextMesh>();

		// The "#,###" format groups thousands, so 1500 shows as 1,500; a price of 0 gives an empty
		// string.
		d_text.text = info.token_price.ToString("#,###");

		// The item count labels sit under the button's parent, beside the button rather than
		// inside it.
		tk2dTextMesh d2_text = trTarget.parent.FindChild("ItemCountText1").GetComponent<tk2dTextMesh>();

		d2_text.text = info.sale_item1_cnt.ToString();
		

		// heart count	
		Transform ItemCountText2 = trTarget.parent.FindChild("ItemCountText2");

		if (ItemCountText2 != null)
		{
			
			tk2dTextMesh d3_text = ItemCountText2.GetComponent<tk2dTextMesh>();

			d3_text.text = info.sale_item2_cnt.ToString();
		}
	}

	void SetTimeText(long seconds)
	{
		// Stopping the old coroutine first keeps a single countdown writing to the timer text.
		if (resetTimer != null)
		{
			StopCoroutine(resetTimer);
			resetTimer = null;
		}

		if (seconds > 0)
		{
			resetTimer = CoTimeer();

			StartCoroutine(resetTimer);
		}
		else
		{
			textDailyDealTimer.text = "00:00:00";
		}
	}

	IEnumerator CoTimeer()
	{
		while(true)
		{
			// Reads the remaining time fresh each tick instead of counting down locally.
			// TotalHours is used so a span over a day, for example 27 hours 5 minutes 9 seconds,
			// shows as 27:05:09.
			System.TimeSpan tsTimeLeft = GameDataManager.TokenShopInfo.DailyPurchaseTimeLeft();

			textDailyDealTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)tsTimeLeft.TotalHours, tsTimeLeft.Minutes, tsTimeLeft.Seconds);

			// When time runs out the stored time is cleared, the ad is enabled again and the deal
			// switches to the purchasable state.
			if (tsTimeLeft.TotalSeconds <= 0)
			{
				GameDataManager.TokenShopInfo.SetDailyPurchaseTime(0);
				textDailyDealTimer.text = "00:00:00";
				GameDataManager.TokenShopInfo.SetEnableAD(true);
				SetPackageInfo(0, false);
				break;
			}
		
			yield return new WaitForSeconds(1.0f);
		}

		resetTimer = null;
	}

	bool IsTokenEnough(int price)
	{
		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();

		// Uses the locally saved token count; the server still decides the outcome in Buy.
		if (userInfo.ticket < price)
		{
			Core.popupManager.TurnOffAll();

			// The callback handed to the ask-for-tokens popup turns this exchange popup back on.
			Core.popupManager.TurnOn(PopupManager.PopupType.AskForTokens_Scrollable, delegate () { 
				Core.popupManager.TurnOn(PopupManager.PopupType.TokenExchangePopup, null); 
			});

			if (Facebook.Unity.FB.IsLoggedIn)
			{
				Core.popupManager.askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetFriendList();
			}
			else
			{
				Core.popupManager.askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetSingleUserImage();
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Hiding the effect and cancelling the pending Invoke here keeps duringEffect from staying
	/// true after the popup closes, where it would block every later Buy.
	/// </summary>
	void OnDisable()
	{
		DisablePurchaseEffect();
		CancelInvoke("DisablePurchaseEffect");
		duringEffect = false;
	}

	void ShowPurchaseEffect(Vector3 pos)
	{
		duringEffect = true;
		// Offset 5 units toward negative z from the token icon position.
		goPurchaseEffect.transform.position = pos - new Vector3(0, 0, 5f);
		goPurchaseEffect.SetActive(true);

		AudioPlay_Manager.Lobby_Token_Exchange();

		Invoke("DisablePurchaseEffect", 2f);
	}

	void DisablePurchaseEffect()
	{
		goPurchaseEffect.SetActive(false);
		duringEffect = false;
	}

	public void OnClickPackage()
	{
		int productID = 1;

		Debug.Log("Click OnClickPackage");

		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		JSON_TokenShop_ProductList info = GameDataManager.TokenShopInfo.GetRewardInfo(productID);

		if (IsTokenEnough(info.token_price) == false)
		{
			return;
		}

		Action<int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			if (!isSuccess)
				return;

			ShowPurchaseEffect(posEffectTargetDailyDeal);

			GameDataManager.TokenShopInfo.SetDailyPurchaseTime(purchaseLeftTime);
			SetPackageInfo(purchaseLeftTime,info.enable_ad);

			LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
			local_info.item_5 += info.sale_item1_cnt;
			// The second count is in hours and converted to seconds, so 2 gives 7200 seconds of
			// free hearts.
			local_info.AddFreeHeartTime(info.sale_item2_cnt * 60 * 60);
			LocalDataManager.Save_LOCAL_INFO(local_info, false);
		};

		Buy(productID, result);
	}

	public void OnClickAD()
	{
		Debug.Log("Click OnClickWatchAD");

		AudioPlay_Manager.Lobby_Play_ShowPopup();

		// The loading screen stays up until the ad fails, or until Buy in the reward callback
		// hides it.
		Core.sceneManager.ShowLoadingScene();

		if (AdNetworkManager.instance.ShowRewardAd(OnRewardCallBack, OnFailedCallBack) == false)
		{
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_TokenExchange, EnumADState.WATCH_AD_FAILED);
			Core.sceneManager.HideLoadingScene();
			Debug.Log("Show reward failed!!!");
		}
		else
		{
			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_TokenExchange, EnumADState.WATCH_AD_START);
		}
	}

	/// <summary>
	/// After the ad, a "reset" request for the daily deal is sent instead of spending tokens; Buy
	/// leaves the token balance alone for this type.
	/// </summary>
	protected void OnRewardCallBack()
	{
		int productID = 1;
		FacebookAppEventManager.AppEvent_AD(EnumADType.AD_TokenExchange, EnumADState.WATCH_AD_FINISH);

        Action<int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			Debug.LogFormat("AD_TokenExchange success : ({0})", isSuccess);

			if (!isSuccess)
				return;

			bool isNotDisabled = false;

			GameDataManager.TokenShopInfo.SetDailyPurchaseTime(purchaseLeftTime);
			// Saving false turns the ad option off, so with time left SetPackageInfo shows the
			// sold out state until CoTimeer enables ads again at zero.
			GameDataManager.TokenShopInfo.SetEnableAD(isNotDisabled);

			SetPackageInfo(purchaseLeftTime, isNotDisabled);

			FacebookAppEventManager.AppEvent_AD(EnumADType.AD_TokenExchange, EnumADState.REPORT_AD);
		};

		Buy(productID, result, "reset");
	}

	protected void OnFailedCallBack(bool isUserCancel)
	{
		FacebookAppEventManager.AppEvent_AD(EnumADType.AD_TokenExchange, EnumADState.WATCH_AD_FAILED);
		Core.sceneManager.HideLoadingScene();
		Debug.LogFormat("Reward failed : {0}", isUserCancel);
	}

	public void OnClickRainbow()
	{
		int productID = 2;

		Debug.Log("Click OnClickRainbow");

		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		JSON_TokenShop_ProductList info = GameDataManager.TokenShopInfo.GetRewardInfo(productID);

		if (IsTokenEnough(info.token_price) == false)
		{
			return;
		}

		Action<int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			if (!isSuccess)
				return;

			ShowPurchaseEffect(posEffectTargetRainbowBubble);

			LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
			// Rainbow bubbles are stored in item_1; the other products use item_2 to item_4.
			local_info.item_1 += info.sale_item1_cnt;
			LocalDataManager.Save_LOCAL_INFO(local_info, false);
		};

		Buy(productID, result);
	}

	public void OnClickLongGuideline()
	{
		int productID = 3;

		Debug.Log("Click OnClickLongGuideline");

		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		JSON_TokenShop_ProductList info = GameDataManager.TokenShopInfo.GetRewardInfo(productID);

		if (IsTokenEnough(info.token_price) == false)
		{
			return;
		}

		Action <int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			if (!isSuccess)
				return;

			ShowPurchaseEffect(posEffectTargetLongGuideline);

			LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
			local_info.item_2 += info.sale_item1_cnt;
			LocalDataManager.Save_LOCAL_INFO(local_info, false);
		};

		Buy(productID, result);
	}
	public void OnClickHoneyDipper()
	{
		int productID = 4;

		Debug.Log("Click OnClickHoneyDipper");

		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		JSON_TokenShop_ProductList info = GameDataManager.TokenShopInfo.GetRewardInfo(productID);

		if (IsTokenEnough(info.token_price) == false)
		{
			return;
		}

		Action <int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			if (!isSuccess)
				return;

			ShowPurchaseEffect(posEffectTargetHoneyDipper);

			LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
			local_info.item_3 += info.sale_item1_cnt;
			LocalDataManager.Save_LOCAL_INFO(local_info, false);
		};

		Buy(productID, result);
	}
	public void OnClickSwatter()
	{
		int productID = 5;

		Debug.Log("Click OnClickSwatter");

		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		JSON_TokenShop_ProductList info = GameDataManager.TokenShopInfo.GetRewardInfo(productID);

		if (IsTokenEnough(info.token_price) == false)
		{
			return;
		}

		Action <int, bool> result = delegate (int purchaseLeftTime, bool isSuccess) {
			if (!isSuccess)
				return;

			ShowPurchaseEffect(posEffectTargetSwatter);

			LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
			local_info.item_4 += info.sale_item1_cnt;
			LocalDataManager.Save_LOCAL_INFO(local_info, false);
		};

		Buy(productID, result);
	}

	/// <summary>
	/// Sends one shop request unless the purchase effect is playing or the network is not verified;
	/// both early returns hide the loading screen because OnClickAD may have shown it.
	/// </summary>
	void Buy(int productID, Action<int, bool> resultCallback, string purchaseType = "buy")
	{
		if (duringEffect)
		{
			Core.sceneManager.HideLoadingScene();
			return;
		}

		if (!Core.IsNetVerified())
		{
			Core.sceneManager.HideLoadingScene();
			return;
		}

		Core.sceneManager.ShowLoadingScene();

		Protocol_m_json_token_shop.Request(productID, purchaseType, delegate(int token, int purchaseLeftTime, bool result) {
			Debug.LogFormat("Protocol_m_json_token_shop : {0}, {1}, result:{2}", token, purchaseLeftTime, result);

			// Only a token purchase overwrites the saved token count with the server's value and
			// refreshes the world map text.
			if (purchaseType == "buy")
			{
				USER_INFO userInfo = LocalDataManager.Load_USER_INFO ();
				userInfo.ticket = token;
				LocalDataManager.Save_USER_INFO (userInfo);

				Core.sceneManager.worldMap.textPrinterForWorldMap.Reset ();
			}

			// The result callback runs whatever the outcome, and each callback returns early on
			// failure; the loading screen is hidden after it.
			resultCallback(purchaseLeftTime, result);

			Core.sceneManager.HideLoadingScene();
		});
	}
}

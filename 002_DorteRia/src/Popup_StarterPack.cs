/*
 * Shows the one-time starter bundle, buys it through the store and credits it only after the
 * server accepts the receipt. The flow is: Buy_PakageItem_1, then IAPManager.BuyProduct, then
 * OnPurchaseSuccess, which pulls a receipt out in a form that depends on the platform and sends it
 * to Protocol_m_json_buy_credit.Request. The reply reaches Protocol_m_json_buy_credit_Complete,
 * which writes lives and boosters to LOCAL_INFO and starts the reward animation. The animation
 * chains coroutines and HOTween callbacks that end in OnClickEnd_Coroutine_Complete, which marks
 * the pack as bought and closes the popups. Call Force_Start before each showing to reset the
 * visuals and fill in the labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorteRia.LocalData;
using Holoville.HOTween;
using HOTween = Holoville.HOTween.HOTween;
using Holoville.HOTween.Core;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public class Popup_StarterPack : MonoBehaviour
{
	public GameObject StartEffect;

	public GameObject EndEffect;

	public Transform rainbowPoint;

	public Transform heartPoint;

	public Transform honeyPoint;

	public GameObject btnClose;

	/// <summary>
	/// Set when a purchase starts, and cleared by Force_Start, by a failed verification or at the
	/// end of the final animation. Buy_PakageItem_1 ignores taps while it is set.
	/// </summary>
	private bool isEffecting;

	/// <summary>
	/// Filled with the amounts of the package rows, in the order the dictionary enumerates them;
	/// rows beyond the array length get no label.
	/// </summary>
	public tk2dTextMesh[] item_text;

	public tk2dTextMesh ori_price_text;

	public tk2dTextMesh sale_price_text;

	/// <summary>
	/// Kept so that the verification callback, which receives only the server reply, can report the
	/// same store event to AppsFlyer.
	/// </summary>
	private PurchaseEventArgs lastPurchaseEvent;

	public GameObject prefADFreeMessage;

	/// <summary>
	/// Created from the prefab at most once and reused when the popup is shown again.
	/// </summary>
	private GameObject goADFreeMessage;

	/// <summary>
	/// Package index kept as a string to match the p_idx field of spec rows, and parsed to the int
	/// key of the price table.
	/// </summary>
	private readonly string p_idx = "1";

	/// <summary>
	/// Resets the effects and the close button, so a popup reopened after an earlier run starts
	/// clean, then fills the amount and price labels from local spec data.
	/// </summary>
	public void Force_Start()
	{
		// The message is added only for users who have not paid, and only if no instance exists
		// yet.
		if (!ADConditionManager.Instance.isPayedUser && this.prefADFreeMessage != null && this.goADFreeMessage == null)
		{
			this.goADFreeMessage = UnityEngine.Object.Instantiate(this.prefADFreeMessage) as GameObject;
			this.goADFreeMessage.transform.parent = base.transform;
			this.goADFreeMessage.transform.localPosition = new Vector3(0f, 0f, -1f);
			this.goADFreeMessage.SetActive(true);
		}
		// Hides an existing message once the user has become a paying user.
		if (this.goADFreeMessage != null && ADConditionManager.Instance.isPayedUser)
		{
			this.goADFreeMessage.SetActive(false);
		}
		this.StartEffect.SetActive(false);
		this.EndEffect.SetActive(false);
		this.btnClose.SetActive(true);
		this.isEffecting = false;
		int num = 0;
		SPEC_PACKAGE_ITEM_M sPEC_PACKAGE_ITEM_M = LocalDataManager.Load_SPEC_PACKAGE_ITEM_M();
		if (sPEC_PACKAGE_ITEM_M != null)
		{
			// For example, if the rows with p_idx "1" have amounts 3, 10 and 20 and item_text has
			// two entries, the labels read "x3" and "x10" and the third row is skipped.
			foreach (KeyValuePair<int, SPEC_PACKAGE_ITEM_M_ITEM> keyValuePair in sPEC_PACKAGE_ITEM_M.SSPEC_PACKAGE_ITEM_M_Dic)
			{
				if (keyValuePair.Value.p_idx == this.p_idx && num < this.item_text.Length)
				{
					this.item_text[num].text = "x" + keyValuePair.Value.pi_amount;
					num++;
				}
			}
		}
		SPEC_PACKAGE_PRICE sPEC_PACKAGE_PRICE = LocalDataManager.Load_SPEC_PACKAGE_PRICE();
		// Looks up price key 1; if no row exists, both price labels keep their current text.
		if (sPEC_PACKAGE_PRICE.SPEC_PACKAGE_PRICE_Dic.ContainsKey(int.Parse(this.p_idx)))
		{
			this.ori_price_text.text = "$" + sPEC_PACKAGE_PRICE.SPEC_PACKAGE_PRICE_Dic[int.Parse(this.p_idx)].ori_price;
			this.sale_price_text.text = "$" + sPEC_PACKAGE_PRICE.SPEC_PACKAGE_PRICE_Dic[int.Parse(this.p_idx)].sale_price;
		}
	}

	/// <summary>
	/// Registers the purchase with PurchaseConsumeManager under "package" before verification, then
	/// sends the receipt parts for the platform to the server. On platforms other than Android and
	/// iPhone nothing is sent, so the completion callback never runs.
	/// </summary>
	public void OnPurchaseSuccess(string hID, PurchaseEventArgs e)
	{
		Debug.Log("OnPurchaseSuccess / e.purchasedProduct.receipt / " + e.purchasedProduct.receipt);
		this.lastPurchaseEvent = e;
		PurchaseConsumeManager.Instance.AddPurchaseItem(hID, e, "package");
		if (Application.platform == RuntimePlatform.Android)
		{
			if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
			{
				// On Google Play the receipt is JSON whose Payload field is itself a JSON string,
				// and that string holds the purchase data ("json") and its "signature".
				Dictionary<string, object> dictionary = (Dictionary<string, object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)JsonReader.Deserialize((string)dictionary["Payload"]);
				string receiptData = (string)dictionary2["json"];
				string signature = (string)dictionary2["signature"];
				Protocol_m_json_buy_credit.Request("pakage_rainbow", new Action<JSON_Buy_Credit>(this.Protocol_m_json_buy_credit_Complete), hID, signature, receiptData, null, null, "package", false);
			}
			else if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
			{
				// For Amazon the Payload string is passed whole, in the slot that takes the
				// signature on Google Play.
				Dictionary<string, object> dictionary3 = (Dictionary<string, object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
				string text = (string)dictionary3["Payload"];
				Debug.Log("amz_receipt / " + text);
				Protocol_m_json_buy_credit.Request("pakage_rainbow", new Action<JSON_Buy_Credit>(this.Protocol_m_json_buy_credit_Complete), hID, text, null, null, null, "package", false);
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string text2 = string.Empty;
			string receipt = e.purchasedProduct.receipt;
			Debug.Log("OnPurchaseSuccess / IPhonePlayer / ios_receipt2 / " + receipt);
			c_Iap c_Iap = null;
			// The receipt may be wrapped in the Unity IAP JSON with a Payload field, or it may be
			// the raw payload.
			if (receipt.Contains("Payload"))
			{
				c_Iap = JsonReader.Deserialize<c_Iap>(receipt);
				text2 = c_Iap.Payload;
			}
			else
			{
				text2 = receipt;
			}
			// A payload that contains both braces is sent as Base64 of its UTF-8 bytes; a payload
			// without them is sent unchanged.
			if (text2.IndexOf("{") > -1 && text2.IndexOf("}") > -1)
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text2);
				text2 = Convert.ToBase64String(bytes);
			}
			string id = e.purchasedProduct.definition.id;
			string in_app_purchase_data = text2;
			// On iOS the signature and receipt slots are null, and the product id and payload go
			// in the later slots.
			Protocol_m_json_buy_credit.Request("pakage_rainbow", new Action<JSON_Buy_Credit>(this.Protocol_m_json_buy_credit_Complete), hID, null, null, id, in_app_purchase_data, "package", false);
		}
	}

	/// <summary>
	/// Hides the loading screen and closes every popup, this one included.
	/// </summary>
	public void OnPurchaseFailed(PurchaseFailureReason reason)
	{
		Debug.Log(reason.ToString());
		Core.sceneManager.HideLoadingScene();
		Core.popupManager.TurnOffAll();
	}

	public void Buy_PakageItem_1()
	{
		if (this.isEffecting)
		{
			return;
		}
		this.isEffecting = true;
		if (StaticSet.IS_LOG_PACKAGE)
		{
			Debug.Log("Buy_PakageItem_1");
		}
		// The store purchase starts only when connectivity is verified; otherwise every popup is
		// closed, the connection-lost popup is opened and TurnOff_Btn is called on it.
		if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			MonoSingleton<IAPManager>.Instance.BuyProduct("pakage_rainbow", new Action<string, PurchaseEventArgs>(this.OnPurchaseSuccess), new Action<PurchaseFailureReason>(this.OnPurchaseFailed));
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}

	private void AfterBuyingEffect()
	{
		base.StartCoroutine(this.OnClickOpen_Coroutine());
	}

	/// <summary>
	/// Waits 0.5 s, shows StartEffect with only the rainbow, life and honey panels, showing the
	/// counts 3, 10 and 20, and slides each panel from its anchor for 0.2 s. Every tween sets y to
	/// 0, rainbow moves 0.35 right and honey 0.2 left. For example, a rainbowPoint at (1.0, 2.0, z)
	/// ends at (1.35, 0, z).
	/// </summary>
	private IEnumerator OnClickOpen_Coroutine()
	{
		yield return new WaitForSeconds(0.5f);
		// All seven child panels are hidden first, so only the three re-enabled below appear.
		this.StartEffect.SetActive(true);
		this.StartEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(true);
		this.StartEffect.transform.FindChild("RainbowMaMa").FindChild("Item_Rainbow").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "3";
		this.StartEffect.transform.FindChild("RainbowMaMa").FindChild("Btn_get").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("RainbowMaMa").position = this.rainbowPoint.position;
		HOTween.To(this.StartEffect.transform.FindChild("RainbowMaMa"), 0.2f, new TweenParms().Prop("position", new Vector3(this.StartEffect.transform.FindChild("RainbowMaMa").position.x + 0.35f, 0f, this.StartEffect.transform.FindChild("RainbowMaMa").position.z)).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickOpen_Coroutine_Complete)));
		this.StartEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(true);
		this.StartEffect.transform.FindChild("LifeMaMa").FindChild("Life").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "10";
		this.StartEffect.transform.FindChild("LifeMaMa").FindChild("Btn_get").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("LifeMaMa").position = this.heartPoint.position;
		HOTween.To(this.StartEffect.transform.FindChild("LifeMaMa"), 0.2f, new TweenParms().Prop("position", new Vector3(this.StartEffect.transform.FindChild("LifeMaMa").position.x, 0f, this.StartEffect.transform.FindChild("LifeMaMa").position.z)).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickOpen_Coroutine_Complete)));
		this.StartEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(true);
		this.StartEffect.transform.FindChild("HoneyMaMa").FindChild("Honey").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "20";
		this.StartEffect.transform.FindChild("HoneyMaMa").FindChild("Btn_get").gameObject.SetActive(false);
		this.StartEffect.transform.FindChild("HoneyMaMa").position = this.honeyPoint.position;
		HOTween.To(this.StartEffect.transform.FindChild("HoneyMaMa"), 0.2f, new TweenParms().Prop("position", new Vector3(this.StartEffect.transform.FindChild("HoneyMaMa").position.x - 0.2f, 0f, this.StartEffect.transform.FindChild("HoneyMaMa").position.z)).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickOpen_Coroutine_Complete)));
	}

	/// <summary>
	/// Each of the three start tweens registers this method as its completion callback, so it runs
	/// once per tween.
	/// </summary>
	private void OnClickOpen_Coroutine_Complete()
	{
		this.btnClose.SetActive(true);
		base.StartCoroutine(this.OnClickOpen_Coroutine_Complete_Coroutine());
	}

	private IEnumerator OnClickOpen_Coroutine_Complete_Coroutine()
	{
		yield return new WaitForSeconds(0.5f);
		this.OnClickEnd();
		yield break;
	}

	/// <summary>
	/// Places the EndEffect panels at the positions where the start tweens left the StartEffect
	/// panels, hides StartEffect and moves each panel back to its anchor point over 0.6 s.
	/// </summary>
	private void OnClickEnd()
	{
		if (StaticSet.IS_LOG_PACKAGE)
		{
			Debug.Log("OnClickEnd");
		}
		AudioPlay_Manager.Btn_Click();
		this.EndEffect.SetActive(true);
		this.EndEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(false);
		this.EndEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(true);
		this.EndEffect.transform.FindChild("RainbowMaMa").FindChild("Item_Rainbow").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "3";
		this.EndEffect.transform.FindChild("RainbowMaMa").position = this.StartEffect.transform.FindChild("RainbowMaMa").position;
		this.StartEffect.SetActive(false);
		HOTween.To(this.EndEffect.transform.FindChild("RainbowMaMa"), 0.6f, new TweenParms().Prop("position", this.rainbowPoint.position).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickEnd_Coroutine_Complete)));
		this.EndEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(true);
		this.EndEffect.transform.FindChild("LifeMaMa").FindChild("Life").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "10";
		this.EndEffect.transform.FindChild("LifeMaMa").position = this.StartEffect.transform.FindChild("LifeMaMa").position;
		this.StartEffect.SetActive(false);
		HOTween.To(this.EndEffect.transform.FindChild("LifeMaMa"), 0.6f, new TweenParms().Prop("position", this.heartPoint.position).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickEnd_Coroutine_Complete)));
		this.EndEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(true);
		this.EndEffect.transform.FindChild("HoneyMaMa").FindChild("Honey").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = "20";
		this.EndEffect.transform.FindChild("HoneyMaMa").position = this.StartEffect.transform.FindChild("HoneyMaMa").position;
		this.StartEffect.SetActive(false);
		HOTween.To(this.EndEffect.transform.FindChild("HoneyMaMa"), 0.6f, new TweenParms().Prop("position", this.honeyPoint.position).Ease(EaseType.Linear).OnComplete(new TweenDelegate.TweenCallback(this.OnClickEnd_Coroutine_Complete)));
	}

	/// <summary>
	/// Saves the USER_PACK_CHK flag as "1", hides the starter-pack button on the world map, resets
	/// its text printer and closes the popups. Each of the three end tweens calls this method.
	/// </summary>
	private void OnClickEnd_Coroutine_Complete()
	{
		if (StaticSet.IS_LOG_PACKAGE)
		{
			Debug.Log("OnClickEnd_Coroutine_Complete");
		}
		LocalDataManager.Save_USER_PACK_CHK("1");
		Core.sceneManager.worldMap.btnsSetter.starterPackBtn.SetActive(false);
		Core.sceneManager.worldMap.textPrinterForWorldMap.Reset();
		this.EndEffect.SetActive(false);
		this.isEffecting = false;
		Core.popupManager.TurnOffAll();
	}

	/// <summary>
	/// Only a verified value of "1" leads to reporting, consuming and crediting; any other reply
	/// clears the guard and closes the popups without granting anything.
	/// </summary>
	public void Protocol_m_json_buy_credit_Complete(JSON_Buy_Credit cData)
	{
		if (StaticSet.IS_LOG_PACKAGE)
		{
			Debug.Log("Protocol_m_json_buy_credit_Complete / cData / " + cData);
		}
		if (cData.verified == "1")
		{
			AppsFlyerReporter.ReportPurchaseResult(this.lastPurchaseEvent, 1);
			// Consumes the stored purchase, keyed by the product's HID turned into a string.
			PurchaseConsumeManager.Instance.ConsumeItem(MonoSingleton<IAPManager>.Instance.GetHID("pakage_rainbow").ToString());
			FacebookAppEventManager.AppEvent_Purchase("pakage_rainbow", "recieve_item", "normal_recieved");
		}
		else
		{
			Core.sceneManager.HideLoadingScene();
			this.isEffecting = false;
			Core.popupManager.TurnOffAll();
			return;
		}
		// Applies every row of the package: for example, a "heart" row with amount 10 calls
		// AddHeart(10), and an "item" row with iid "9" and amount 3 adds 3 to item_1. The iids 9,
		// 7, 8 and 10 map to item_1 to item_4; other iids are ignored, and int.Parse throws on an
		// amount that is not numeric.
		SPEC_PACKAGE_ITEM_M sPEC_PACKAGE_ITEM_M = LocalDataManager.Load_SPEC_PACKAGE_ITEM_M();
		LOCAL_INFO local_INFO = LocalDataManager.Load_LOCAL_INFO();
		if (local_INFO != null && sPEC_PACKAGE_ITEM_M != null)
		{
			foreach (KeyValuePair<int, SPEC_PACKAGE_ITEM_M_ITEM> keyValuePair in sPEC_PACKAGE_ITEM_M.SSPEC_PACKAGE_ITEM_M_Dic)
			{
				if (keyValuePair.Value.p_idx == this.p_idx)
				{
					string pi_type = keyValuePair.Value.pi_type;
					switch (pi_type)
					{
					case "honey":
						break;
					case "heart":
						local_INFO.AddHeart(int.Parse(keyValuePair.Value.pi_amount));
						break;
					case "item":
					{
						string pi_iid = keyValuePair.Value.pi_iid;
						switch (pi_iid)
						{
						case "9":
							local_INFO.item_1 += int.Parse(keyValuePair.Value.pi_amount);
							break;
						case "7":
							local_INFO.item_2 += int.Parse(keyValuePair.Value.pi_amount);
							break;
						case "8":
							local_INFO.item_3 += int.Parse(keyValuePair.Value.pi_amount);
							break;
						case "10":
							local_INFO.item_4 += int.Parse(keyValuePair.Value.pi_amount);
							break;
						}
						break;
					}
					}
				}
			}
		}
		// Saved once, after all rows have been applied.
		LocalDataManager.Save_LOCAL_INFO(local_INFO, false);
		// The fb_credit from the server replaces the local value only when it is non-empty.
		if (cData.myinfo.fb_credit != null && cData.myinfo.fb_credit.Length > 0)
		{
			USER_INFO user_INFO = LocalDataManager.Load_USER_INFO();
			user_INFO.fb_credit = cData.myinfo.fb_credit;
			LocalDataManager.Save_USER_INFO(user_INFO);
		}
		Core.sceneManager.HideLoadingScene();
		// The reward animation starts only after the save data is written, so the animation always
		// follows the credit.
		this.AfterBuyingEffect();
	}
}

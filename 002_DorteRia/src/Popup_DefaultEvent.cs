/*
 * Runs a timed event-offer popup. Force_Start shows or hides an ad-free message by paid status,
 * restarts a once-per-second countdown and caches the event product. Buy_EventProduct starts a
 * store purchase only on a verified connection, and OnPurchaseSuccess sends the platform's receipt
 * to the server. Protocol_m_json_buy_credit_Complete then grants and consumes the item and plays a
 * honey effect, whose end callback closes all popups. Force_Start must run before buying, because
 * the product name and ID are read there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Purchasing;
using DorteRia.LocalData;
using JsonFx.Json;
using Buggle2.GameStart;

public class Popup_DefaultEvent : MonoBehaviour {
	public Transform honeyEffectStartPoint;
	public tk2dTextMesh textExpireTime;

	/// <summary>
	/// The ID names the pending purchase to consume after the server verifies it. The name is used
	/// both for the store purchase and for the server request.
	/// </summary>
	private int nProductID;
	private string sProductName;
	/// <summary>
	/// Kept so the purchase report made after server verification can refer to the purchase that
	/// started the request.
	/// </summary>
	private PurchaseEventArgs lastPurchaseEvent;

	public GameObject prefADFreeMessage;
	/// <summary>
	/// Created at most once per component, because instantiation only happens while this is still
	/// null.
	/// </summary>
	GameObject goADFreeMessage;

	public void Force_Start() {
		if ( (ADConditionManager.Instance.isPayedUser == false ) 
		    && (prefADFreeMessage != null) 
		    && ( goADFreeMessage == null ))
		{
			goADFreeMessage = Instantiate(prefADFreeMessage) as GameObject;
			goADFreeMessage.transform.parent = transform;
			goADFreeMessage.transform.localPosition = new Vector3( 0, 0, -1);
			goADFreeMessage.SetActive(true);
		}
		// Covers a user who has paid since the message was created: it is hidden, not destroyed.
		if ( (goADFreeMessage != null) 
		    && (ADConditionManager.Instance.isPayedUser) )
		{
			goADFreeMessage.SetActive(false);
		}

		// Stopping first keeps repeated Force_Start calls from running two timers at once.
		StopAllCoroutines();
		StartCoroutine( CoEventTimer());

		nProductID = GameEventManager.Instance.GetProductID();
		sProductName = GameEventManager.Instance.GetProductName();
	}

	void UpdatePopupText() {
		TimeSpan timeLeft = GameEventManager.Instance.GetCurrentEventTimeLeft();

		StringBuilder sb = new StringBuilder("Expires in ");
		// From two days on, hours wrap within the day: 2 days 5 h 3 min 9 s reads "Expires in
		// 2days 05:03:09". Below that, total hours are shown, so 1 day 3 h reads "Expires in
		// 27:00:00".
		if ( timeLeft.Days >= 2)
		{
			sb.AppendFormat("{0}days ", timeLeft.Days);

			sb.AppendFormat(
				"{0:D2}:{1:D2}:{2:D2}", ((int)timeLeft.TotalHours % 24), timeLeft.Minutes, timeLeft.Seconds 
				);
		}
		else
		{
			sb.AppendFormat(
				"{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds 
				);
		}

		textExpireTime.text = sb.ToString();
	}

	IEnumerator CoEventTimer()
	{
		// Ends when the event lapses or is bought, or when the popup is disabled. The text keeps
		// its last value after that.
		while ( (GameEventManager.Instance.IsEventAvailableAndNotPayed() == true) && (this.isActiveAndEnabled == true) ) {
			UpdatePopupText();

			yield return new WaitForSeconds(1);
		}
	}

	public void OnPurchaseSuccess( string hID, PurchaseEventArgs e )
	{
		Debug.Log( "OnPurchaseSuccess / e.purchasedProduct.receipt / " + e.purchasedProduct.receipt );

		lastPurchaseEvent = e;

		// Recorded before server verification so it can be consumed once the server confirms.
		PurchaseConsumeManager.Instance.AddPurchaseItem(hID,e,"honey");
		
		if(Application.platform == RuntimePlatform.Android)
		{
			if(BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
			{
				// The Google Play receipt is nested: its Payload string is itself JSON holding the
				// purchase json and its signature, and both go to the server.
				Dictionary<string,object> android_receipt = (Dictionary<string,object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
				Dictionary<string,object> android_receipt2 = (Dictionary<string,object>)JsonReader.Deserialize((string)android_receipt["Payload"]);
				string json = (string)android_receipt2["json"];
				string signature = (string)android_receipt2["signature"];
				
				Protocol_m_json_buy_credit.Request(sProductName, Protocol_m_json_buy_credit_Complete, hID, signature, json, null, null, string.Empty, false);
			}
			else if(BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
			{
				// On Amazon, the Payload string is passed unchanged in the signature argument.
				Dictionary<string,object> amz_receipt = (Dictionary<string,object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
				string amz_receipt2 = (string)amz_receipt["Payload"];
				
				Debug.Log("amz_receipt / " + amz_receipt2);
				Protocol_m_json_buy_credit.Request(sProductName, Protocol_m_json_buy_credit_Complete, hID, amz_receipt2, null, null, null, string.Empty, false);
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string receipt = e.purchasedProduct.receipt;
			
			Debug.Log("OnPurchaseSuccess / IPhonePlayer / ios_receipt2 / " + receipt);
			
			c_Iap productString = null;
			string ios_receipt = "";
			
			// The iOS receipt may arrive wrapped in Payload JSON or bare. Either way, ios_receipt
			// ends up holding the receipt text.
			if(receipt.Contains("Payload"))
			{
				productString = JsonReader.Deserialize<c_Iap>(receipt);
				ios_receipt = productString.Payload;
			}
			else
			{
				ios_receipt = receipt;
			}
			
			// Text without both braces is passed unchanged.
			if ( ( ios_receipt.IndexOf("{")> -1 ) && ( ios_receipt.IndexOf("}")> -1 ) )	//json 포멧 데이터가 들어왔으면 base64 인코딩 필수!!!
			{
				byte[] toEncodeAsBytes  = System.Text.Encoding.UTF8.GetBytes(ios_receipt);
				ios_receipt = System.Convert.ToBase64String(toEncodeAsBytes);
			}
			
			string product_code = e.purchasedProduct.definition.id;
			string receipt_data = ios_receipt;
			
			
			Protocol_m_json_buy_credit.Request(sProductName, Protocol_m_json_buy_credit_Complete, hID, null, null, product_code, receipt_data, string.Empty, false);
		}
	}

	public void OnPurchaseFailed( PurchaseFailureReason reason )
	{
		// Hides the loading screen shown by Buy_EventProduct so the player is not left on it.
		Core.sceneManager.HideLoadingScene();

		Debug.Log( reason.ToString() );
	}

	public void Buy_EventProduct()
	{
		if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			Core.sceneManager.ShowLoadingScene();

			IAPManager.Instance.BuyProduct(sProductName, OnPurchaseSuccess, OnPurchaseFailed);
		}
		else
		{
			// With no verified connection, every popup closes and the connection-lost popup opens
			// with its button turned off.
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	
	public void Protocol_m_json_buy_credit_Complete(JSON_Buy_Credit cData)
	{
		Debug.LogFormat("Protocol_m_json_buy_credit_Complete : {0}", cData.verified );

		// Only "1" grants the item and consumes the pending purchase. Any other value leaves it
		// recorded, but the steps below still run.
		if(cData.verified == "1")
		{
			AppsFlyerReporter.ReportPurchaseResult(lastPurchaseEvent, 1);

			GameEventManager.Instance.PurchaseItem(true);

			PurchaseConsumeManager.Instance.ConsumeItem(nProductID.ToString());

			FacebookAppEventManager.AppEvent_Purchase(sProductName,"recieve_item","normal_recieved");
		}
		
		// The credit value from the server is saved locally whether or not the purchase was
		// verified.
		if(cData.myinfo.fb_credit != null && cData.myinfo.fb_credit.Length > 0)
		{
			USER_INFO my_info = LocalDataManager.Load_USER_INFO();
			my_info.fb_credit = cData.myinfo.fb_credit;
			LocalDataManager.Save_USER_INFO(my_info);
		}

		Core.sceneManager.HideLoadingScene();
		
		// The effect plays only in GamePlay or WorldMap. In any other scene
		// PurchaseSuccessEffectEventEnd is never called, so the popups stay open.
		if(Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
		{
			Core.sceneManager.gamePlay.gamePlay_UIEffectManager.CreateUIEffect(
				honeyEffectStartPoint.position,
				WorldMapEffectManager.EffectType.EffectType_Honey,
				3,
				PurchaseSuccessEffectEventEnd
				);
			
			GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().inGame_PopupItem.SetTopUIText();
		}
		else if(Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
		{
			Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect(
				honeyEffectStartPoint.position,
				WorldMapEffectManager.EffectType.EffectType_Honey,
				3,
				PurchaseSuccessEffectEventEnd
				);
			
			GameObject.Find("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap>().Reset();
		}
	}

	public void PurchaseSuccessEffectEventEnd()
	{
		Debug.Log("PurchaseSuccessEffectEventEnd");
		// Resets the event button's state before closing every popup, this one included.
		FindObjectOfType<Btn_DefaultEvent>().DisableEventState();

		Core.popupManager.TurnOffAll();
	}
}

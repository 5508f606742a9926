/*
 * Sells honey packs in a store popup. Force_Start fills five amount and price labels from local
 * price data and shows an ad-free message to users who have not paid. Each Buy_Honehy_n button
 * records its effect start point and product id, then starts a store purchase. OnPurchaseSuccess
 * pulls the receipt out in a form that depends on the store and sends it to the server.
 * Protocol_m_json_buy_credit_Complete then consumes the pending item, saves returned credit and
 * plays a honey effect, reading the fields the buy call and the success callback set, so calls
 * must come in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using JsonFx.Json;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Popup_Honey_Store : MonoBehaviour
{
	public Transform honeyEffectStartPoint_1;
	public Transform honeyEffectStartPoint_2;
	public Transform honeyEffectStartPoint_3;
	public Transform honeyEffectStartPoint_4;
	public Transform honeyEffectStartPoint_5;
	/// <summary>
	/// Assigned by each Buy_Honehy_n and read only in the server completion, where its position
	/// becomes the origin of the honey effect.
	/// </summary>
	public Transform honeyEffectStartPoint_selected;

	public tk2dTextMesh get_honey_1;
	public tk2dTextMesh get_honey_2;
	public tk2dTextMesh get_honey_3;
	public tk2dTextMesh get_honey_4;
	public tk2dTextMesh get_honey_5;
	public tk2dTextMesh cost_honey_1;
	public tk2dTextMesh cost_honey_2;
	public tk2dTextMesh cost_honey_3;
	public tk2dTextMesh cost_honey_4;
	public tk2dTextMesh cost_honey_5;

	/// <summary>
	/// Product id of the most recent buy. It is sent with the server request and used to find the
	/// HID when consuming, so a second buy before completion replaces it.
	/// </summary>
	private string		buyingItemID;
	/// <summary>
	/// Kept from the success callback so a verified server result can report this purchase to
	/// AppsFlyer.
	/// </summary>
	PurchaseEventArgs lastPurchaseEvent;

	public GameObject prefADFreeMessage;
	private GameObject goADFreeMessage;

	void Start ()
	{
	}
	/// <summary>
	/// Start is empty, so the labels and ad-free message appear only after this is called; calling
	/// it again reloads labels without creating a second message.
	/// </summary>
	public void Force_Start()
	{
		// The goADFreeMessage null check makes the instantiation happen once; it is parented at
		// local z = -1.
		if (ADConditionManager.Instance.isPayedUser == false && prefADFreeMessage != null && goADFreeMessage == null)
		{
			goADFreeMessage = GameObject.Instantiate(prefADFreeMessage) as GameObject;
			goADFreeMessage.transform.parent = this.transform;
			goADFreeMessage.transform.localPosition = new Vector3(0, 0, -1);
			goADFreeMessage.SetActive(true);
		}
		
		// Hides an existing message once the user has become a paying user since it was created.
		if(goADFreeMessage != null && ADConditionManager.Instance.isPayedUser == true)
		{
			goADFreeMessage.SetActive(false);
		}
		
		
		DorteRia.LocalData.SPEC_HONEY_PRICE mDBData_SHP = DorteRia.LocalData.LocalDataManager.Load_SPEC_HONEY_PRICE();
		
		// Keys are read as 1..Count, so the dictionary must hold contiguous keys from 1 or the
		// lookup throws; entries past 5 have no label and are skipped.
		for (int i = 1; i <= mDBData_SHP.SPEC_HONEY_PRICE_Dic.Count; i++) {
			if (i == 1){
				if (StaticSet.IS_LOG) {
					Debug.Log("Honey ID = " + mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].hid);
				}
				get_honey_1.text = mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].honey;
				// A price value of 1.99 is shown as "$ 1.99 USD"; the text is fixed to USD
				// whatever store currency is used.
				cost_honey_1.text = "$ "+mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].price + " USD";

			}else if (i == 2)
			{
				if (StaticSet.IS_LOG) {
					Debug.Log ("Honey ID = " + mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].hid);
				}
				get_honey_2.text = mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].honey;
				cost_honey_2.text = "$ "+mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].price + " USD";

			}else if (i == 3)
			{
				if (StaticSet.IS_LOG) {
					Debug.Log("Honey ID = " + mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].hid);
				}
				get_honey_3.text = mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].honey;
				cost_honey_3.text =  "$ "+mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].price + " USD";
			}else if (i == 4)
			{
				if (StaticSet.IS_LOG) {
					Debug.Log ("Honey ID = " + mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].hid);
				}
				get_honey_4.text = mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].honey;
				cost_honey_4.text = "$ "+mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].price + " USD";
			}
			else if (i == 5)
			{
				if (StaticSet.IS_LOG) {
					Debug.Log ("Honey ID = " + mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].hid);
				}
				get_honey_5.text = mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].honey;
				cost_honey_5.text = "$ "+mDBData_SHP.SPEC_HONEY_PRICE_Dic[i].price + " USD";
			}
			
		}
	}
	public void OnPurchaseSuccess(string hID, PurchaseEventArgs e)
	{
		UnityEngine.Debug.Log("OnPurchaseSuccess / hID / "+hID);

		lastPurchaseEvent = e;       
		// Registers the purchase as pending under category "honey" before server verification; the
		// completion consumes it.
		PurchaseConsumeManager.Instance.AddPurchaseItem(hID, e, "honey" ); 

		if(Application.platform == RuntimePlatform.Android)
		{

			// The runtime check picks Android, while BuildSet decides which Android store format
			// the receipt has.
			if( BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
			{
				// The receipt's Payload is itself a JSON string, so it is parsed a second time to
				// reach the signed json data and its signature.
				Dictionary<string, object> decode_for_str = JsonReader.Deserialize(e.purchasedProduct.receipt) as Dictionary<string, object>;
				Dictionary<string, object> decode_for_str2 = JsonReader.Deserialize( decode_for_str["Payload"] as string ) as Dictionary<string, object>;
				
				string	_rawStr = decode_for_str2["json"] as string;
				string	_signStr = decode_for_str2["signature"] as string;				
				
				Protocol_m_json_buy_credit.Request(buyingItemID, Protocol_m_json_buy_credit_Complete, hID, _signStr, _rawStr );
			}
			else if( BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon )
			{
				Dictionary<string, object> decode_for_str = JsonReader.Deserialize(e.purchasedProduct.receipt) as Dictionary<string, object>;
				// The Amazon Payload goes to the server as is, without the signature or raw-json
				// arguments used for Google.
				string	amz_receipt = decode_for_str["Payload"] as string;
				UnityEngine.Debug.Log("amz_receipt received");

				Protocol_m_json_buy_credit.Request(buyingItemID, Protocol_m_json_buy_credit_Complete, hID, amz_receipt);
			}
		}		
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string ios_receipt;
			string receipt2 = e.purchasedProduct.receipt;
			UnityEngine.Debug.Log("OnPurchaseSuccess / IPhonePlayer / ios_receipt2 received");
			c_Iap mc_Iap=null;
			// A receipt wrapped in a JSON object with Payload is unwrapped; otherwise the whole
			// string is taken as the receipt.
			if( receipt2.Contains( "Payload" ) )
			{
				mc_Iap = JsonReader.Deserialize<c_Iap>(receipt2);
				ios_receipt = mc_Iap.Payload;
				
			}else{
				ios_receipt = receipt2;
			}
			// A receipt holding both braces is taken as plain JSON and Base64-encoded from its
			// UTF-8 bytes; others are assumed to be encoded already and pass through.
			if( ios_receipt.IndexOf("{") > -1 && ios_receipt.IndexOf("}") > -1 )
			{
				byte[] encbuff = System.Text.Encoding.UTF8.GetBytes (ios_receipt);
				ios_receipt = Convert.ToBase64String (encbuff);
			}			
			string productID = e.purchasedProduct.definition.id;
			string data_rawstr = ios_receipt;
			// The signature and raw-json slots are null on iOS; the product id and receipt go in
			// the later parameters instead.
			Protocol_m_json_buy_credit.Request(buyingItemID, Protocol_m_json_buy_credit_Complete, hID, null, null, productID , data_rawstr );	
		}
	}
	
	public void OnPurchaseFailed(PurchaseFailureReason reason)
	{
		UnityEngine.Debug.Log(reason.ToString());

		// Only hides the loading scene; no server request is made and buyingItemID keeps its
		// value.
		Core.sceneManager.HideLoadingScene ();  
	}

	public void Buy_Honehy_1() {
		
		// A purchase starts only when the reachability verifier reports a verified connection;
		// otherwise every popup closes and the connect-lost popup opens with its button turned
		// off.
		if(Buggle2.GameStart.GameStart.Instance( ).mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			honeyEffectStartPoint_selected = honeyEffectStartPoint_1;
			buyingItemID = "honey_10";
			
			// The success and failure callbacks are methods of this instance, so the popup must
			// still exist when the store answers.
			MonoSingleton<IAPManager>.Instance.BuyProduct( buyingItemID , OnPurchaseSuccess, OnPurchaseFailed );
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	
	public void Buy_Honehy_2() {
		if(Buggle2.GameStart.GameStart.Instance( ).mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			honeyEffectStartPoint_selected = honeyEffectStartPoint_2;
			buyingItemID = "honey_50";
			MonoSingleton<IAPManager>.Instance.BuyProduct( buyingItemID , OnPurchaseSuccess, OnPurchaseFailed );
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	
	public void Buy_Honehy_3() {
		if(Buggle2.GameStart.GameStart.Instance( ).mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			honeyEffectStartPoint_selected = honeyEffectStartPoint_3;
			buyingItemID = "honey_110";
			
			MonoSingleton<IAPManager>.Instance.BuyProduct( buyingItemID , OnPurchaseSuccess, OnPurchaseFailed );
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	
	public void Buy_Honehy_4(){
		if(Buggle2.GameStart.GameStart.Instance( ).mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			honeyEffectStartPoint_selected = honeyEffectStartPoint_4;
			buyingItemID = "honey_170";
			MonoSingleton<IAPManager>.Instance.BuyProduct( buyingItemID , OnPurchaseSuccess, OnPurchaseFailed );
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	
	public void Buy_Honehy_5(){
		if(Buggle2.GameStart.GameStart.Instance( ).mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			honeyEffectStartPoint_selected = honeyEffectStartPoint_5;
			buyingItemID = "honey_235";
			MonoSingleton<IAPManager>.Instance.BuyProduct( buyingItemID , OnPurchaseSuccess, OnPurchaseFailed );
		}
		else
		{
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
		}
	}
	

	/// <summary>
	/// Called by the server request started in OnPurchaseSuccess.
	/// </summary>
	public void Protocol_m_json_buy_credit_Complete( JSON_Buy_Credit cData ){
		
		UnityEngine.Debug.Log("Protocol_m_json_buy_credit_Complete ");
		
		// verified is compared as the string "1"; only verified purchases are reported to
		// analytics, but consuming and the credit update run in either case.
		if( cData.verified == "1" )
		{
			AppsFlyerReporter.ReportPurchaseResult(lastPurchaseEvent, 1);
			FacebookAppEventManager.AppEvent_Purchase(buyingItemID, "recieve_item","normal_recieved");
		}

		// The HID is looked up from buyingItemID, so this relies on no other buy having changed
		// that field since the request went out.
		PurchaseConsumeManager.Instance.ConsumeItem(MonoSingleton<IAPManager>.Instance.GetHID(buyingItemID).ToString()); 

		// The saved credit is overwritten only when the server returns a non-empty value.
		if( cData.myinfo.fb_credit !=null && cData.myinfo.fb_credit.Length > 0 )
		{
			DorteRia.LocalData.USER_INFO m_UserInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
			m_UserInfo.fb_credit = cData.myinfo.fb_credit;
			DorteRia.LocalData.LocalDataManager.Save_USER_INFO(m_UserInfo);
		}
		
		Core.sceneManager.HideLoadingScene ();
		
		// In gameplay or on the world map the effect starts at the chosen button and the displayed
		// totals refresh; in any other scene only the loading screen is hidden.
		if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay) {
			Core.sceneManager.gamePlay.gamePlay_UIEffectManager.CreateUIEffect( honeyEffectStartPoint_selected.position, WorldMapEffectManager.EffectType.EffectType_Honey, 3, null);
			
			GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().inGame_PopupItem.SetTopUIText();
		}
		else if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap) {
			Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect( honeyEffectStartPoint_selected.position, WorldMapEffectManager.EffectType.EffectType_Honey, 3, null);
			
			GameObject.Find("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap>().Reset();
		}
	}
}

/// <summary>
/// Plain container for the json, developerPayload and signature fields of an Android receipt.
/// </summary>
public class Data_AndroidInApp
{
	public string json;
	public string developerPayload;
	public string signature;
}

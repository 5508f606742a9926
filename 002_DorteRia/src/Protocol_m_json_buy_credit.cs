/*
 * Sends an in-app purchase to the server for verification and hands the parsed reply to the
 * caller. Request logs a purchase event, shows the loading scene, stores the callback in a static
 * field and adds platform-specific receipt fields. Response parses the reply and invokes whichever
 * callback was stored last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class Protocol_m_json_buy_credit
{
	public static Action<JSON_Buy_Credit> OnCallBack;

	public static void Request(string productID, Action<JSON_Buy_Credit> callBack, string hid, string signature, string signed_data = null, string iap_item = null, string receipt = null, string buy_type = "", bool isRetry = false)
	{
		// Retries are logged under a separate event label from first attempts.
		if (isRetry)
		{
			FacebookAppEventManager.AppEvent_Purchase(productID, "request_unconsumed_item", buy_type.ToString());
		}
		else
		{
			FacebookAppEventManager.AppEvent_Purchase(productID, "request_item", buy_type.ToString());
		}
		Core.sceneManager.ShowLoadingScene();
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log(" Protocol_m_json_buy_credit / Request()");
		}
		// Each call overwrites the static callback, so overlapping purchases all report to the
		// latest caller.
		Protocol_m_json_buy_credit.OnCallBack = callBack;
		Data_Network data_Network = new Data_Network();
		data_Network.mReservationType = ReservationType.Direct;
		data_Network.Url = BuildSet.ServerURL + "m_json_buy_credit.php";
		data_Network.ResponseCallBack = "Protocol_m_json_buy_credit";
		data_Network.Properties = new Dictionary<string, string>();
		NetworkManager.SetDefaultInfo(data_Network, true);
		// An empty buy_type is sent as honey, but the purchase event above was already logged with
		// the empty value.
		if (buy_type == string.Empty)
		{
			buy_type = "honey";
		}
		data_Network.Properties.Add("buy_type", buy_type);
		data_Network.Properties.Add("hid", hid);
		data_Network.Properties.Add("is_retry", isRetry ? "1" : "0");
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("hid = " + hid);
		}
		// iOS sends iap_item and receipt; Android sends signature plus signed_data for the android
		// build type, or signature alone for amazon; other platforms send none of these.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			data_Network.Properties.Add("iap_item", iap_item);
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				Debug.Log("iap_item = " + iap_item);
			}
			data_Network.Properties.Add("receipt", receipt);
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				Debug.Log("receipt = " + receipt);
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
			{
				data_Network.Properties.Add("signature", signature);
				if (StaticSet.IS_LOG_PROTOCOL)
				{
					Debug.Log("signature = " + signature);
				}
				data_Network.Properties.Add("signed_data", signed_data);
				if (StaticSet.IS_LOG_PROTOCOL)
				{
					Debug.Log("signed_data = " + signed_data);
				}
			}
			else if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
			{
				data_Network.Properties.Add("signature", signature);
				if (StaticSet.IS_LOG_PROTOCOL)
				{
					Debug.Log("signature = " + signature);
				}
			}
		}
		UnityEngine.GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);
	}

	public static void Response(string resData)
	{
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_buy_credit / Response() / " + resData);
		}
		JSON_Buy_Credit jSON_Buy_Credit = JsonReader.Deserialize<JSON_Buy_Credit>(resData);
		// When no callback is stored, the reply is parsed and then dropped.
		if (Protocol_m_json_buy_credit.OnCallBack != null)
		{
			Protocol_m_json_buy_credit.OnCallBack.Invoke(jSON_Buy_Credit);
		}
	}
}

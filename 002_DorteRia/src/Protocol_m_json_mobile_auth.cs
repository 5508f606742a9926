/*
 * Authenticates the device with the game server and decides what to fetch next. Request clears the
 * stored signed key, records whether social login should follow, and builds a reserved request
 * carrying advertising, device, platform, version and bundle fields. It queues that request only
 * when connectivity is verified. Response reads the reply, stores the signed key and the
 * first-login flag, then compares each server data version with the locally saved one. Tables that
 * are newer on the server are collected with their old local version. The local record is then
 * updated before either social login or the schema data request starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorteRia.LocalData;
using Buggle2.GameStart;

public class Protocol_m_json_mobile_auth : MonoBehaviour
{
	public class JSON_Mobile_Auth
	{
		public Protocol_m_json_mobile_auth.Mobile_Auth ca_mobile_auth;
		/// <summary>
		/// Each row is read as a table name at index 0 and a numeric version string at index 1, for
		/// example {"spec_item_m","7"}.
		/// </summary>
		public String[][] data_version_info;
		
		/// <summary>
		/// When present, this is converted with Convert.ToInt32, so a non-numeric value throws.
		/// </summary>
		public String network_result;

		public String ca_command;

		/// <summary>
		/// Only the exact string "1" counts as a first login; any other value, or null, means
		/// false.
		/// </summary>
		public String is_first_login;
	}

	public class Mobile_Auth {
		public String signed_key;
	}
	
    /// <summary>
    /// This static flag is set by Request and read later by Response to choose the next step, so a
    /// second Request made before the reply arrives overwrites it.
    /// </summary>
    public static bool Call_Protocol_m_json_fb_login = false;

	public static void Request(bool forReset, bool _Call_Protocol_m_json_fb_login)
	{
		if(StaticSet.IS_LOG_PROTOCOL)
			Debug.Log ("Protocol_m_json_mobile_auth / Request()");
		
		// Until Response stores a new key, Signed_Key stays null, including when the request below
		// is never queued.
		NetworkManager.Signed_Key = null;
		
		Call_Protocol_m_json_fb_login = _Call_Protocol_m_json_fb_login;
		if(_Call_Protocol_m_json_fb_login)
		{
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log ("Protocol_m_json_mobile_auth / GameStartDatas.isFirstLoading = true");
			GameStartDatas.isFirstLoading = true;
		}
		
		Data_Network aData = new Data_Network();
		
		aData.mReservationType = ReservationType.Reservation;
		
		aData.Url = BuildSet.ServerURL + "m_json_auth.php";
		
		aData.ResponseCallBack = "Protocol_m_json_mobile_auth";
		aData.Properties = new Dictionary<string, string>();
		
		// The ad_id field is left out entirely rather than sent empty.
		if(!String.IsNullOrEmpty (DorteRia.Global.GlobalVariable.c_gv.AdvertisingID))
		{
			aData.Properties.Add( "ad_id", DorteRia.Global.GlobalVariable.c_gv.AdvertisingID);
		}
		
		String uuid = null;
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			uuid = GameStart.Instance().mDorteRiaIOSManager.IOS_GetUUID();
		} 
		else 
		{
			uuid = SystemInfo.deviceUniqueIdentifier;
		}
		if(StaticSet.IS_LOG_PROTOCOL)
			Debug.Log ("Protocol_m_json_mobile_auth / uuid : " + uuid);
		aData.Properties.Add ("device_id", uuid);
		
		String device = StaticSet.GetPlatformString();
		aData.Properties.Add("device",device);
		
		aData.Properties.Add("userversion", StaticSet.AppVer);
		
		aData.Properties.Add("bundle_id", Application.bundleIdentifier);
		
		// Without verified connectivity the request is built but dropped, so Response never runs.
		if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			if (forReset)
				GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_FirstNetworkData(aData);
			else
				GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(aData);		

		}			
	}

	public static void Response(string resData)
	{
		if(StaticSet.IS_LOG_PROTOCOL)
			Debug.Log ("Protocol_m_json_mobile_auth / Response() / resData :" + resData);

		JSON_Mobile_Auth cData = JsonFx.Json.JsonReader.Deserialize<JSON_Mobile_Auth>(resData);
		
		if(StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log ("Protocol_m_json_mobile_auth / cData : " + cData.ca_command + ", " + cData.ca_mobile_auth + ", " + cData.data_version_info);
		}


		// If the reply has no ca_mobile_auth object, this dereference throws.
		NetworkManager.Signed_Key = cData.ca_mobile_auth.signed_key;
				
		NetworkManager.IsFirstLogin = cData.is_first_login == "1" ? true : false;
		
		DATA_VERSION_INFO dvInfo = LocalDataManager.Load_DATA_VERSION_INFO();
		Dictionary<string,int> sendJsonData = new Dictionary<string, int>();
		if(StaticSet.IS_LOG_PROTOCOL)
			Debug.Log ("Protocol_m_json_mobile_auth / dvInfo : " + dvInfo.spec_option + "/" + dvInfo.spec_game_map_m + "/" + dvInfo.spec_game_zone + "/" + dvInfo.spec_honey_price + "/" + dvInfo.spec_item);
		// The inner loop breaks after j = 0, so each row is checked once, and all eleven names are
		// tried against it.
		for(int i=0 ; i<cData.data_version_info.Length ; i ++)
		{
			for(int j=0 ; j<cData.data_version_info[i].Length ; j ++)
			{
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_option", dvInfo.spec_option);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_game_map_m", dvInfo.spec_game_map_m);
				// Some server names differ from the local fields: spec_game_zone_m maps to
				// spec_game_zone, spec_item_m to spec_item, and spec_daily_reward_m to
				// spec_daily_reward.
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_game_zone_m", dvInfo.spec_game_zone);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_honey_price", dvInfo.spec_honey_price);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_item_m", dvInfo.spec_item);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_daily_reward_m", dvInfo.spec_daily_reward);
				
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_pet_m", dvInfo.spec_pet_m);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_pet_level_m", dvInfo.spec_pet_level_m);
				
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_package_price_m", dvInfo.spec_package_price_m);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_package_item_m", dvInfo.spec_package_item_m);
				SetJsonDataForNetworVersion(cData, i, j, dvInfo, sendJsonData, "spec_item_price_m", dvInfo.spec_item_price_m);
				
				break;
			}
		}
		
		// This saves the record after every row has been compared, so it holds the server versions
		// that were found to be newer.
		LocalDataManager.Pre_Save_DATA_VERSION_INFO(dvInfo);
		
		if( cData.network_result != null )
		{
			NetworkManager.SaveNetworkOrder( Convert.ToInt32(cData.network_result) );
		}
						
		
		// On the social-login path, sendJsonData is discarded and the schema request is not made
		// here.
		if( Call_Protocol_m_json_fb_login )
		{
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log ("all_Protocol_m_json_fb_login == true");
			Protocol_m_json_fb_login.Request();
		}
		else
		{
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log ("all_Protocol_m_json_fb_login == false");
			
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log ("just before Protocol_m_json_schema_data.Request : sendJsonData" + sendJsonData);
			// For example, local spec_item 3 and server spec_item_m 5 produce {"spec_item_m":3};
			// with nothing newer, an empty object is sent.
			Protocol_m_json_schema_data.Request(1, JsonFx.Json.JsonWriter.Serialize(sendJsonData));
		}	
	}
	
	/// <summary>
	/// When row i names this table and its version is greater than localVer, records name →
	/// localVer and writes the server version into dvInfo. Equal or older versions change nothing.
	/// A row with no index 1 throws IndexOutOfRangeException, and two newer rows with the same name
	/// make Dictionary.Add throw.
	/// </summary>
	static void SetJsonDataForNetworVersion(JSON_Mobile_Auth cData, int i, int j, DATA_VERSION_INFO dvInfo, Dictionary<string,int> sendJsonData, String name, int localVer)
	{
		if( cData.data_version_info[i][j].Equals(name) )
		{
			int versionTmp = Convert.ToInt32(cData.data_version_info[i][j+1]);
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log ("localVer // "+localVer+"/ versionTmp // " + versionTmp);
			if(localVer < versionTmp)
			{
				if(StaticSet.IS_LOG_PROTOCOL)
					Debug.Log ("localVer // "+localVer);
				// The old local version is sent, not the new one, so the server gets the version
				// the client still holds.
				sendJsonData.Add(name, localVer);

				if(name.Equals("spec_option"))
				{
					dvInfo.spec_option = versionTmp;
					// Only a spec_option bump also saves true under KeyName_NEED_UPDATE_NOTICE.
					ES2.Save<bool>(true, DefineKey.KeyName_NEED_UPDATE_NOTICE);
				}
				else if(name.Equals("spec_game_map_m"))
				{
					dvInfo.spec_game_map_m = versionTmp;
				}
				else if(name.Equals("spec_game_zone_m"))
				{
					dvInfo.spec_game_zone = versionTmp;
				}
				else if(name.Equals("spec_honey_price"))
				{
					dvInfo.spec_honey_price = versionTmp;
				}
				else if(name.Equals("spec_item_m"))
				{
					dvInfo.spec_item = versionTmp;
				}
				else if(name.Equals("spec_daily_reward_m"))
				{
					dvInfo.spec_daily_reward = versionTmp;
				}
				else if(name.Equals("spec_pet_m"))
				{
					dvInfo.spec_pet_m = versionTmp;
				}
				else if(name.Equals("spec_pet_level_m"))
				{
					dvInfo.spec_pet_level_m = versionTmp;
				}
				else if(name.Equals("spec_package_price_m"))
				{
					dvInfo.spec_package_price_m = versionTmp;
				}
				else if(name.Equals("spec_package_item_m"))
				{
					dvInfo.spec_package_item_m = versionTmp;
				}
				else if(name.Equals("spec_item_price_m"))
				{
					dvInfo.spec_item_price_m = versionTmp;
				}

			}
		}
	}
}

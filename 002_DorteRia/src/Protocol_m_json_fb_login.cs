/*
 * Sends an FB login call and records the result locally. Request queues a reservation request that
 * carries only the default fields. Response writes the raw reply to a DataForCheck folder in the
 * Windows editor, parses it as JSON_FB_Login, and saves login flags with ES2. It then always
 * requests mobile auth.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using JsonFx.Json;

using Facebook.Unity;
using Buggle2.GameStart;

public class Protocol_m_json_fb_login {
	
	public Protocol_m_json_fb_login () {
	}
	
	public static void Request () {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_fb_login / Request()"); }

		Data_Network data_Network = new Data_Network();
		data_Network.mReservationType = ReservationType.Reservation;
		data_Network.Url = BuildSet.ServerURL + "m_json_fb_login.php";
		data_Network.ResponseCallBack = "Protocol_m_json_fb_login";

		data_Network.Properties = new Dictionary<string, string>();
		NetworkManager.SetDefaultInfo(data_Network, true);
					
		GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);

	}
 
	public static void Response (string resData) {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_fb_login / Response() / resData : " + resData); }

		if(Application.platform == RuntimePlatform.WindowsEditor){
					// Maps the Assets path to a sibling folder; for example, /proj/Assets becomes
					// /proj/DataForCheck, which Create makes if it is absent.
					string path = Application.dataPath.Replace("/Assets", "/DataForCheck");
					System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
					directoryInfo.Create ();
					NetworkManager.WriteTextToFile(path + "/" + "Protocol_m_json_fb_login", resData);			
		}
		
		JSON_FB_Login cData = JsonFx.Json.JsonReader.Deserialize<JSON_FB_Login>(resData);
		
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("cData.network_result : " + cData.network_result); }
		
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("cData.state : " + cData.state); }

		// Only a state of exactly "success" sets both flags true and stores the current access
		// token's user id. Any other state, null included, sets both false and leaves any earlier
		// FACEBOOK_ID in place.
		if(cData.state == "success"){
				ES2.Save(true, "IS_FB_LOGIN_SUCCESS");
				ES2.Save(true, "NEED_RESET_AFTER_LOGIN");
				ES2.Save(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, "FACEBOOK_ID");
		}else{
			ES2.Save(false, "IS_FB_LOGIN_SUCCESS");
			ES2.Save(false, "NEED_RESET_AFTER_LOGIN");
		}
		
		// Runs whatever the state, so every login reply is followed by a mobile-auth request.
		Protocol_m_json_mobile_auth.Request(false, false);
	}

}

public class JSON_FB_Login {

    public string state;
    public string network_result;
    public string ca_command;
}

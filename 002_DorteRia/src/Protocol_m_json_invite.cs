/*
 * Queues an invitation request to m_json_invite.php carrying the given ids and parses a JSON reply
 * into JSON_Invite. When the Facebook SDK reports no logged-in user, Request sends nothing and at
 * most writes a log line.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using JsonFx.Json;

/**
     * @file	Protocol_m_json_invite.cs
     * @brief	request, response for m_json_invite
     * @details	inviting its friends who not install appLication
     */

public class Protocol_m_json_invite : MonoBehaviour
{
		public static void Request (string _ids)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_invite / Request()");
				}

				if (Facebook.Unity.FB.IsLoggedIn == true) {

						Data_Network data = new Data_Network ();
						data.mReservationType = ReservationType.Reservation;

						data.Url = BuildSet.ServerURL + "m_json_invite.php";
						data.ResponseCallBack = "Protocol_m_json_invite";

						data.Properties = new Dictionary<string, string> ();
                                        
						NetworkManager.SetDefaultInfo (data, true);
                                        
						// _ids is sent as one string value, so the caller must join several friend
						// ids before calling.
						data.Properties.Add ("ids", _ids);
                                        
						GameObject.Find ("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (data);
				} else {
						if (StaticSet.IS_LOG_NETWORK == true) {
								Debug.Log (" Local user, but Protocol_m_json_invite is called");
						}
				}
		}


		public static void Response (string resData)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_invite / Response() / resData // " + resData);
				}
                
				// Editor-only copy of the reply for inspection, written under DataForCheck next to
				// the Assets folder.
				if (Application.platform == RuntimePlatform.OSXEditor) {
						string dataPath_tmp = Application.dataPath.Replace ("/Assets", "/DataForCheck");
						DirectoryInfo dri = new DirectoryInfo (dataPath_tmp);
						dri.Create ();
                                        
						NetworkManager.WriteTextToFile (dataPath_tmp + "/Protocol_m_json_invite", resData);
				}

				JSON_Invite p_jsonFormat = JsonReader.Deserialize<JSON_Invite>(resData);
		}
}

/// <summary>
/// Field names match the reply's JSON keys, because JsonReader maps keys to public fields by name.
/// </summary>
public class JSON_Invite
{
		public string network_result;
		public string ca_command;
}

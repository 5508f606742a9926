/*
 * Queues a gift request to the server script m_json_gift_send.php and parses a JSON reply text
 * into JSON_Gift_Send. Request runs only while the Facebook SDK reports a logged-in user. Before
 * queuing, it lowers the world-map message count and refreshes the badge if the world map is the
 * current scene. The string constants are the values for the action_type and send_type fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using JsonFx.Json;

/**
     * @file	Protocol_m_json_gift_send.cs
     * @brief	request, response for m_json_gift_send
     * @details	sending gift to friends
     */

public class Protocol_m_json_gift_send : MonoBehaviour
{
		/// <summary>
		/// Values for the actionType argument of Request; the three constants below are for
		/// sendType.
		/// </summary>
		public static readonly string ActionType_Request = "req";
		public static readonly string ActionType_Send = "send";

		public static readonly string SendType_Heart = "heart";
		public static readonly string SendType_Ticket = "ticket";
		public static readonly string SendType_Key = "key";

		/// <summary>
		/// The message count is lowered when the request is queued, not when a reply arrives, and
		/// Response never restores it.
		/// </summary>
		public static void Request (string s_uid, string actionType, string sendType)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_gift_send / Request()");
				}
                                
				if (Facebook.Unity.FB.IsLoggedIn == true) {
						GameUtilsForWorldMap.SubtractMessageCount ();
						if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap) {
								Core.sceneManager.worldMap.SetBadgeCount ();
						}
                                        
						Data_Network data = new Data_Network ();
						data.mReservationType = ReservationType.Reservation;
                                        
						data.Url = BuildSet.ServerURL + "m_json_gift_send.php";
						data.ResponseCallBack = "Protocol_m_json_gift_send";

						data.Properties = new Dictionary<string, string> ();
                                        
						// SetDefaultInfo runs before the gift-specific keys are added;
						// Dictionary.Add throws on a duplicate key, so it must not add any of
						// these three keys.
						NetworkManager.SetDefaultInfo (data, true);
                                        
						data.Properties.Add ("action_type", actionType);
						data.Properties.Add ("send_type", sendType);
						data.Properties.Add ("s_uid", s_uid);
                                        
						GameObject.Find ("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (data);
				} else {
						if (StaticSet.IS_LOG_NETWORK == true) {
								Debug.Log (" Local user, but Protocol_m_json_gift_send is called");
						}
				}
		}

		public static void Response (string resData)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_gift_send / Response() / resData // " + resData);
				}

				// Only in the macOS editor, the raw reply is written to a DataForCheck folder
				// beside Assets; DirectoryInfo.Create does nothing if the folder already exists.
				if (Application.platform == RuntimePlatform.OSXEditor) {
						string dataPath_tmp = Application.dataPath.Replace ("/Assets", "/DataForCheck");
						DirectoryInfo dri = new DirectoryInfo (dataPath_tmp);
						dri.Create ();
                                        
						NetworkManager.WriteTextToFile (dataPath_tmp + "/Protocol_m_json_gift_send", resData);
				}
                                
				JSON_Gift_Send p_jsonFormat = JsonReader.Deserialize<JSON_Gift_Send>(resData);
		}

}

public class JSON_Gift_Send
{
		public string network_result;
		public string ca_command;
		public string[] send_uid;
}

/*
 * Fetches the player's incoming messages from m_json_message.php and hands the parsed reply to the
 * scrollable message-center popup. Request needs both a logged-in Facebook SDK session and an
 * IS_FB_LOGIN_SUCCESS flag saved as true with ES2; a missing flag counts as false. Response hides
 * the loading scene, clears StaticSet.IS_MESSAGE_LOADING and parses the JSON into JSON_Message. It
 * passes the result on only if that popup is still the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using JsonFx.Json;

/**
     * @file	Protocol_m_json_message.cs
     * @brief	request, response for m_json_message
     * @details	geting sendied gifts or invitation message from its friends 
     */

public class Protocol_m_json_message : MonoBehaviour
{
		public static void Request ()
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_game_message / Request()");
				}

				// Checking Exists first means Load is never called for a key that was never saved.
				bool p_is_fb_login_success = false;
				if (ES2.Exists ("IS_FB_LOGIN_SUCCESS") == true) {
						p_is_fb_login_success = ES2.Load<bool> ("IS_FB_LOGIN_SUCCESS");
				}

				if (Facebook.Unity.FB.IsLoggedIn == true
                		&& p_is_fb_login_success == true) {

						Data_Network data = new Data_Network ();
						data.mReservationType = ReservationType.Reservation;

						data.Url = BuildSet.ServerURL + "m_json_message.php";
						data.ResponseCallBack = "Protocol_m_json_message";

						data.Properties = new Dictionary<string, string> ();
                                        
						NetworkManager.SetDefaultInfo (data, true);
                                        
						// No request-specific properties are added, so the request carries only
						// what SetDefaultInfo fills in.
						GameObject.Find ("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (data);

				} else {
						if (StaticSet.IS_LOG_NETWORK == true) {
								Debug.Log (" Local user, but Protocol_m_json_message is called");
						}
				}
		}

		public static void Response (string resData)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_game_message / Response() / resData // " + resData);
				}

				Core.sceneManager.HideLoadingScene (); // kill the spinner

				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_message / Response() / HideLoadingScene");
				}

                
				if (Application.platform == RuntimePlatform.OSXEditor) {
						string dataPath_tmp = Application.dataPath.Replace ("/Assets", "/DataForCheck");
						DirectoryInfo dri = new DirectoryInfo (dataPath_tmp);
						dri.Create ();
                                        
						NetworkManager.WriteTextToFile (dataPath_tmp + "/Protocol_m_json_message", resData);
				}

				// The flag is cleared before parsing, so it is reset even when the popup is no
				// longer showing.
				StaticSet.IS_MESSAGE_LOADING = false;
                
				JSON_Message p_jsonFormat = JsonReader.Deserialize<JSON_Message> (resData);

				// If the player closed or switched popups while waiting, the parsed messages are
				// dropped.
				if (Core.popupManager.currentPopupType == PopupManager.PopupType.MessageCenter_Scrollable) {
						Core.popupManager.messageCenterPopup_Scrollable.GetComponent<Popup_MessageCenter_Scrollable> ().SetPopup (p_jsonFormat);
				}
		}

}

public class JSON_Message
{
		public string network_result;
		public string ca_command;

		/// <summary>
		/// One entry per message, and each entry carries its own send_uid list.
		/// </summary>
		public JSON_Message_Msg[] msg;
}

public class JSON_Message_Msg
{
		public string action;
		public string type;
		public string[] send_uid;
}

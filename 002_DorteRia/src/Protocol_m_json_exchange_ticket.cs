/*
 * Sends an item-exchange request for a target and applies the server's reply to saved player data.
 * Request posts gid, target_type, target_id and an optional action through the NetworkManager
 * object in the scene, and keeps target_id in a static field. Response parses the reply: a result
 * of "-1" or "0" only switches popups and returns. Any other reply overwrites saved USER_INFO
 * fields, stores a game-zone entry under the remembered target id, can unlock a world-map stage,
 * and records a bought pet. The game-zone key comes from the latest Request, or 0 if Request has
 * not run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using DorteRia.LocalData;
using JsonFx.Json;


public class Protocol_m_json_exchange_ticket 
{
		/// <summary>
		/// Shared between Request and Response: Request sets it and Response uses it as the
		/// USER_GAME_ZONE key, so the value from the most recent Request is the one used.
		/// </summary>
		private static int temp_target_id;
		
		public Protocol_m_json_exchange_ticket ()
		{
		
		}
	
		/// <summary>
		/// target_id must be integer text, because it is parsed below; action defaults to empty,
		/// and only a non-empty action is added to the request.
		/// </summary>
		public static void Request (string target_type , string target_id , string action = "")
		{
				if (StaticSet.IS_LOG_PROTOCOL) {
						Debug.Log ("Protocol_m_json_exchange_ticket / Request()");
				}
			
				if (StaticSet.IS_LOG_PROTOCOL) {
						Debug.Log ("target_type / " + target_type + " / target_id / " + target_id + " / action / " + action);
				}

				Data_Network data_Network = new Data_Network ();
				data_Network.mReservationType = ReservationType.Direct;
				data_Network.Url = BuildSet.ServerURL + "m_json_exchange_ticket.php";
				data_Network.ResponseCallBack = "Protocol_m_json_exchange_ticket";

				// Loaded only to supply the gid field and the uid log line; nothing is saved here.
				DorteRia.LocalData.USER_INFO uInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO ();
				data_Network.Properties = new Dictionary<string,string> ();
				NetworkManager.SetDefaultInfo (data_Network, true);

				if(StaticSet.IS_LOG_WORKING){
				Debug.Log(" UID = " +uInfo.uid);
				}
				data_Network.Properties.Add ("gid" , uInfo.gid.ToString ()) ;
				data_Network.Properties.Add ("target_type" , target_type) ;
				data_Network.Properties.Add ("target_id" , target_id) ;

				if (action.Length > 0) {
						data_Network.Properties.Add ("action", action);
				}
		
				// int.Parse throws a FormatException on non-numeric target_id, and this runs
				// before registration, so nothing is sent in that case.
				temp_target_id = int.Parse (target_id);
				// GameObject.Find returns null when no object named NetworkManager exists, and
				// GetComponent then throws, so that object must be in the scene.
				GameObject.Find ("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (data_Network);
		}
	
		public static void Response (string resData)
		{
				Debug.Log ("Protocol_m_json_exchange_ticket / Response() / " + resData);

				JsonReader reader = new JsonReader(resData);
				JSON_Exchange_Honey_Root cData = reader.Deserialize<JSON_Exchange_Honey_Root>();

				Debug.Log ("Protocol_m_json_exchange_ticket / Response() / cData // " + cData);
			
				// A result of "-1" closes every popup first. The token popup opens only when the
				// net status is NetVerified, and the method returns either way without touching
				// saved data.
				if (cData.result != null && cData.result.Equals ("-1")) {
						Debug.Log (cData.result + " / Not enough Ticket");
					 
						GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOffAll ();

						if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified){
								GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOn (PopupManager.PopupType.AskForTokens_Scrollable);
						
								// A logged-in FB session fills the popup with the friend list;
								// otherwise it shows a single user image.
								if(Facebook.Unity.FB.IsLoggedIn){
										GameObject.Find("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetFriendList();
								}else{
										GameObject.Find("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetSingleUserImage();							
								}
						}
				
						return;
				}

				// A result of "0" replaces every open popup with the connection-lost popup and
				// stops before any local data changes.
				if (cData.result != null && cData.result.Equals ("0")) {
						Debug.Log (cData.result + " / Fail to buy pet ");					
						
						GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOffAll ();
						GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOn (PopupManager.PopupType.ConnectLost);
						return;
				}
			
				/* LOCAL USER INFO */
				{
					// Each myinfo field overwrites the saved value only when it is present, so
					// fields missing from the reply keep their stored values. Numeric fields go
					// through int.Parse and must be integer text.
					DorteRia.LocalData.USER_INFO userInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO ();
					
					if (cData.myinfo.uid != null) {
							userInfo.uid = cData.myinfo.uid;
					}				
					
					if (cData.myinfo.gid != null) {
							userInfo.gid = int.Parse (cData.myinfo.gid);
					}
					
					if (cData.myinfo.star_point != null) {
							userInfo.star_point = int.Parse (cData.myinfo.star_point);
					}
					
					if (cData.myinfo.ticket != null) {
							userInfo.ticket = int.Parse(cData.myinfo.ticket);
					}

					if(cData.myinfo.max_heart != null){
							userInfo.max_heart = int.Parse(cData.myinfo.max_heart); 
					}
					
					if (cData.myinfo.fb_credit != null) {
							userInfo.fb_credit = cData.myinfo.fb_credit;
					}
					
					if (cData.myinfo.like_app != null) {
							userInfo.like_app = int.Parse (cData.myinfo.like_app);
					}				
					
					if (cData.myinfo.start_unix_time != null) {
							userInfo.start_unix_time = cData.myinfo.start_unix_time;
					}
					
					DorteRia.LocalData.LocalDataManager.Save_USER_INFO (userInfo);

					// The purchase sound and the text printer reset happen only when the world map
					// is the current scene.
					if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap){
							AudioPlay_Manager.Lobby_PaySuccess();
							Core.sceneManager.worldMap.textPrinterForWorldMap.Reset();
					}

					
					/* LOCAL USER GAME ZONE INFO */
					DorteRia.LocalData.USER_GAME_ZONE userGameZone = DorteRia.LocalData.LocalDataManager.Load_USER_GAME_ZONE ();
					
					// The new item's send_uid array is sized by open_key_cnt. For example,
					// open_key_cnt "3" with key_cnt "3" passes the 3 >= 3 test, sets stage_unlock
					// to "1" and opens the door popup. With key_cnt "2", stage_unlock keeps
					// whatever a new USER_GAME_ZONE_ITEM holds, and that value is still copied to
					// GameStartDatas.
					if (cData.game_zone != null) {
							DorteRia.LocalData.USER_GAME_ZONE_ITEM user_game_zone_item = new DorteRia.LocalData.USER_GAME_ZONE_ITEM ();
							user_game_zone_item.send_uid = new string[int.Parse (cData.game_zone.open_key_cnt)];
							user_game_zone_item.open_key_cnt = cData.game_zone.open_key_cnt;
							user_game_zone_item.key_cnt = cData.game_zone.key_cnt;
							

							if ( int.Parse(user_game_zone_item.key_cnt) >= int.Parse(user_game_zone_item.open_key_cnt)) {
									user_game_zone_item.stage_unlock = "1";
									Core.sceneManager.worldMap.TurnOnDoorPopup();
							}

							GameStartDatas.stage_unlock = user_game_zone_item.stage_unlock;
							
							// Copies at most open_key_cnt uids. With open_key_cnt 3 and five uids
							// in the reply, only the first three are kept; with one uid, slots 1
							// and 2 stay null.
							for (int i = 0; i < user_game_zone_item.send_uid.Length && cData.game_zone.send_uid != null && i < cData.game_zone.send_uid.Length; i++) {
									user_game_zone_item.send_uid [i] = cData.game_zone.send_uid [i];
							}

							// Removing the old entry first turns Add into a replace, because
							// Dictionary.Add throws on an existing key.
							if (userGameZone.USER_GAME_ZONE_Dic.ContainsKey (temp_target_id.ToString ())) {
									userGameZone.USER_GAME_ZONE_Dic.Remove (temp_target_id.ToString ());
							}
							userGameZone.USER_GAME_ZONE_Dic.Add (temp_target_id.ToString(), user_game_zone_item);
							
							if (StaticSet.IS_LOG_PROTOCOL) {
									Debug.Log ("userGameZone.USER_GAME_ZONE_Dic[headmostStage] key_cnt / " + userGameZone.USER_GAME_ZONE_Dic[temp_target_id.ToString() ].key_cnt);
							}
							
							if (StaticSet.IS_LOG_PROTOCOL) {
									Debug.Log ("userGameZone.USER_GAME_ZONE_Dic[headmostStage] freekey_time / " + userGameZone.USER_GAME_ZONE_Dic[temp_target_id.ToString() ].freekey_time);
							}

							if (StaticSet.IS_LOG_PROTOCOL) {
									Debug.Log ("userGameZone.USER_GAME_ZONE_Dic[headmostStage] stage_unlock / " + userGameZone.USER_GAME_ZONE_Dic[temp_target_id.ToString() ].stage_unlock);
							}
							
							DorteRia.LocalData.LocalDataManager.Save_USER_GAME_ZONE (userGameZone);
					}
					
					if (cData.game_zone != null) {
							if (StaticSet.IS_LOG_WORLDMAP) {
									Debug.Log ("cData.game_zone // " + cData.game_zone);
							}
							
							// Result "1" runs the world map's gate-key check and queues a "ck"
							// game-data request for the headmost key stage before unlocking. A
							// missing result still unlocks the stage.
							if (cData.result != null) {
									if (cData.result.Equals ("1")) {
											if (StaticSet.IS_LOG_WORLDMAP) {
													Debug.Log ("Success");
											}
											bool result = Core.sceneManager.worldMap.CheckStageGateKeyCheck();
											DorteRia.LocalData.USER_INFO uInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO ();
											int nextStageGateKeyCheck = GameUtilsForWorldMap.GetHeadmostStageForKey ();
											Debug.Log ("2");
											Protocol_m_json_game_data.RequestWhenGateKeyCheck (nextStageGateKeyCheck.ToString ());

											if (StaticSet.IS_LOG_WORLDMAP) {
													Debug.Log ("Item_Buy_Result / GameStartDatas.stage_unlock // " + GameStartDatas.stage_unlock);
											}
											
											Core.sceneManager.worldMap.UnlockStage ();
									} else if (cData.result.Equals ("0")) {
											if (StaticSet.IS_LOG_WORLDMAP) {
													Debug.Log ("Fail");
											}
									} else if (cData.result.Equals ("-1")) {
											if (StaticSet.IS_LOG_WORLDMAP) {
													Debug.Log ("Not enough honey");
											}
											GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOffAll ();
											GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOn (PopupManager.PopupType.HoneyStore);
									}
							} else {
									if (StaticSet.IS_LOG_WORLDMAP) {
											Debug.Log ("result is null, but unlock stage");
									}
									
									Core.sceneManager.worldMap.UnlockStage ();
							}
					}
					
					// The pet branch acts only when result is "1".
					if (cData.pet != null) {
							if (cData.result != null) {
									if (cData.result.Equals ("1")) {
											Debug.Log (" buy pet successs ! / ticket");

											// The old entry for this p_idx is replaced by one
											// built from the reply, so the saved pet level and
											// free end time always come from the server.
											DorteRia.LocalData.LOCAL_PET local_pet = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET() ;
													
											if(local_pet.LOCAL_PET_Dic.ContainsKey(cData.pet.p_idx) ){																		
													local_pet.LOCAL_PET_Dic.Remove(cData.pet.p_idx);
											}

											
											DorteRia.LocalData.LOCAL_PET_ITEM local_pet_item = new DorteRia.LocalData.LOCAL_PET_ITEM();
											local_pet_item.p_idx = cData.pet.p_idx ;
											local_pet_item.p_lv = cData.pet.p_lv ;
											local_pet_item.free_end_time = cData.pet.free_end_time;																								
										
											local_pet.LOCAL_PET_Dic.Add(local_pet_item.p_idx , local_pet_item);
											
											DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET(local_pet);

											DorteRia.LocalData.USER_PET_FREE userPetFree = DorteRia.LocalData.LocalDataManager.Load_USER_PET_FREE();
											// Removing p_idx before adding it keeps a single copy
											// at the end of the list. If no USER_PET_FREE is
											// loaded, this step is skipped, but the popup updates
											// below still run.
											if(userPetFree != null){
												if(userPetFree.USER_PET_FREE_List.Contains(cData.pet.p_idx)){
													userPetFree.USER_PET_FREE_List.Remove(cData.pet.p_idx);
												}
												
												userPetFree.USER_PET_FREE_List.Add(cData.pet.p_idx);
												DorteRia.LocalData.LocalDataManager.Save_USER_PET_FREE(userPetFree);						
											}

											// p_idx must be integer text here, because both popup
											// calls take it parsed as an int.
											Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().AfterBuyingPet(int.Parse(local_pet_item.p_idx));
											Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().SetPetUseIndexAndCheckBox(int.Parse(local_pet_item.p_idx));
									}
							}
					}
				}
		
		}
}

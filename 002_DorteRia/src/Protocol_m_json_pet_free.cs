/*
 * Asks m_json_pet_free.php for a free pet and, on success, stores the returned pet locally and
 * updates the pet popup. Request needs no Facebook login and uses ReservationType.Direct. Response
 * reads a result code. On "1" it saves the pet into LOCAL_PET, records its index in USER_PET_FREE
 * and turns off the world-map tutorial. On "-1" or "0" it shows the connection-lost popup, and any
 * other code changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using JsonFx.Json;
using DorteRia.LocalData;

/**
     * @file	Protocol_m_json_pet_free.cs
     * @brief	request, response for m_json_pet_free
     * @details	To get a free pet
     */

public class Protocol_m_json_pet_free
{
		public static void Request (string p_idx)
		{
				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("Protocol_m_json_pet_free / Request()");
				}

				if (StaticSet.IS_LOG_PROTOCOL == true) {
						Debug.Log ("p_idx / " + p_idx);
				}

				Data_Network data = new Data_Network ();
				data.mReservationType = ReservationType.Direct;

				data.Url = BuildSet.ServerURL + "m_json_pet_free.php";
				data.ResponseCallBack = "Protocol_m_json_pet_free";

				data.Properties = new Dictionary<string, string> ();

				NetworkManager.SetDefaultInfo (data, true);

				data.Properties.Add ("p_idx", p_idx);

				GameObject.Find ("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (data);
		}

		public static void Response (string resData)
		{
				if (StaticSet.IS_LOG_PET == true) {
						Debug.Log ("Protocol_m_json_pet_free / Response() / " + resData);
				}

				JsonReader jsonReader = new JsonReader (resData);
				JSON_Pet_Free_Root cData = jsonReader.Deserialize<JSON_Pet_Free_Root> ();

				if (StaticSet.IS_LOG_PET == true) {
						Debug.Log ("Protocol_m_json_pet_free / Response() / cData // " + cData);
				}

				// Example: a reply with result "1" and a pet whose p_idx is "3" adds or overwrites
				// key "3" in LOCAL_PET_Dic and then calls the popup methods with index 3.
				if (cData.result.Equals ("1") == true) {
						if (cData.pet != null && cData.result != null) {
								//// LOCAL_PET ////
								LOCAL_PET lOCAL_PET_Dic = LocalDataManager.Load_LOCAL_PET ();
								// Entries are keyed by p_idx, so a pet already stored is replaced
								// by the server's copy and never duplicated.
								if (lOCAL_PET_Dic.LOCAL_PET_Dic.ContainsKey (cData.pet.p_idx) == false) {
										//// New Pet
										lOCAL_PET_Dic.LOCAL_PET_Dic.Add (cData.pet.p_idx, cData.pet);
								} else {
										//// Already Buy Pet
										lOCAL_PET_Dic.LOCAL_PET_Dic [cData.pet.p_idx] = cData.pet;
								}

								LocalDataManager.Save_LOCAL_PET (lOCAL_PET_Dic);

								//// User_Pet_Dic ////
								USER_PET_FREE USER_PET_FREE = LocalDataManager.Load_USER_PET_FREE ();
								// If no USER_PET_FREE record loads, this step is skipped and no
								// record is created.
								if (USER_PET_FREE != null) {
										if (USER_PET_FREE.USER_PET_FREE_List.Contains (cData.pet.p_idx) == false) {
												USER_PET_FREE.USER_PET_FREE_List.Add (cData.pet.p_idx);
										}

										LocalDataManager.Save_USER_PET_FREE (USER_PET_FREE);
								}

								Core.tutorialManagerForWorldMap.TurnOff ();

								/// Pet Popup Synchronization
								Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends> ().AfterBuyingPet (Int32.Parse (cData.pet.p_idx));
								Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends> ().SetPetUseIndexAndCheckBox (Int32.Parse (cData.pet.p_idx));
						}
				} else if (cData.result.Equals ("-1") == true || cData.result.Equals ("0") == true) {
						Debug.Log ("Failed");
						// On failure, the loading scene is hidden and every popup is closed before
						// ConnectLost is opened and set up.
						GameStartDatas.isPetTutorialDisconnected = true;
						Core.sceneManager.HideLoadingScene ();
						Core.popupManager.TurnOffAll ();
						Core.popupManager.TurnOn (PopupManager.PopupType.ConnectLost, null);
						Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost> ().SetPopup ();
				}
		}


		public class JSON_Pet_Free_Root
		{
				public string result;
				public LOCAL_PET_ITEM pet;
		}
}

/*
 * Sends game-data events and stores the zone state the server returns. Each RequestWhen wrapper
 * fixes an event code (gs, ge, ui, ck or ot) and fills only its own fields. Request packs the
 * non-empty fields into one dictionary inside a one-element list, serializes it with MiniJSON into
 * the game_data property, and queues it as a reservation. Response rewrites every returned zone
 * into saved USER_GAME_ZONE, keyed by zid, and queues an "ot" request itself for any zone whose
 * key count reaches its open count.
 */
using System;
using System.Collections.Generic;
using DorteRia.LocalData;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using Buggle2.GameStart;

public class Protocol_m_json_game_data {
	
	public Protocol_m_json_game_data () {
	}

	public static void RequestWhenGameStart(string level) {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("RequestWhenGameStart / Request()"); }
			
		Request(
			"gs", 
			level
		);
	}
	
	public static void RequestWhenGameEnd(string level, string result, string result_reason,  string score, string move) {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("RequestWhenGameEnd / Request() / result_reason // " + result_reason); }

		// On a clear (result "1"), gid advances only when the cleared level equals the saved gid.
		// For example, gid 20 and level "20" marks the gate state, sets isOnGate, and makes gid
		// 21. Level "15" leaves gid at 20. The save happens before the "ge" request is queued.
		if(result == "1"){
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("GID UP!"); }

				DorteRia.LocalData.USER_INFO uInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
		
				// level must be integer text, because int.Parse throws otherwise.
				if(int.Parse(level) == uInfo.gid){
						if(int.Parse(level) % 10 == 0){
								// NewStageClear
								GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR;
								DorteRia.LocalData.LOCAL_INFO lInfo = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
								lInfo.isOnGate = true;
								DorteRia.LocalData.LocalDataManager.Save_LOCAL_INFO(lInfo, false);
						}					
						uInfo.gid += 1;
				}
				DorteRia.LocalData.LocalDataManager.Save_USER_INFO(uInfo);
		}

		Request(
			"ge", 
			level, 
			result,  
			result_reason, 
			score, 
			move
		);
	}
	
	public static void RequestWhenItemUse(string level, string iid, string use_cnt) {		
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("RequestWhenItemUse / Request()"); }
		
		Request(
			"ui", 
			level, 
			string.Empty, 
			string.Empty, 
			string.Empty, 
			string.Empty, 
			iid, 
			use_cnt
		);
	}

	public static void RequestWhenGateKeyCheck(string stage) {		
			if (StaticSet.IS_LOG_GATE_FOCUS) { Debug.Log("RequestWhenItemUse / Request()"); }
			// Whole seconds since the Unix epoch in UTC; the int cast truncates, so 90.7 seconds
			// becomes 90. It is sent as wdate, with the stage sent as zid.
			System.DateTime timestamp = System.DateTime.UtcNow;
			System.TimeSpan diff = timestamp - new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			int iTimestamp = (int) diff.TotalSeconds;
			if (StaticSet.IS_LOG_GATE_FOCUS) { Debug.Log("Timestamp:" + iTimestamp); }

			Request(
					"ck", 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					stage, 
					iTimestamp.ToString()
			);
	}

	public static void RequestWhenStageUnlock(string stage) {		
			if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("RequestWhenItemUse / Request()"); }

			Request(
					"ot", 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					string.Empty, 
					stage, 
					string.Empty
			);
	}

	

	/// <summary>
	/// Every argument defaults to empty, and empty ones are left out of the payload. level is sent
	/// under the key "gid".
	/// </summary>
	public static void Request (string pt = "", string level = "",  string result = "",  string result_reason = "",  string score = "",  string move = "", string iid = "", string use_cnt = "", string zid = "", string wdate = "") {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Request ()"); }


		Data_Network data_Network = new Data_Network();
		data_Network.mReservationType = ReservationType.Reservation;
		data_Network.Url = BuildSet.ServerURL + "m_json_game_data.php";
		data_Network.ResponseCallBack = "Protocol_m_json_game_data";
		
		data_Network.Properties = new Dictionary<string, string>();
		NetworkManager.SetDefaultInfo(data_Network, false);

		// For example, RequestWhenItemUse("5","3","1") yields
		// [{"pt":"ui","gid":"5","iid":"3","use_cnt":"1"}] in game_data.
		List<object> data_list = new List<object>();		
		Dictionary<string, string> data_dict = new Dictionary<string, string>();

		if(pt.Length > 0){
				data_dict.Add("pt",pt);
		}
		if(level.Length > 0){
				data_dict.Add("gid",level);
		}		
		if(result.Length > 0){
				data_dict.Add("result",result);
		}
		if(result_reason.Length > 0){
				data_dict.Add("result_reason",result_reason);
		}
		if (score.Length > 0) {
				data_dict.Add("score", score);
		}
		if (move.Length > 0) {
				data_dict.Add("move", move);
		}
		if (iid.Length > 0) {
				data_dict.Add("iid", iid);
		}
		if (use_cnt.Length > 0) {
				data_dict.Add("use_cnt", use_cnt);
		}
		if (zid.Length > 0) {
				data_dict.Add("zid", zid);
		}
		if (wdate.Length > 0) {
				data_dict.Add("wdate", wdate);
		}
		
		data_list.Add(data_dict);
		
		data_Network.Properties.Add("game_data", Facebook.MiniJSON.Json.Serialize(data_list));
		
		GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);
		
	}
	
	public static void Response (string resData) {
			if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_data / Response() / " + resData);		 }
			
		if(Application.platform == RuntimePlatform.WindowsEditor){
				string path = Application.dataPath.Replace("/Assets", "/DataForCheck");
				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
				directoryInfo.Create ();
				NetworkManager.WriteTextToFile(path + "/" + "Protocol_m_json_game_data", resData);			
		}		
		
		JSON_GameData cData = JsonFx.Json.JsonReader.Deserialize<JSON_GameData>(resData);
		
		DorteRia.LocalData.USER_GAME_ZONE userGameZone = DorteRia.LocalData.LocalDataManager.Load_USER_GAME_ZONE();	
		
		// A missing game_zone leaves saved zones untouched; otherwise each returned zone replaces
		// its saved entry.
		if (cData.game_zone != null) {
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("LENGTH // " + cData.game_zone.Length); }
				
				for (int i = 0; i < cData.game_zone.Length; i++) {
						DorteRia.LocalData.USER_GAME_ZONE_ITEM user_game_zone_item = new DorteRia.LocalData.USER_GAME_ZONE_ITEM();
						user_game_zone_item.send_uid = new string[int.Parse(cData.game_zone[i].open_key_cnt)];
						user_game_zone_item.zid = cData.game_zone[i].zid;
						user_game_zone_item.stage_unlock = cData.game_zone[i].stage_unlock;
						user_game_zone_item.open_key_cnt = cData.game_zone[i].open_key_cnt;
						user_game_zone_item.freekey_time = cData.game_zone[i].freekey_time;
						user_game_zone_item.key_cnt = cData.game_zone[i].key_cnt;				
						
						// A zone whose key_cnt is at least its open_key_cnt is marked unlocked
						// locally, and an "ot" request for its zid is queued from inside this
						// response.
						if (int.Parse(user_game_zone_item.key_cnt) >= int.Parse(user_game_zone_item.open_key_cnt)) {
								user_game_zone_item.stage_unlock = "1";
								RequestWhenStageUnlock(user_game_zone_item.zid);
						}
				
						// These globals are overwritten on every pass, so after the loop they hold
						// the last zone's values. freekey_time must be integer text.
						GameStartDatas.key_process_time = int.Parse (user_game_zone_item.freekey_time);
						GameStartDatas.stage_unlock = user_game_zone_item.stage_unlock;
				
						for (int j = 0; j < user_game_zone_item.send_uid.Length && cData.game_zone[i].send_uid != null && j < cData.game_zone[i].send_uid.Length; j++) {
								user_game_zone_item.send_uid[j] = cData.game_zone[i].send_uid[j];
						}
						
						// Removing the old entry before Add replaces it, since Dictionary.Add
						// throws on a duplicate zid.
						if (userGameZone.USER_GAME_ZONE_Dic.ContainsKey(user_game_zone_item.zid)) {
								userGameZone.USER_GAME_ZONE_Dic.Remove(user_game_zone_item.zid);
						}								


						userGameZone.USER_GAME_ZONE_Dic.Add(user_game_zone_item.zid, user_game_zone_item);						
				}
				DorteRia.LocalData.LocalDataManager.Save_USER_GAME_ZONE(userGameZone);
				
				{
						// The saved data is reloaded and serialized only to log it.
						DorteRia.LocalData.USER_GAME_ZONE _userGameZone = DorteRia.LocalData.LocalDataManager.Load_USER_GAME_ZONE();					
						string _userGameZoneJson = JsonFx.Json.JsonWriter.Serialize(_userGameZone);
						if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_data / USER_GAME_ZONE SAVED / " + _userGameZoneJson); }
				}
		}
		
		// The result is only logged; it changes no state.
		if (cData.result != null) {
				if (cData.result == "1") {
						if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("unlock success"); }
				} else {
						if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("unlock failed"); }
				}
		}
	
	}
}

public class JSON_GameData {
	
	public string network_result;
	public string ca_command;
	public JSON_GameData_GameZone[] game_zone;
	public string result;

}

public class JSON_GameData_GameZone {

	public string zid;
	public string stage_unlock;
	public string open_key_cnt;
	public string freekey_time;
	public string key_cnt;
	public string[] send_uid;

}

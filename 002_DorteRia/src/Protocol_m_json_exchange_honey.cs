/*
 * Spends honey on a target through the server and merges the reply into local data. Request logs
 * the spend and sends the local gid with the target, action, stuck and A/B fields, and it
 * remembers the target id in a static field. Response clears the buying flag and copies every
 * non-null user field into the saved user info. When game_zone is present, it rebuilds the zone
 * entry for the remembered id. It then passes the whole reply to the item manager of the current
 * scene.
 */
using System.Collections.Generic;
using DorteRia.LocalData;
using UnityEngine;
using JsonFx.Json;

public class Protocol_m_json_exchange_honey
{
	/// <summary>
	/// Target id of the latest request, which Response reads as the zone dictionary key; a second
	/// request before the reply overwrites it.
	/// </summary>
	private static int temp_target_id;

	public static void Request(int nPrice, string target_type, string target_id, string action = "", string p_idx = "")
	{
		// The spend event is logged before the request is sent, whatever the outcome.
		FacebookAppEventManager.AppEvent_SpendHoney(target_type, nPrice);
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log("Protocol_m_json_exchange_honey / Request()");
		}
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log(string.Concat(new string[]
			{
				"target_type / ",
				target_type,
				" / target_id / ",
				target_id,
				" / action / ",
				action
			}));
		}
		Data_Network data_Network = new Data_Network();
		data_Network.mReservationType = ReservationType.Direct;
		data_Network.Url = BuildSet.ServerURL + "m_json_exchange_honey.php";
		data_Network.ResponseCallBack = "Protocol_m_json_exchange_honey";
		USER_INFO uSER_INFO = LocalDataManager.Load_USER_INFO();
		data_Network.Properties = new Dictionary<string, string>();
		NetworkManager.SetDefaultInfo(data_Network, true);
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log(" UID = " + uSER_INFO.uid);
		}
		data_Network.Properties.Add("gid", uSER_INFO.gid.ToString());
		data_Network.Properties.Add("target_type", target_type);
		data_Network.Properties.Add("target_id", target_id);
		// action and p_idx are sent only when non-empty, so their defaults add nothing.
		if (action.Length > 0)
		{
			data_Network.Properties.Add("action", action);
		}
		if (p_idx.Length > 0)
		{
			data_Network.Properties.Add("p_idx", p_idx);
		}
		// stuck is always sent: 1 when isAfterStuck is set and 0 otherwise.
		if (GamePlayDatas.isAfterStuck)
		{
			data_Network.Properties.Add("stuck", "1");
		}
		else
		{
			data_Network.Properties.Add("stuck", "0");
		}
		// Only TYPE_A maps to a; every other user type is sent as b.
		if (GameStartDatas.userType == GameStartDatas.USER_TYPE.TYPE_A)
		{
			data_Network.Properties.Add("ab_test", "a");
		}
		else
		{
			data_Network.Properties.Add("ab_test", "b");
		}
		// Parsed before sending, so a non-numeric target_id throws FormatException and no request
		// is registered.
		Protocol_m_json_exchange_honey.temp_target_id = int.Parse(target_id);
		UnityEngine.GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);
	}

	public static void Response(string resData)
	{
		// Cleared before parsing, so the flag is reset even if later steps throw.
		GamePlayDatas.isBuying = false;
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log("Protocol_m_json_exchange_honey / Response() / " + resData);
		}
		JsonReader jsonReader = new JsonReader(resData);
		JSON_Exchange_Honey_Root jSON_Exchange_Honey_Root = jsonReader.Deserialize<JSON_Exchange_Honey_Root>();
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log("Protocol_m_json_exchange_honey / Response() / cData // " + jSON_Exchange_Honey_Root);
		}
		USER_INFO uSER_INFO = LocalDataManager.Load_USER_INFO();
		// Each field is copied only when present, so fields missing from the reply keep their
		// saved values; numeric fields go through int.Parse.
		if (jSON_Exchange_Honey_Root.myinfo.uid != null)
		{
			uSER_INFO.uid = jSON_Exchange_Honey_Root.myinfo.uid;
		}
		if (jSON_Exchange_Honey_Root.myinfo.gid != null)
		{
			uSER_INFO.gid = int.Parse(jSON_Exchange_Honey_Root.myinfo.gid);
		}
		if (jSON_Exchange_Honey_Root.myinfo.star_point != null)
		{
			uSER_INFO.star_point = int.Parse(jSON_Exchange_Honey_Root.myinfo.star_point);
		}
		if (jSON_Exchange_Honey_Root.myinfo.ticket != null)
		{
			uSER_INFO.ticket = int.Parse(jSON_Exchange_Honey_Root.myinfo.ticket);
		}
		if (jSON_Exchange_Honey_Root.myinfo.max_heart != null)
		{
			uSER_INFO.max_heart = int.Parse(jSON_Exchange_Honey_Root.myinfo.max_heart);
		}
		if (jSON_Exchange_Honey_Root.myinfo.fb_credit != null)
		{
			uSER_INFO.fb_credit = jSON_Exchange_Honey_Root.myinfo.fb_credit;
		}
		if (jSON_Exchange_Honey_Root.myinfo.like_app != null)
		{
			uSER_INFO.like_app = int.Parse(jSON_Exchange_Honey_Root.myinfo.like_app);
		}
		if (jSON_Exchange_Honey_Root.myinfo.start_unix_time != null)
		{
			uSER_INFO.start_unix_time = jSON_Exchange_Honey_Root.myinfo.start_unix_time;
		}
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log("Protocol_m_json_exchange_honey / Response() / 1 ");
		}
		LocalDataManager.Save_USER_INFO(uSER_INFO);
		USER_GAME_ZONE uSER_GAME_ZONE = LocalDataManager.Load_USER_GAME_ZONE();
		if (jSON_Exchange_Honey_Root.game_zone != null)
		{
			USER_GAME_ZONE_ITEM uSER_GAME_ZONE_ITEM = new USER_GAME_ZONE_ITEM();
			int openKeyCnt = int.Parse(jSON_Exchange_Honey_Root.game_zone.open_key_cnt);
			// The array is sized by open_key_cnt and clamped at zero, so a value of -1 yields an
			// empty array.
			uSER_GAME_ZONE_ITEM.send_uid = new string[(openKeyCnt > 0) ? openKeyCnt : 0];
			uSER_GAME_ZONE_ITEM.open_key_cnt = jSON_Exchange_Honey_Root.game_zone.open_key_cnt;
			uSER_GAME_ZONE_ITEM.key_cnt = jSON_Exchange_Honey_Root.game_zone.key_cnt;
			// The stage unlocks when keys reach the required count: key_cnt 3 with open_key_cnt 3
			// sets stage_unlock to 1 and opens the world map door popup.
			if (int.Parse(uSER_GAME_ZONE_ITEM.key_cnt) >= int.Parse(uSER_GAME_ZONE_ITEM.open_key_cnt))
			{
				uSER_GAME_ZONE_ITEM.stage_unlock = "1";
				Core.sceneManager.worldMap.TurnOnDoorPopup();
			}
			// Copied to the global state whether or not the unlock branch ran.
			GameStartDatas.stage_unlock = uSER_GAME_ZONE_ITEM.stage_unlock;
			string[] sendUid = jSON_Exchange_Honey_Root.game_zone.send_uid;
			// Copies only as many ids as both arrays hold: open_key_cnt 3 with 5 ids copies 3, and
			// with 1 id copies 1 and leaves two slots null.
			int copyCnt = (sendUid != null) ? System.Math.Min(uSER_GAME_ZONE_ITEM.send_uid.Length, sendUid.Length) : 0;
			for (int i = 0; i < copyCnt; i++)
			{
				uSER_GAME_ZONE_ITEM.send_uid[i] = sendUid[i];
			}
			// Removed first because Dictionary.Add throws on a duplicate key; fields such as
			// freekey_time are not carried over from the old entry.
			if (uSER_GAME_ZONE.USER_GAME_ZONE_Dic.ContainsKey(Protocol_m_json_exchange_honey.temp_target_id.ToString()))
			{
				uSER_GAME_ZONE.USER_GAME_ZONE_Dic.Remove(Protocol_m_json_exchange_honey.temp_target_id.ToString());
			}
			uSER_GAME_ZONE.USER_GAME_ZONE_Dic.Add(Protocol_m_json_exchange_honey.temp_target_id.ToString(), uSER_GAME_ZONE_ITEM);
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				UnityEngine.Debug.Log("userGameZone.USER_GAME_ZONE_Dic[headmostStage] key_cnt / " + uSER_GAME_ZONE.USER_GAME_ZONE_Dic[Protocol_m_json_exchange_honey.temp_target_id.ToString()].key_cnt);
			}
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				UnityEngine.Debug.Log("userGameZone.USER_GAME_ZONE_Dic[headmostStage] freekey_time / " + uSER_GAME_ZONE.USER_GAME_ZONE_Dic[Protocol_m_json_exchange_honey.temp_target_id.ToString()].freekey_time);
			}
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				UnityEngine.Debug.Log("userGameZone.USER_GAME_ZONE_Dic[headmostStage] stage_unlock / " + uSER_GAME_ZONE.USER_GAME_ZONE_Dic[Protocol_m_json_exchange_honey.temp_target_id.ToString()].stage_unlock);
			}
			// Zone data is saved only when game_zone was in the reply.
			LocalDataManager.Save_USER_GAME_ZONE(uSER_GAME_ZONE);
		}
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			UnityEngine.Debug.Log("Protocol_m_json_exchange_honey / Response() / 2 ");
		}
		// Only the GamePlay and WorldMap scenes receive the result; in any other scene it is not
		// forwarded.
		if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
		{
			UnityEngine.GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().Item_Buy_Result(jSON_Exchange_Honey_Root);
		}
		else if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
		{
			UnityEngine.GameObject.Find("WorldMap_ItemManager").GetComponent<WorldMap_ItemManager>().Item_Buy_Result(jSON_Exchange_Honey_Root);
		}
	}
}

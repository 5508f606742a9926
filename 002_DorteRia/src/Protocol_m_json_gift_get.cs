/*
 * Sends a gift-receive request and applies the gift locally before the server answers. Request
 * splits the comma-separated uid list to count the gifts, stores that count and the send type in
 * static fields, queues the type, and registers the network call. It then calls SetAtRequest,
 * which adds hearts, keys or tickets to local storage according to the type. Response dequeues the
 * type of the oldest outstanding request and, for hearts only, copies the server's user info over
 * the local copy. Because the static fields are shared across calls, SetAtRequest must run right
 * after Request sets them.
 */
using UnityEngine;
using DorteRia.Data;
using DorteRia.LocalData;
using System.Collections.Generic;
using JsonFx.Json;

public class Protocol_m_json_gift_get : MonoBehaviour {

	/// <summary>
	/// Number of uids in the last Request; SetAtRequest may lower it to the room left before adding
	/// it.
	/// </summary>
	private static int receiveCount;//0811 함수사이의 데이터 흐름 문제로 static으로 처리
	private static string type; //0811 함수사이의 데이터 흐름 문제로 static으로 처리
	/// <summary>
	/// One entry per Request in call order; Response takes the front entry, pairing the first reply
	/// with the first request's type.
	/// </summary>
	private static Queue<string> pendingTypes = new Queue<string>();

	public static readonly string ActionType_Receive = "rev";
    /// <summary>
    /// send_type values; SetAtRequest and Response branch on these exact strings.
    /// </summary>
    public static readonly string SendType_Heart = "heart";
    public static readonly string SendType_Ticket = "ticket";
    public static readonly string SendType_Key = "key";


    /// <summary>
    /// Works only for a Facebook-logged-in user; otherwise it just logs. s_uid is comma-separated,
    /// so "11,22,33" gives receiveCount 3.
    /// </summary>
    public static void Request (string s_uid, string actionType, string sendType)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
        {
            Debug.Log("Protocol_m_json_gift_get / Request()");
        }

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Data_Network netData = new Data_Network();

            netData.mReservationType = ReservationType.Reservation;
            netData.Url = BuildSet.ServerURL + "m_json_gift_get.php";
            netData.ResponseCallBack = "Protocol_m_json_gift_get";
            netData.Properties = new Dictionary<string, string>();
            NetworkManager.SetDefaultInfo(netData, true);

            if (StaticSet.IS_LOG_PROTOCOL)
            {
                Debug.Log(" s_uid / " + s_uid);
            }

			// An empty s_uid still splits into one element, so receiveCount is at least 1.
			string[] cSplit = s_uid.Split(new char[]{',' });
			receiveCount = cSplit.Length;

			if (StaticSet.IS_LOG_PROTOCOL)
			{
				Debug.Log ("receiveCount / " + receiveCount);
			}

			    type = sendType; //다른 함수에서 사용 
			    // Queued so Response can recover this request's type even if a later Request
			    // changes type first.
			    pendingTypes.Enqueue(sendType);
					
            if (StaticSet.IS_LOG_PROTOCOL)
            {
                Debug.Log ("action_type / " + actionType);
            }
            netData.Properties.Add("action_type", actionType);
			netData.Properties.Add("send_type", sendType);

            netData.Properties.Add("s_uid", s_uid);
			
			
			
			// The local reward is applied right after registering, without waiting for the reply.
			GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(netData);
			SetAtRequest ();
			// Before any reply arrives, the message count drops and, on the world map, the badge
			// updates; all popups are then closed.
			GameUtilsForWorldMap.SubtractMessageCount ();
			if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap) {
				Core.sceneManager.worldMap.SetBadgeCount();
			}
			Core.popupManager.TurnOffAll ();
        }
        else
        {
            if (StaticSet.IS_LOG_NETWORK)
            {
                Debug.Log(" Local user, but Protocol_m_json_gift_get is called");
            }
        }
    }

	/// <summary>
	/// Reads the static type and receiveCount set by Request; a type matching none of the three
	/// branches does nothing.
	/// </summary>
	public static void SetAtRequest()
	{
                       
		Debug.Log ("SetAtRequest");
		if (type == SendType_Heart)
		{
			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log ("Protocol_m_json_gift_get / SetAtRequest / type == SendType_Heart ");
			}

			USER_INFO data = LocalDataManager.Load_USER_INFO ();
			LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO ();

			// Caps hearts at max_heart. Example: max 5, current 3 and 4 gifts add 2; if the
			// current count already exceeds the max, 0 is added.
			if (receiveCount >= (data.max_heart - linfo.heart))
			{
				receiveCount = data.max_heart - linfo.heart;
				if (receiveCount < 0)
				{
					receiveCount = 0;
				}
			}
			Debug.Log ("linfo.heart 1 / " + linfo.heart);
			linfo.AddHeart (receiveCount);
			Debug.Log ("linfo.heart 2 / " + linfo.heart);
			Debug.Log ("receiveCount / " + receiveCount);
			Debug.Log ("linfo.heart / " + linfo.heart);
			if (StaticSet.IS_LOG_PROTOCOL)
			{
				Debug.Log ("Protocol_m_json_gift_get / linfo.heart // " + linfo.heart + "/ receiveCount // " + receiveCount);
			}

			LocalDataManager.Save_LOCAL_INFO (linfo, false);
			// USER_INFO is saved back unchanged here; only the heart count in LOCAL_INFO changed.
			LocalDataManager.Save_USER_INFO (data);


			if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap) {
				GameObject.Find ("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap> ().Reset ();
			}
			
		}

		else if (type == SendType_Key)
		{
			
			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log ("Protocol_m_json_gift_get / SetAtRequest / type == SendType_Key ");
			}

			USER_GAME_ZONE gameZone = LocalDataManager.Load_USER_GAME_ZONE ();
			DorteRia.LocalData.USER_GAME_ZONE_ITEM item = null;

			// Key gifts go to the headmost stage; when the player is on a gate, the key-specific
			// headmost stage is used instead.
			int headmostStage = -1;
			bool isOnGate = GameUtilsForWorldMap.CheckIsOnGate ();

			if (isOnGate)
			{
				headmostStage = GameUtilsForWorldMap.GetHeadmostStageForKey ();
			} else
			{
				headmostStage = GameUtilsForWorldMap.GetHeadmostStage ();
			}

			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log ("SetAtRequest / headmostStage // " + headmostStage);
			}
			

			// Zones are keyed by the stage number as a string; an unknown stage gets a fresh item,
			// filled with defaults below.
			if (gameZone.USER_GAME_ZONE_Dic.ContainsKey (headmostStage.ToString()))
			{
				if (StaticSet.IS_LOG_NETWORK_MINOR)
				{
					Debug.Log ("SetAtRequest / USER_GAME_ZONE_Dic load ");
				}
				item = gameZone.USER_GAME_ZONE_Dic [headmostStage.ToString ()];
			} else 
			{
				if (StaticSet.IS_LOG_NETWORK_MINOR)
				{
					Debug.Log ("SetAtRequest / USER_GAME_ZONE_Dic new ");
				}
				item = new USER_GAME_ZONE_ITEM ();
			}

			if (item.zid == null)
			{
				item.zid = headmostStage.ToString ();
			}

			if (item.open_key_cnt == null)
			{
				item.open_key_cnt = StaticSet.DEFAULT_OPEN_KEY_COUNT;
			}

			if (item.stage_unlock == null)
			{
				item.stage_unlock = StaticSet.DEFAULT_STAGE_UNLOCK;
			}
 			GameStartDatas.stage_unlock = item.stage_unlock;

			if (item.key_cnt == null)
			{
				item.key_cnt = StaticSet.DEFAULT_KEY_COUNT;
			}

			// send_uid needs at least open_key_cnt slots, because the loops below index up to that
			// count.
			if (item.send_uid == null)
			{
				item.send_uid = new string[int.Parse(item.open_key_cnt)];
			}

			// Empty slots become "0", and the second loop then turns every "0" into "-1".
			for (int i = 0; i < int.Parse (item.open_key_cnt); i++) 
			{
				if (item.send_uid [i] == null) 
				{
					item.send_uid [i] = "0";
				}
			}

			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log ("SetAtRequest / zid // " + item.zid + " / open_key_cnt // " + item.open_key_cnt + " / stage_unlock // "+ item.stage_unlock + " / key_cnt // " + item.key_cnt) ;
			}

			// Caps keys at open_key_cnt. Example: with open_key_cnt 3, key_cnt 1 and 5 gifts,
			// receiveCount becomes 2 and key_cnt becomes 3.
			if (receiveCount >= (int.Parse(item.open_key_cnt) - int.Parse(item.key_cnt)))
			{
				receiveCount = int.Parse(item.open_key_cnt) - int.Parse(item.key_cnt);
			}
			item.key_cnt  = (int.Parse(item.key_cnt) + receiveCount).ToString ();
			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log ("SetAtRequest / receiveCount // " + receiveCount);
			}
			for (int j = 0; j < int.Parse (item.open_key_cnt); j++) 
			{
				if (StaticSet.IS_LOG_NETWORK_MINOR)
				{
					Debug.Log ("SetAtRequest / item.open_key_cnt // " + item.open_key_cnt + " / j // " + j );
				}
				if (item.send_uid [j] == "0") 
				{
					item.send_uid [j] = "-1";
				}
			}
			// Enough keys unlock the zone: stage_unlock becomes "1" in both the item and
			// GameStartDatas.
			if (int.Parse (item.key_cnt) >= int.Parse (item.open_key_cnt)) 
			{
				item.stage_unlock = "1";
				GameStartDatas.stage_unlock = "1";
			}
			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log (" SetAtRequest / stage_unlock // " + GameStartDatas.stage_unlock + " / key_process_time // " + GameStartDatas.key_process_time) ;
			}


			if (StaticSet.IS_LOG_NETWORK_MINOR)
			{
				Debug.Log (" SetAtRequest // " 
					+ "zid // " + item.zid
					+ " / open_key_cnt // " + item.open_key_cnt
					+ " / stage_unlock // "+ item.stage_unlock
					+ " / key_cnt // " + item.key_cnt) ;
			}
			
			// Remove then Add replaces any existing entry for this zid.
			if (gameZone.USER_GAME_ZONE_Dic.ContainsKey (item.zid))
			{
				gameZone.USER_GAME_ZONE_Dic.Remove (item.zid);
			}
			gameZone.USER_GAME_ZONE_Dic.Add (item.zid, item);
			
			LocalDataManager.Save_USER_GAME_ZONE (gameZone);

			// Reloaded only to serialize it for the log below.
			USER_GAME_ZONE debugData = LocalDataManager.Load_USER_GAME_ZONE ();

			string serializedContentForDebug = JsonWriter.Serialize(debugData);
			if (StaticSet.IS_LOG_NETWORK)
			{
				Debug.Log ("Protocol_m_json_gift_get / USER_GAME_ZONE SAVED / " + serializedContentForDebug);
			}
		}

		else if (type == SendType_Ticket)
		{
			if (StaticSet.IS_LOG_WORKING)
			{
				Debug.Log ("Protocol_m_json_gift_get / SetAtRequest / type == SendType_Ticket ");
			}
			USER_INFO data = LocalDataManager.Load_USER_INFO ();
			if (StaticSet.IS_LOG_WORKING)
			{
				Debug.Log ("Protocol_m_json_gift_get / BEFORE / uinfo.ticket // " + data.ticket + " / receiveCount // " + receiveCount);
			}
			// Each ticket gift adds 5 tickets with no cap, so 3 gifts add 15.
			data.ticket = data.ticket + ( receiveCount * 5);
			if (StaticSet.IS_LOG_WORKING)
			{
				Debug.Log ("Protocol_m_json_gift_get / AFTER / uinfo.ticket // " + data.ticket);
			}
			LocalDataManager.Save_USER_INFO (data);

			if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap) {
				GameObject.Find ("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap> ().Reset ();
			}
		}

	}

		

    /// <summary>
    /// Takes the raw reply text. The queue's front entry, if there is one, replaces type; otherwise
    /// the last type set by Request is kept.
    /// </summary>
    public static void Response(string resData)
    {
        if (pendingTypes.Count > 0)
        {
            type = pendingTypes.Dequeue();
        }
        if (StaticSet.IS_LOG_PROTOCOL)
        {
			Debug.Log("Protocol_m_json_gift_get / Response() / resData // " + resData + "/ type // " + type);
        }
		// In the macOS editor only, the raw reply is written to a DataForCheck folder beside
		// Assets; DirectoryInfo.Create does nothing if the folder already exists.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			string directoryName = Application.dataPath.Replace ("/Assets", "/DataForCheck");
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo (directoryName);
			di.Create ();

			NetworkManager.WriteTextToFile (directoryName + "/Protocol_m_json_gift_get", resData);
		}

        // Only heart replies change local data here: the server's myinfo fields overwrite the
        // local USER_INFO, except message, which is kept. Key and ticket replies change nothing
        // here, since their local effect was already applied by SetAtRequest.
        if (type == SendType_Heart)
        {
            JSON_Gift_Get data = JsonFx.Json.JsonReader.Deserialize<JSON_Gift_Get> (resData);
            USER_INFO tuserinfo = LocalDataManager.Load_USER_INFO ();
            tuserinfo.uid = data.myinfo.uid;
            tuserinfo.gid = data.myinfo.gid;
            tuserinfo.star_point = data.myinfo.star_point;
            tuserinfo.ticket = data.myinfo.ticket;
            tuserinfo.max_heart = data.myinfo.max_heart;
            tuserinfo.fb_credit = data.myinfo.fb_credit;
            tuserinfo.like_app = data.myinfo.like_app;
            tuserinfo.start_unix_time = data.myinfo.start_unix_time;
            LocalDataManager.Save_USER_INFO (tuserinfo);

        } else if (type == SendType_Key) 
		{
		}
    }


}

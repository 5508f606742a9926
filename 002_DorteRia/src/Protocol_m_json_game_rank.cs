/*
 * Fetches the ranking for one level and saves it per level. Request sends only when the network is
 * verified and both FB.IsLoggedIn and the saved IS_FB_LOGIN_SUCCESS flag are true. It posts gid
 * and app_users: the saved friend ids, each followed by a comma, then the local player id.
 * Response builds a fresh GAME_RANK from the reply, saves it under the reply's gid, clears
 * IS_RANKING_LOADING, and resets popup orientation.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

using DorteRia.LocalData;
using JsonFx.Json;
using Facebook.Unity;
using System;

using Buggle2.GameStart;

public class Protocol_m_json_game_rank : MonoBehaviour {

	public Protocol_m_json_game_rank () {
	}
	
	public static void Request (string level) {
		
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_rank / Request()"); }
		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified){
				return;
		}
		bool isFbLogin = false;
		// When the flag was never saved, it counts as false, so no request is sent.
		if (ES2.Exists("IS_FB_LOGIN_SUCCESS")) {
				isFbLogin = ES2.Load<bool>("IS_FB_LOGIN_SUCCESS");
		}		
		
		
		if(FB.IsLoggedIn && isFbLogin == true) {
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_rank / Request() // SUCCESS"); }
				
				Data_Network data_Network = new Data_Network();
				data_Network.mReservationType = ReservationType.Reservation;
				data_Network.Url = BuildSet.ServerURL + "m_json_game_rank.php";
				data_Network.ResponseCallBack = "Protocol_m_json_game_rank";
				
				data_Network.Properties = new Dictionary<string, string>();
				NetworkManager.SetDefaultInfo(data_Network, true);
				
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_gameinfo / level // " + level); }
				data_Network.Properties.Add("gid", level);
				
				string fb_friends_list = string.Empty;
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("LocalDataManager.CheckLocalUserID() == false"); }
				DorteRia.LocalData.FB_FRIENDS fbFriends = DorteRia.LocalData.LocalDataManager.Load_FB_FRIENDS();
				// For example, friends "a" and "b" with player "p" give "a,b,p"; with no friends
				// the list is just "p". An empty builder leaves app_users as the empty string.
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string,FB_FRIENDS_ITEM> item in fbFriends.FB_FRIENDS_Dic) {
						sb.Append(item.Key);
						sb.Append(",");
				}
				DorteRia.LocalData.LOCAL_INFO linfo = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
				sb.Append(linfo.player_id);
				
				if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("linfo.player_id : " + linfo.player_id); }
				
				if(sb.Length > 0) {
						fb_friends_list = sb.ToString(0, sb.Length);
				}
				data_Network.Properties.Add("app_users", fb_friends_list);
				
				GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);
		} else{   
			if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_rank / Request() // FAILED"); }
			if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log(" Local user, but protocol rank is called"); }
			return;
		}
}
	
public static void Response (string resData) {
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("Protocol_m_json_game_rank / Response() / resData // " + resData); }


		if(Application.platform == RuntimePlatform.WindowsEditor){
					string path = Application.dataPath.Replace("/Assets", "/DataForCheck");
					System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
					directoryInfo.Create ();
					NetworkManager.WriteTextToFile(path + "/" + "Protocol_m_json_game_rank", resData);			
		}	
	
		JSON_Game_Rank cData = JsonFx.Json.JsonReader.Deserialize<JSON_Game_Rank>(resData);
		if (StaticSet.IS_LOG_PROTOCOL) { Debug.Log("cData.network_result : " + (cData != null ? cData.network_result : null)); }
		
		// A null parse result skips saving, so IS_RANKING_LOADING keeps its current value.
		if (cData != null) {
				DorteRia.LocalData.GAME_RANK gameRank = new DorteRia.LocalData.GAME_RANK();
				gameRank.GAME_RANK_Dic = new Dictionary<string, GAME_RANK_ITEM>();
				// A null rank array still saves an empty ranking. Each uid must be unique, because
				// Dictionary.Add throws on a repeated key.
				for (int i = 0; cData.rank != null && i < cData.rank.Length; i++) {
						DorteRia.LocalData.GAME_RANK_ITEM gameRankItem = new DorteRia.LocalData.GAME_RANK_ITEM();
						gameRankItem.uid = cData.rank[i].uid;
						gameRankItem.score = cData.rank[i].score;
						gameRank.GAME_RANK_Dic.Add(gameRankItem.uid, gameRankItem);
				}
				// gid must be integer text; otherwise int.Parse throws before the loading flag is
				// cleared.
				DorteRia.LocalData.LocalDataManager.Save_GAME_RANK(gameRank, int.Parse(cData.gid));
				StaticSet.IS_RANKING_LOADING = false;
				Core.orientationManager.SetOrientationForPopups();
		}

}
}

public class JSON_Game_Rank {
	public string network_result;
	public string ca_command;
	public JSON_Game_Rank_Data[] rank;
	public string gid;
}

public class JSON_Game_Rank_Data {
	public string uid;
	public string score;
}

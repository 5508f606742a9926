/*
 * Builds the game-info request and applies its reply to local state. Request packs the app_users
 * string and the current in-game items into a Data_Network, names this class as the response
 * callback, and registers it with the NetworkManager object only when reachability reports
 * NetVerified. Response deserializes the JSON, hands the ad, notice, respin, token-shop and event
 * sections to their managers, and copies user, game, zone, friend, reward and pet data into
 * LocalDataManager storage. It then decides from the first-load state, a stored reset flag, and
 * level and credit changes whether to reload the world map. Finally it requests a gate-key check
 * for each locked zone and refreshes the world-map badge count.
 */
using UnityEngine;
using System.Collections;
using DorteRia.Data;
using DorteRia.LocalData;
using JsonFx.Json;
using Facebook.Unity;
using System.Collections.Generic;
using DorteRia.Protocols;
using System;
using Buggle2.GameStart;

public class Protocol_m_json_gameinfo
{
        /// <summary>
        /// Cleared to false at the start of each Request.
        /// </summary>
        public static bool IsPendding = false;
        /// <summary>
        /// app_users is sent unchanged as the app_users form field; when the connection is not
        /// verified, the request is built but never registered, so no Response follows.
        /// </summary>
        public static void Request (string app_users)
        {
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_gameinfo / Request()");
		}


		IsPendding = false;



		Data_Network netData = new Data_Network ();

		netData.mReservationType = ReservationType.Reservation;
        netData.Url = BuildSet.ServerURL + "m_json_gameinfo.php";
		netData.ResponseCallBack = "Protocol_m_json_gameinfo";
		netData.Properties = new Dictionary<string, string>();
		NetworkManager.SetDefaultInfo (netData, true);

		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_gameinfo / app_users : " + app_users);
		}
		netData.Properties.Add ("app_users", app_users);
		string ingame_items;

		// String snapshot of the player's current in-game items, sent as ingame_items.
		ingame_items = LocalDataManager.GetCurrentItemInfo ();

		netData.Properties.Add ("ingame_items", ingame_items);


		// Without a verified connection the request is dropped rather than queued.
		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier .Status .NetVerified)
		{
			GameObject.Find("NetworkManager").GetComponent<NetworkManager> ().Regist_NetworkData (netData);
		}

    }

    /// <summary>
    /// Coroutine whose work all runs on the first step before the single yield at the end, so it
    /// completes within one frame.
    /// </summary>
    public static IEnumerator Response(string resData)
    {
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_gameinfo / Response() / resData : " + resData);
		}
        // Each optional section below is checked for null before use because the reply may omit
        // it.
        JSON_GameInfo cData = JsonReader.Deserialize<JSON_GameInfo>(resData);

        if (cData.ad_reward != null)
        {
            // Takes the whole reply, not only ad_reward.
            ADConditionManager.Instance.InitADConditionManager(cData);
        }

        if (cData.interstitial != null)
        {
            ADConditionManager.Instance.InitInterstitialInfo(cData.interstitial);
        }


		// A notice section with enabled false leaves the current notice list as it was.
		if (cData.notice != null && cData.notice.enabled == true) {
			NoticeManager.instance.SetNoticeItemList (cData.notice.list);        
		}

        // Any value other than 1 clears the welcome-back flag, including a missing key, which
        // leaves the default 0.
        if (cData.welcome == 1)
            DorteRia.Data.c_data.isWelcomeBack = true;
        else
            DorteRia.Data.c_data.isWelcomeBack = false;

		if (cData.respin != null)
		{
			GameDataManager.RetrySpinManager.SetFreeSpinInfo(cData.respin.free_spin, cData.respin.cool_time);
		}		

		if (cData.token_shop != null && cData.token_shop.enabled == true)
		{
			GameDataManager.TokenShopInfo.InitTokenShopInfo(cData.token_shop);
		}
		// GetEventData is called only after IsEventDataContains confirms data, since the base
		// version returns null.
		if (cData.@event != null && cData.@event.IsEventDataContains())
		{
			GameEventManager.Instance.InitGameEventManager(cData.@event.GetEventData());
		}
		// Runs on every reply, whichever sections were present.
		PurchaseConsumeManager.Instance.Init();

		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log ("Protocol_m_json_gameinfo / cData.user.info.uid : " + cData.user.info.uid);
		}


		// Marks the world map for a full reload. Any of four conditions below sets it: first load,
		// the stored reset flag, a higher gid, or a changed fb_credit.
		bool IsReLoad = false;

		if (StaticSet.IS_LOG_GAMESTART)
		{
			Debug.Log ("Response 1 / GameStartDatas.isFirstLoading " + GameStartDatas.isFirstLoading);
		}
		// The first game-info reply after launch sets IsReLoad. The flag is then cleared and
		// isReservedFirstLoadingEnd is set, so later replies do not trigger this branch.
		if (GameStartDatas.isFirstLoading == true) 
		{
			IsReLoad = true;
		}
		GameStartDatas.isFirstLoading = false;
		GameStartDatas.isReservedFirstLoadingEnd = true;

		if (StaticSet.IS_LOG_GAMESTART)
		{
			Debug.Log ("Response 2 / GameStartDatas.isFirstLoading " + GameStartDatas.isFirstLoading);
		}

		
        if (cData != null)
        {
			//token UI용
			ES2.Save<string> (cData.is_fb_login, "IS_FB_LOGIN_BY_GAME_INFO");


            if (cData.user.info != null)
            {
                // The old gid and fb_credit are read before the overwrite so the checks below can
                // detect a level-up or a credit change.
                int pre_Game_level = 0;
                string pre_Credit = "0";
				USER_INFO dataInfo = LocalDataManager.Load_USER_INFO ();
                pre_Game_level = dataInfo.gid;
                pre_Credit = dataInfo.fb_credit;
				if (StaticSet.IS_LOG_PROTOCOL)
				{
					Debug.Log ("pre_Game_level : " + pre_Game_level);
				}
                dataInfo.uid = cData.user.info.uid;
                // int.Parse throws on null or non-numeric strings, which would end Response before
                // anything below runs.
                dataInfo.gid = int.Parse(cData.user.info.gid);
                dataInfo.star_point = int.Parse(cData.user.info.star_point);
                dataInfo.ticket = int.Parse(cData.user.info.ticket);
                dataInfo.max_heart = int.Parse(cData.user.info.max_heart);
                dataInfo.fb_credit = cData.user.info.fb_credit;
                dataInfo.like_app = int.Parse(cData.user.info.like_app);
                dataInfo.start_unix_time = cData.user.info.start_unix_time;
                // Stored one higher than the server value: "3" is saved as "4".
                dataInfo.message = (int.Parse(cData.user.info.message) + 1).ToString();


				bool needResetAfterLogin = false;
				// One-shot flag: when true it forces a reload and is saved back as false, so the
				// next reply does not reload for this reason.
				if (ES2.Exists ("NEED_RESET_AFTER_LOGIN")) 
				{
					needResetAfterLogin = ES2.Load<bool> ("NEED_RESET_AFTER_LOGIN");
				} 
				if (needResetAfterLogin == true) 
				{
					IsReLoad = true;
					ES2.Save<bool> (false, "NEED_RESET_AFTER_LOGIN");
				}

                // Example: stored gid 5 and reply gid 6 force a reload; an equal or lower gid does
                // not.
                if (dataInfo.gid > pre_Game_level)
                {
                    IsReLoad = true;
                    if (Buggle2.GameStart.GameStart.Instance().sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
                    {
                    }
                }
                // Compared as strings, so any textual difference, such as "10" becoming "12",
                // forces a reload.
                if (dataInfo.fb_credit != pre_Credit)
                {
                    IsReLoad = true;
                    if (Buggle2.GameStart.GameStart.Instance().sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
                    {
                    }
                }
				if (StaticSet.IS_LOG_PROTOCOL)
				{
					Debug.Log ("dataInfo.gid : " + dataInfo.gid + " IsReload / " + IsReLoad);
				}
                // Saved after the checks, so pre_Game_level and pre_Credit came from the previous
                // save.
                LocalDataManager.Save_USER_INFO(dataInfo);
            }


            if (cData.user.game != null)
            {
                // The dictionary is rebuilt from scratch, so games missing from the reply
                // disappear from local storage; when a gid repeats, the last entry wins.
                Dictionary<string, USER_GAME_ITEM> Dic = new Dictionary<string, USER_GAME_ITEM>();
                USER_GAME data = new USER_GAME();
                data.USER_GAME_Dic = Dic;
                for (int i = 0; i < cData.user.game.Length; i++)
                {
                    USER_GAME_ITEM item = new USER_GAME_ITEM();
                    item.gid = cData.user.game[i].gid;
                    item.best_score = cData.user.game[i].best_score;
                    item.star_point = cData.user.game[i].star_point;
                    if (data.USER_GAME_Dic.ContainsKey(item.gid))
                    {
                        data.USER_GAME_Dic.Remove(item.gid);
                    }
                    data.USER_GAME_Dic.Add(item.gid, item);
                }
                LocalDataManager.Save_USER_GAME(data);
            }


            if (cData.user.game_zone != null)
            {
                // Rebuilt from the reply like the game list; zones missing from the reply are
                // dropped, and a repeated zid keeps the last entry.
                Dictionary<string, USER_GAME_ZONE_ITEM> Dic = new Dictionary<string, USER_GAME_ZONE_ITEM>();
                USER_GAME_ZONE data = new USER_GAME_ZONE();
                data.USER_GAME_ZONE_Dic = Dic;
                for (int i = 0; i < cData.user.game_zone.Length; i++)
                {
                    USER_GAME_ZONE_ITEM item = new USER_GAME_ZONE_ITEM();
                    item.zid = cData.user.game_zone[i].zid;
                    item.stage_unlock = cData.user.game_zone[i].stage_unlock;
                    item.open_key_cnt = cData.user.game_zone[i].open_key_cnt;
                    item.key_cnt = cData.user.game_zone[i].key_cnt;
                    item.freekey_time = cData.user.game_zone[i].freekey_time;
                    // Overwritten on each pass, so after the loop it holds the last zone's
                    // stage_unlock.
                    GameStartDatas.stage_unlock = item.stage_unlock;
                    // Missing counts fall back to StaticSet defaults before open_key_cnt is parsed
                    // to size send_uid.
                    if (item.open_key_cnt == null)
                    {
                        item.open_key_cnt = StaticSet.DEFAULT_OPEN_KEY_COUNT;
                    }
                    if (item.key_cnt == null)
                    {
                        item.key_cnt = StaticSet.DEFAULT_KEY_COUNT;
                    }

                    // The copy below runs over the full length of send_uid, so the reply's
                    // send_uid array for this zone needs at least that many entries.
                    if (item.send_uid == null)
                    {
                        item.send_uid = new string[int.Parse(item.open_key_cnt)];
                    }

                    for (int j = 0; j < item.send_uid.Length; j++)
                    {
                        item.send_uid[j] = cData.user.game_zone[i].send_uid[j];
                    }

                    if (data.USER_GAME_ZONE_Dic.ContainsKey(item.zid))
                    {
                        data.USER_GAME_ZONE_Dic.Remove(item.zid);
                    }
                    data.USER_GAME_ZONE_Dic.Add(item.zid, item);
                }
                LocalDataManager.Save_USER_GAME_ZONE(data);
            }


            if (cData.user.app_friends != null)
            {
                // Rebuilt from the reply and keyed by uid; a repeated uid keeps the last entry.
                Dictionary<string, USER_APP_FRIENDS_ITEM> Dic = new Dictionary<string, USER_APP_FRIENDS_ITEM>();
                USER_APP_FRIENDS data = new USER_APP_FRIENDS();
                data.USER_APP_FRIENDS_Dic = Dic;
                for (int i = 0; i < cData.user.app_friends.Length; i++)
                {
                    USER_APP_FRIENDS_ITEM item = new USER_APP_FRIENDS_ITEM();
                    item.uid = cData.user.app_friends[i].uid;
                    item.gid = cData.user.app_friends[i].gid;
                    item.star_point = cData.user.app_friends[i].star_point;
                    item.fb_name = cData.user.app_friends[i].fb_name;
                    item.fb_imgsrc = cData.user.app_friends[i].fb_imgsrc;
                    if (data.USER_APP_FRIENDS_Dic.ContainsKey(item.uid))
                    {
                        data.USER_APP_FRIENDS_Dic.Remove(item.uid);
                    }
                    data.USER_APP_FRIENDS_Dic.Add(item.uid, item);
                }
                LocalDataManager.Save_USER_APP_FRIENDS(data);
            }

            //리워드기능 0814
            if (cData.user.daily_reward != null)
            {
                // Replaces the stored daily reward with both strings exactly as received.
                LocalDataManager.Save_USER_DAILY_REWARD(new USER_DAILY_REWARD() { days = cData.user.daily_reward.days, r_get = cData.user.daily_reward.r_get });
            }


            if (cData.user.pet != null)
            {
                LOCAL_PET data = new LOCAL_PET();
                Dictionary<string, LOCAL_PET_ITEM> dic = new Dictionary<string, LOCAL_PET_ITEM>();
                List<string> cDataList = new List<string>();
                data.LOCAL_PET_Dic = dic;
                for (int i = 0; i < cData.user.pet.Length; i++)
                {
                    cDataList.Add(cData.user.pet[i].p_idx);
                    LOCAL_PET_ITEM item = new LOCAL_PET_ITEM();
                    item.p_idx = cData.user.pet[i].p_idx;
                    item.p_lv = cData.user.pet[i].p_lv;
					item.free_end_time = cData.user.pet[i].free_end_time;

					if (StaticSet.IS_LOG_GAMESTART)
					{ 
						Debug.Log ("item.free_end_time 4 / " + item.free_end_time);
					}
                    if (data.LOCAL_PET_Dic.ContainsKey(item.p_idx))
                    {
                        data.LOCAL_PET_Dic.Remove(item.p_idx);
                    }
                    data.LOCAL_PET_Dic.Add(item.p_idx, item);
                }

				// The current time is saved alongside the pet data each time a pet list arrives.
				ES2.Save<int>(GameUtilsForWorldMap.GetNowTime (), "REFRESH_TIME_FOR_PET_FREE");
                LocalDataManager.Save_LOCAL_PET(data);
            }

			// Repeated ids are skipped, so "3","3","5" is stored as "3","5".
			if (cData.user.pet_free != null)
			{
				USER_PET_FREE freeData = new USER_PET_FREE ();
				freeData.USER_PET_FREE_List = new List<string> ();			

				for (int i = 0; i < cData.user.pet_free.Length; i++)
				{
					if (freeData.USER_PET_FREE_List.Contains (cData.user.pet_free [i]) == false) 
					{						
						freeData.USER_PET_FREE_List.Add (cData.user.pet_free [i]);
					}
				}
				LocalDataManager.Save_USER_PET_FREE (freeData);
			}

            if (cData.user.pack_chk != null)
            {
                // Saved only when present; a missing pack_chk leaves the stored value unchanged.
                LocalDataManager.Save_USER_PACK_CHK(cData.user.pack_chk);
            }
        }
		
		if (StaticSet.IS_LOG_GAMESTART)
		{
			Debug.Log ("Response 3 / GameStartDatas.isFirstLoading " + GameStartDatas.isFirstLoading);
		}
		
		// The reload happens only on the world map; in other scenes a set IsReLoad has no effect
		// here.
		if (IsReLoad)
        {

			if (StaticSet.IS_LOG_PROTOCOL)
			{
				Debug.Log("Reload!!!");
			}
			if (Buggle2.GameStart.GameStart.Instance().sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
			{
				// World-map state, the saved gate flag and the current play level are all reset
				// before the scene load, so the map starts from idle.
				GameStartDatas.currentWorldMapState = WorldMapState.IDLE;				
				LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO ();
				linfo.isOnGate = false;
				LocalDataManager.Save_LOCAL_INFO (linfo, false);

				if (StaticSet.IS_LOG_GAMESTART)
				{
					Debug.Log ("Response 4 / GameStartDatas.isFirstLoading " + GameStartDatas.isFirstLoading);
				}
				GamePlayDatas.currentPlayLevel = 0;
				Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
            }
		} else 
		{
			// Without a reload, the world map only hides its loading overlay.
			if (Buggle2.GameStart.GameStart.Instance().sceneManager.currentSceneType == SceneManager.SceneType.WorldMap) {
				Core.sceneManager.HideLoadingScene ();
			}
		}


        //앱실행시 월드맵에서 캐릭터 unlock 활성화
        DorteRia.LocalData.USER_GAME_ZONE dataUserGameZone = LocalDataManager.Load_USER_GAME_ZONE();
        // Reads the zones after the saves above, so it sees the reply's zones or, when the reply
        // had no game_zone, the older save.
        if (dataUserGameZone != null)
        {
            foreach (KeyValuePair<string, USER_GAME_ZONE_ITEM> pair in dataUserGameZone.USER_GAME_ZONE_Dic)
            {
                if (pair.Value.stage_unlock == "0")//잠금풀린 월드는 key 체크할 필요 없음
                {
					if (StaticSet.IS_LOG_GATE_FOCUS)
					{
						Debug.Log ("3");
					}
                    // Sends one gate-key request per locked zone, keyed by zid.
                    Protocol_m_json_game_data.RequestWhenGateKeyCheck(pair.Key);
                }
            }
        }

		// The badge count is refreshed after all local data is saved, whether or not a reload was
		// started.
		if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap) {			
			Core.sceneManager.worldMap.SetBadgeCount ();
		}

        yield return null;
    }



}

/*
 * Queues the daily-reward request, and Response later processes the server's JSON reply. Response
 * hides the loading scene, stores the reported day and r_get, then checks the reward fields
 * against that day's entry in the local SPEC_DAILY_REWARD table. A matching reward is applied to
 * local data by type before the daily bonus popup moves on through OnClickOpen_After. A missing
 * reward, a mismatch or an unknown day closes all popups and is reported to analytics.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using DorteRia.LocalData;

public class Protocol_m_json_daily_reward : MonoBehaviour
{
	public Protocol_m_json_daily_reward()
	{
	}
	
	// protocol ( request -> network waiting -> response )
	
	public static void Request()
	{
		if( StaticSet.IS_LOG_PROTOCOL )
			Debug.Log( "Protocol_m_json_daily_reward / Request()" );
		
		// Direct reservation with an empty property dictionary; SetDefaultInfo is applied before
		// the request is registered with the NetworkManager component on the scene object of that
		// name.
		Data_Network dataNetwork = new Data_Network() ;
		dataNetwork.mReservationType = ReservationType.Direct ;
		dataNetwork.Url = BuildSet.ServerURL + "m_json_daily_reward.php" ;
		// The callback name matches this class's name.
		dataNetwork.ResponseCallBack = "Protocol_m_json_daily_reward" ;
		dataNetwork.Properties = new Dictionary< string, string >();
		NetworkManager.SetDefaultInfo( dataNetwork, true );
		GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData( dataNetwork );
	}
	
	public static void Response( string resData )
	{
		if( StaticSet.IS_LOG_PROTOCOL )
			Debug.Log( "Protocol_m_json_daily_reward / Response() / resData // " + resData );

		Core.sceneManager.HideLoadingScene();
		
		if( StaticSet.IS_LOG_PROTOCOL )
			Debug.Log( "Protocol_m_json_daily_reward / Response() / HideLoadingScene" );

		if( Application.platform == RuntimePlatform.WindowsEditor )
		{
			// In the Windows editor the raw reply is written to disk: a project at .../Game/Assets
			// writes to .../Game/DataForCheck, and Create does nothing if the folder already
			// exists.
			string savPath = Application.dataPath.Replace("/Assets", "/DataForCheck");
			DirectoryInfo di = new DirectoryInfo(savPath);
			di.Create();
			NetworkManager.WriteTextToFile( savPath + "/Protocol_m_json_daily_reward", resData );
		}
		
		JSON_DailyReward JSON_CLASS = JsonFx.Json.JsonReader.Deserialize<JSON_DailyReward>( resData );
		
		//saving
		{
			//USER_DAILY_REWARD
			USER_DAILY_REWARD saveData = new USER_DAILY_REWARD();
			// This is saved before any check, so the day record is stored even when the reward is
			// later rejected or already given.
			saveData.days = JSON_CLASS.daily_reward.days;
			saveData.r_get = JSON_CLASS.daily_reward.r_get;
			
			LocalDataManager.Save_USER_DAILY_REWARD(saveData);
		}
		
		//check legitimacy about give option
		bool isValidServerData = true;
		{
			SPEC_DAILY_REWARD containerReward = LocalDataManager.Load_SPEC_DAILY_REWARD();
			
			// int.Parse throws if days is not numeric; a day missing from the table counts as
			// invalid data.
			int nowDays = int.Parse(JSON_CLASS.daily_reward.days);
			if( containerReward.SPEC_DAILY_REWARD_ITEM_Dic.ContainsKey(nowDays) )
			{
				SPEC_DAILY_REWARD_ITEM isFinishCheck = containerReward.SPEC_DAILY_REWARD_ITEM_Dic[nowDays];
				
				// A missing reward field means the day was already claimed, and this exits before
				// the OnClickOpen_After call.
				if( JSON_CLASS.daily_reward.r_type == null || JSON_CLASS.daily_reward.r_idx == null || JSON_CLASS.daily_reward.r_cnt == null )
				{
					Core.popupManager.TurnOffAll();
					if(StaticSet.IS_LOG_PROTOCOL)
						Debug.Log( "Protocol_m_json_daily_reward / Response / item is already given" );
					if( Analytics.gua != null ) Analytics.gua.sendExceptionHit("Protocol_m_json_daily_reward / Response / item is already given", true);
					return;
				}
				
				
				// All three fields must equal the table entry; one mismatch rejects the whole
				// reward.
				if( JSON_CLASS.daily_reward.r_type != isFinishCheck.r_type )
					isValidServerData = false;
				if( JSON_CLASS.daily_reward.r_idx != isFinishCheck.r_idx )
					isValidServerData = false;
				if( JSON_CLASS.daily_reward.r_cnt != isFinishCheck.r_cnt )
					isValidServerData = false;
			}
			else
				isValidServerData = false;
		}
		
		if( isValidServerData == true )
		{
			// An r_type outside these cases changes nothing but still reaches OnClickOpen_After.
			switch( JSON_CLASS.daily_reward.r_type )
			{
			case "honey" :
			case "ticket" :
				if(StaticSet.IS_LOG_PROTOCOL)
					Debug.Log( "honey / ticket" );

				//firstly update myinfo
				if(JSON_CLASS.myinfo != null)
				{
					//ref m_json_myinfo save code
					
					//saving
					{
						USER_INFO myInfo = LocalDataManager.Load_USER_INFO();
						
						// Some fields keep their stored values when the reply omits them; gid,
						// star_point, ticket, max_heart and like_app are always overwritten.
						if( JSON_CLASS.myinfo.uid != null ) myInfo.uid = JSON_CLASS.myinfo.uid;
						
						myInfo.gid = JSON_CLASS.myinfo.gid;
						
						myInfo.star_point = JSON_CLASS.myinfo.star_point;
						myInfo.ticket = JSON_CLASS.myinfo.ticket;
						myInfo.max_heart = JSON_CLASS.myinfo.max_heart;
						if( JSON_CLASS.myinfo.fb_credit != null ) myInfo.fb_credit = JSON_CLASS.myinfo.fb_credit;
						myInfo.like_app = JSON_CLASS.myinfo.like_app;
						if( JSON_CLASS.myinfo.start_unix_time != null ) myInfo.start_unix_time = JSON_CLASS.myinfo.start_unix_time;
						if( JSON_CLASS.myinfo.message != null ) myInfo.message = JSON_CLASS.myinfo.message;
						
						LocalDataManager.Save_USER_INFO(myInfo);
					}
				}
				
				break;
			case "heart" :
				if(StaticSet.IS_LOG_PROTOCOL)
					Debug.Log( "heart" );

				LOCAL_INFO saveData = LocalDataManager.Load_LOCAL_INFO();

				//directly update local
				saveData.AddHeart( int.Parse(JSON_CLASS.daily_reward.r_cnt) );
				LocalDataManager.Save_LOCAL_INFO(saveData, false);
				break;
			case "item" :
				if(StaticSet.IS_LOG_PROTOCOL)
					Debug.Log( "item" );

				//directly update local
				{
					LOCAL_INFO saveData2 = LocalDataManager.Load_LOCAL_INFO();
					// Each r_idx maps to a different slot, so "7" fills item_2 and "9" fills
					// item_1; an unlisted index saves nothing.
					switch( JSON_CLASS.daily_reward.r_idx )
					{
					case "7" :
						saveData2.item_2 += int.Parse(JSON_CLASS.daily_reward.r_cnt);
						LocalDataManager.Save_LOCAL_INFO(saveData2, false);
						break;
					case "8" :
						saveData2.item_3 += int.Parse(JSON_CLASS.daily_reward.r_cnt);
						LocalDataManager.Save_LOCAL_INFO(saveData2, false);
						break;
					case "9" :
						saveData2.item_1 += int.Parse(JSON_CLASS.daily_reward.r_cnt);
						LocalDataManager.Save_LOCAL_INFO(saveData2, false);
						break;
					case "10" :
						saveData2.item_4 += int.Parse(JSON_CLASS.daily_reward.r_cnt);
						LocalDataManager.Save_LOCAL_INFO(saveData2, false);
						break;
					}
				}
				
				break;
			}
			
			Core.popupManager.dailyBonusPopup.GetComponent<Popup_DailyBonus>().OnClickOpen_After();
		}
		else
		{
			Core.popupManager.TurnOffAll();
			if(StaticSet.IS_LOG_PROTOCOL)
				Debug.Log( "Protocol_m_json_daily_reward / Response / reward data is not authenticated" );
			if( Analytics.gua != null ) Analytics.gua.sendExceptionHit("Protocol_m_json_daily_reward / Response / reward data is not authenticated", true);
		}
	}
}

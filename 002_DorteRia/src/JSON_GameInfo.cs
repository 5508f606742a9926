/*
 * Plain data classes that JsonFx fills from the server's game-info reply, matching fields to JSON
 * keys by name, so renaming a field stops it from being filled. JSON_GameInfo is the root and
 * holds the user record plus the ad, notice, respin, token-shop and event sections. Most user
 * numbers arrive as strings, and the game-info reader converts them with int.Parse.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections.Generic;

public class JSON_Respin
{
	/// <summary>
	/// Passed together with cool_time to RetrySpinManager.SetFreeSpinInfo, but only when the respin
	/// section is present.
	/// </summary>
	public int free_spin;
	public long cool_time;
}

public class JSON_InterstitialInfo
{
    public int view_count;
    public string start_date;
    public int group_code;
    public int enabled;

    /// <summary>
    /// DateTime counterpart of the string start_date; JsonFx fills it only if the reply has a key
    /// with exactly this name.
    /// </summary>
    public DateTime dtStart_date;
}

public class JSON_ADReward
{
    /// <summary>
    /// Reward entries keyed by string; when this section is non-null, the whole JSON_GameInfo, not
    /// just this field, goes to ADConditionManager.InitADConditionManager.
    /// </summary>
    public Dictionary<string, ADRewardItem> user_reward;
    public string watched;
}

public class JSON_GameInfo
{
	public string network_result;
	public string ca_command;
	public JSON_GameInfo_User user;
	/// <summary>
	/// The @ prefix lets the C# keyword event serve as the field name, so it still matches the JSON
	/// key "event".
	/// </summary>
	public JSON_EventInfo @event;

    public JSON_ADReward ad_reward;
    public JSON_InterstitialInfo interstitial;

	//0811 공지사항
	public JSON_GameInfo_Notice notice;

    //0815 리워드체크 리스폰
	public int welcome;
	/// <summary>
	/// Used only when non-null; the welcome flag above sets c_data.isWelcomeBack only when it
	/// equals 1, and a missing key leaves it 0.
	/// </summary>
	public JSON_Respin respin;

	//719이벤트 토큰 상점 추가 
	public JSON_GameInfo_Token_Shop token_shop;
	/// <summary>
	/// Saved as a string under the ES2 key IS_FB_LOGIN_BY_GAME_INFO on every reply.
	/// </summary>
	public string is_fb_login;
}

public class JSON_EventInfoBase
{
	/// <summary>
	/// The base returns null and reports no data; the game-info reader calls GetEventData only
	/// after IsEventDataContains returns true.
	/// </summary>
	public virtual JSON_EventData GetEventData()
	{
		return null;
	}

	public virtual bool IsEventDataContains()
	{
		return false;
	}
}

//719이벤트 추가
public class JSON_GameInfo_Token_Shop
{
	public bool enabled;
	/// <summary>
	/// Handed whole to TokenShopInfo.InitTokenShopInfo, and only when enabled is true.
	/// </summary>
	public JSON_TokenShop_ProductList[] product_list;
}

public class JSON_TokenShop_ProductList
{
	public int product_id;
	public string product_type;
	public int sale_item1_id;
	public int sale_item1_cnt;
	public int sale_item2_id;
	public int sale_item2_cnt;
	public int token_price;
	public long purchase_left_time;
	public bool enable_ad;
}


public class JSON_GameInfo_User
{
	public JSON_GameInfo_User_Info info;
	public JSON_GameInfo_User_Game[] game;
	public JSON_GameInfo_User_GameZone[] game_zone;
	public JSON_GameInfo_User_App_Friends[] app_friends;

	public JSON_GameInfo_User_DailyReward daily_reward;

	public JSON_GameInfo_User_Pet[] pet;
	/// <summary>
	/// Pet ids; repeated ids are dropped when copied into USER_PET_FREE.
	/// </summary>
	public string[] pet_free;

	public string pack_chk;//0815,iab 구매한 유저에 대한 항목

	//in-app purchase error 처리
	public string is_paying_user;
}

public class JSON_GameInfo_User_Info
{
	public string uid;
	public string gid;
	/// <summary>
	/// Converted with int.Parse by the game-info reader, so a null or non-numeric value throws
	/// there; gid, ticket, max_heart, like_app and message are parsed the same way.
	/// </summary>
	public string star_point;
	public string ticket;
	public string max_heart;
	public string fb_credit;
	public string like_app;
	public string start_unix_time;
	public string message;
	public string wdate;
}

public class JSON_GameInfo_User_Game
{
	public string gid;
	public string best_score;
	public string star_point;
}

public class JSON_GameInfo_User_GameZone
{
	public string zid;
	public string stage_unlock;
	public string open_key_cnt;
	public string freekey_time;
	public string key_cnt;
	/// <summary>
	/// Copied index by index into the local game-zone item's send_uid.
	/// </summary>
	public string[] send_uid;
}

public class JSON_GameInfo_User_App_Friends
{
	public string uid;
	public string gid;
	public string star_point;
	public string fb_name;
	public string fb_imgsrc;
}

public class JSON_GameInfo_User_DailyReward
{
    public string days;
    public string r_get;//0814 데일리리워드 가능유무 체크
}

public class JSON_GameInfo_User_Pet
{
	public string p_idx;
	public string p_lv;
	public string free_end_time;
}

//0811 공지사항
public class JSON_GameInfo_Notice
{
	public bool enabled;
	/// <summary>
	/// Passed to NoticeManager.SetNoticeItemList only when enabled is true.
	/// </summary>
	public JSON_GameInfo_NoticeListInfo[] list;
}

public class JSON_GameInfo_NoticeListInfo
{
	public int seq;
	public string title_img;
	public string description;
	public int notice_type;
	public int lines;
	public string link_url;
}

/*
 * Request builds a queued form post carrying the session defaults plus the type and version
 * fields, and hands it to NetworkManager only when reachability is verified. NetworkManager later
 * finds this class by name and calls Response with the reply text. Response deserializes the
 * reply, stores each table present in it keyed by its id column, and copies honey price rows into
 * their stored form. It then saves the data version info and moves on to the game info request, so
 * startup goes on from here.
 */
using System.Collections.Generic;
using DorteRia.LocalData;
using UnityEngine;

/// <summary>
/// Downloads the spec tables that mobile_auth found out of date. The reply's tables are saved,
/// then the table versions mobile_auth set aside are committed, and the game info is asked for
/// (through the Facebook friend list when signed in).
/// </summary>
public class Protocol_m_json_schema_data
{
    /// <summary>
    /// versions goes out unchanged as the version field; type goes as its decimal text.
    /// </summary>
    public static void Request(int type, string versions)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_schema_data / Request() / " + versions);

        Data_Network data = new Data_Network();
        // Reservation requests wait behind earlier ones, and a failed reply keeps this one at the
        // queue's head until FlushProtocols.
        data.mReservationType = ReservationType.Reservation;
        data.Url = BuildSet.ServerURL + "m_json_schema_data.php";
        // NetworkManager resolves this string as a type name and calls its static
        // Response(string), so it must match the class name exactly.
        data.ResponseCallBack = "Protocol_m_json_schema_data";
        data.Properties = new Dictionary<string, string>();
        // true adds fb_id and access_token when the player is signed in to Facebook.
        NetworkManager.SetDefaultInfo(data, true);
        data.Properties.Add("type", type.ToString());
        data.Properties.Add("version", versions);

        // On any other status the request is dropped rather than queued, so Response never runs
        // and the chain stops here.
        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data);
    }

    public static void Response(string resData)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_schema_data / Response() / " + resData);

        JSON_Schema_Data cData = JsonFx.Json.JsonReader.Deserialize<JSON_Schema_Data>(resData);
        // A reply without a data or static section counts as one with no tables, so every save
        // below is skipped.
        JSON_Schema_Data_Data tables = cData.data ?? new JSON_Schema_Data_Data();
        JSON_Schema_Data_Static statics = cData.@static ?? new JSON_Schema_Data_Static();

        // Each table is saved only when the reply carries it.
        if (tables.spec_option != null)
            LocalDataManager.Save_SPEC_OPTION(new SPEC_OPTION { SPEC_OPTION_Dic = ToDic(tables.spec_option, i => i.oid) });
        if (tables.spec_game_map_m != null)
            LocalDataManager.Save_SPEC_GAME_MAP_M(new SPEC_GAME_MAP_M { SPEC_GAME_MAP_M_Dic = ToDic(tables.spec_game_map_m, i => i.gid) });
        if (tables.spec_game_zone_m != null)
            LocalDataManager.Save_SPEC_GAME_ZONE(new SPEC_GAME_ZONE { SPEC_GAME_ZONE_Dic = ToDic(tables.spec_game_zone_m, i => i.zid) });
        if (tables.spec_item_m != null)
            LocalDataManager.Save_SPEC_ITEM(new SPEC_ITEM { SPEC_ITEM_Dic = ToDic(tables.spec_item_m, i => i.iid) });
        if (tables.spec_daily_reward_m != null)
            LocalDataManager.Save_SPEC_DAILY_REWARD(new SPEC_DAILY_REWARD { SPEC_DAILY_REWARD_ITEM_Dic = ToDic(tables.spec_daily_reward_m, i => i.dr_idx) });
        if (tables.spec_package_price_m != null)
            LocalDataManager.Save_SPEC_PACKAGE_PRICE(new SPEC_PACKAGE_PRICE { SPEC_PACKAGE_PRICE_Dic = ToDic(tables.spec_package_price_m, i => i.p_idx) });
        if (tables.spec_package_item_m != null)
            LocalDataManager.Save_SPEC_PACKAGE_ITEM_M(new SPEC_PACKAGE_ITEM_M { SSPEC_PACKAGE_ITEM_M_Dic = ToDic(tables.spec_package_item_m, i => i.pi_idx) });
        if (tables.spec_item_price_m != null)
            LocalDataManager.Save_SPEC_ITEM_PRICE_M(new SPEC_ITEM_PRICE_M { SPEC_ITEM_PRICE_M_Dic = ToDic(tables.spec_item_price_m, i => i.p_idx) });

        if (statics.spec_honey_price_m != null)
        {
            SPEC_HONEY_PRICE honeyPrice = new SPEC_HONEY_PRICE { SPEC_HONEY_PRICE_Dic = new Dictionary<int, SPEC_HONEY_PRICE_ITEM>() };
            // Rows are keyed by hid, the id IAPManager.GetHID returns for a bought honey pack; a
            // repeated hid keeps the last row.
            foreach (spec_honey_price p in statics.spec_honey_price_m)
                honeyPrice.SPEC_HONEY_PRICE_Dic[p.hid] = new SPEC_HONEY_PRICE_ITEM { hid = p.hid, h_grp = p.h_grp, honey = p.honey, price = p.price, discount_rate = p.discount_rate, origin_honey = p.origin_honey, image_url = p.image_url, on_sale = p.on_sale };
            LocalDataManager.Save_SPEC_HONEY_PRICE(honeyPrice);
        }
        if (statics.spec_pet_m != null)
            LocalDataManager.Save_SPEC_PET(new SPEC_PetContainer { SPEC_PET_ITEM_Dic = statics.spec_pet_m });
        if (statics.spec_pet_level_m != null)
            LocalDataManager.Save_SPEC_PET_LEVEL(new SPEC_PetLevelContainer { SPEC_PET_LEVEL_ITEM_Dic = statics.spec_pet_level_m });
        if (statics.respin != null)
            GameDataManager.RetrySpinManager.SetSpinSpec(statics.respin);

        // Runs whether or not any table came in the reply.
        LocalDataManager.Save_DATA_VERSION_INFO();

        // Signed-in players continue through the Facebook friend call; others request game info at
        // once with an empty string.
        if (Facebook.Unity.FB.IsLoggedIn)
            Buggle2.GameStart.GameStart.Instance().mFacebookManager.CallAPI_friends_ForGameInfo();
        else
            Protocol_m_json_gameinfo.Request(string.Empty);
    }

    /// <summary>
    /// A repeated key keeps the later item: two rows with gid 5 leave only the second. Callers pass
    /// only non-null arrays, since foreach over null throws.
    /// </summary>
    static Dictionary<int, T> ToDic<T>(T[] items, System.Func<T, int> key)
    {
        Dictionary<int, T> dic = new Dictionary<int, T>();
        foreach (T item in items)
            dic[key(item)] = item;
        return dic;
    }
}

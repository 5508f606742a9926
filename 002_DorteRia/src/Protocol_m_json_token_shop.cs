using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Token shop requests: "buy" a product with tokens, or "reset" the daily deal after an ad.
/// The reply gives the token balance, the seconds until the daily deal returns, and whether it worked.</summary>
public class Protocol_m_json_token_shop
{
    class JSON_TokenShop_Result
    {
        public string network_result;
        public string ca_command;
        public int token;
        public int purchase_left_time;
        public bool result;
    }

    static Action<int, int, bool> OnCallBack;

    public static void Request(int productId, string purchaseType, Action<int, int, bool> onResult)
    {
        OnCallBack = onResult;
        Data_Network data = new Data_Network();
        data.mReservationType = ReservationType.Direct;
        data.Url = BuildSet.ServerURL + "m_json_token_shop.php";
        data.ResponseCallBack = "Protocol_m_json_token_shop";
        data.Properties = new Dictionary<string, string>();
        NetworkManager.SetDefaultInfo(data, true);
        data.Properties.Add("product_id", productId.ToString());
        data.Properties.Add("purchase_type", purchaseType);
        GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data);
    }

    public static void Response(string resData)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_token_shop / Response() / " + resData);
        JSON_TokenShop_Result cData = JsonFx.Json.JsonReader.Deserialize<JSON_TokenShop_Result>(resData);
        if (OnCallBack != null)
            OnCallBack(cData.token, cData.purchase_left_time, cData.result);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A spin of the retry wheel: spin type "0" is the free spin, "1" costs honey. The reply
/// gives the honey balance, the 1-based slot the wheel stops on and the seconds until the next free spin.</summary>
public class Protocol_m_json_spin
{
    class JSON_Spin_Result
    {
        public string network_result;
        public string ca_command;
        public string result;
        public int credit;
        public int reward_idx;
        public long cool_time;
    }

    static Action<int, int, long> OnCallBack;

    public static void Request(string count, string spinType, Action<int, int, long> onResult)
    {
        OnCallBack = onResult;
        Data_Network data = new Data_Network();
        data.mReservationType = ReservationType.Direct;
        data.Url = BuildSet.ServerURL + "m_json_spin.php";
        data.ResponseCallBack = "Protocol_m_json_spin";
        data.Properties = new Dictionary<string, string>();
        NetworkManager.SetDefaultInfo(data, true);
        data.Properties.Add("spin_count", count);
        data.Properties.Add("spin_type", spinType);
        GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data);
    }

    public static void Response(string resData)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_spin / Response() / " + resData);
        JSON_Spin_Result cData = JsonFx.Json.JsonReader.Deserialize<JSON_Spin_Result>(resData);
        if (cData.result != "1")
        {
            NetworkManager.ShowConnectLost();
            return;
        }
        if (OnCallBack != null)
            OnCallBack(cData.credit, cData.reward_idx, cData.cool_time);
    }
}

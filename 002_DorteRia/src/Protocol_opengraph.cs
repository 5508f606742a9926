/*
 * Builds a queued request to m_json_opengraph.php carrying type, level and star, and hands it to
 * NetworkManager only while the reachability check reports the network as verified. Otherwise the
 * request is dropped, with no retry. Response only logs the reply, when protocol logging is on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Shares a story with the server: type "1" a cleared level with its stars, "4" an opened gate.</summary>
public class Protocol_opengraph
{
    public static void Request(string type, string level, string star)
    {
        Data_Network data = new Data_Network();
        data.mReservationType = ReservationType.Reservation;
        data.Url = BuildSet.ServerURL + "m_json_opengraph.php";
        data.ResponseCallBack = "Protocol_opengraph";
        data.Properties = new Dictionary<string, string>();
        NetworkManager.SetDefaultInfo(data, true);
        data.Properties.Add("type", type);
        data.Properties.Add("level", level);
        data.Properties.Add("star", star);
        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data);
    }

    public static void Response(string resData)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_opengraph / Response() / " + resData);
    }
}

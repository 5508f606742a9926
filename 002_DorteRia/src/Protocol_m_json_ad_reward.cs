/*
 * Sends an ad reward claim and hands the parsed reply to the caller. Request keeps the callback in
 * a static field that Response reads, so only the most recent caller gets the reply.
 */
using UnityEngine;

public class Protocol_m_json_ad_reward : MonoBehaviour
{
	public delegate void deleResultCallBack(NET_ADResultInfo tokenValue);

	private static Protocol_m_json_ad_reward.deleResultCallBack resultCallBack;

	public static void Request(string reward_id, string ad_watched, Protocol_m_json_ad_reward.deleResultCallBack callBack)
	{
		// Stored before the network check, so an offline call still replaces the earlier callback
		// even though nothing is sent.
		Protocol_m_json_ad_reward.resultCallBack = callBack;
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_ad_reward / Request()");
		}
		if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
		{
			return;
		}
		Data_Network data_Network = new Data_Network();
		data_Network.mReservationType = ReservationType.Direct;
		data_Network.Url = BuildSet.ServerURL + "m_json_ad_reward.php";
		data_Network.ResponseCallBack = "Protocol_m_json_ad_reward";
		data_Network.Properties = new System.Collections.Generic.Dictionary<string, string>();
		NetworkManager.SetDefaultInfo(data_Network, true);
		data_Network.Properties.Add("reward_id", reward_id);
		data_Network.Properties.Add("ad_watched", ad_watched);
		UnityEngine.GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data_Network);
	}

	public static void Response(string resData)
	{
		if (StaticSet.IS_LOG_PROTOCOL)
		{
			Debug.Log("Protocol_m_json_ad_reward / Response() / resData // " + resData);
		}
		NET_ADResultInfo nET_ADResultInfo = JsonFx.Json.JsonReader.Deserialize<NET_ADResultInfo>(resData);
		// A reply with a ca_command stops here, so neither the callback nor the orientation reset
		// runs.
		if (!nET_ADResultInfo.IsOk())
		{
			return;
		}
		Protocol_m_json_ad_reward.resultCallBack(nET_ADResultInfo);
		// Resets orientation for popups after the callback has run.
		Core.orientationManager.SetOrientationForPopups();
	}
}

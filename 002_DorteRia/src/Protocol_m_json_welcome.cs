/*
 * Sends the m_json_welcome request through NetworkManager and handles its JSON reply. Request
 * stores the caller's callback in one static field, so a later Request replaces the callback of an
 * earlier one. Response deserializes the reply into NET_Result and passes fb_credit to that
 * callback, but only when its result is 1.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class NET_Result
{
    public string ca_command;
    public int result;
    public int fb_credit;
    public int network_result;

    public NET_Result(){}

    public bool IsOk()
    {
        // Any result other than 1 counts as failure and is logged with ca_command.
        if( result == 1 )
            return true;

        Debug.LogErrorFormat("NET_ADResultInfo Error : {0}", ca_command);
        return false;
    }
}

public class Protocol_m_json_welcome : MonoBehaviour
{
    public delegate void deleResultCallBack(int tokenValue);
    static deleResultCallBack resultCallBack;
	
    public static void Request(string ad_show, deleResultCallBack callBack)
    {        
        resultCallBack = callBack;

        if( StaticSet.IS_LOG_PROTOCOL )  
            Debug.Log ("Protocol_m_json_welcome / Request()");

        // Without a verified connection no request is registered, so neither Response nor the
        // callback runs for this call.
        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
        {
            return;
        }

        Data_Network info = new Data_Network ();
        info.mReservationType = ReservationType.Direct;
        info.Url = BuildSet.ServerURL + "m_json_welcome.php";
        info.ResponseCallBack = "Protocol_m_json_welcome";
        
        info.Properties = new Dictionary<string, string>();
        NetworkManager.SetDefaultInfo( info, true );
		info.Properties.Add( "ad_show",        ad_show );
  
        GameObject.Find  ("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(info);
    }

    public static void Response(string resData)
    {
        if( StaticSet.IS_LOG_PROTOCOL )  
            Debug.Log ("Protocol_m_json_welcome / Response() / resData // " + resData);
        NET_Result info = JsonReader.Deserialize<NET_Result>(resData);                
        // The loading scene is hidden before the result is checked, so it also closes on failure.
        Core.sceneManager.HideLoadingScene();
        if( !info.IsOk() ) 
            return;

        resultCallBack(info.fb_credit);

        Core.orientationManager.SetOrientationForPopups();
    }
}

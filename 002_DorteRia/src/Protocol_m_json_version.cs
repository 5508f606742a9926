using System;
using System.Collections.Generic;
using DorteRia.LocalData;
using UnityEngine;

/// <summary>
/// The version check at launch: asks the server for its current and minimum app versions and its
/// notice. An app older than the minimum gets the update popup with no way past it; an app older
/// than the current version is told once per new version, and may close the popup.
/// </summary>
public class Protocol_m_json_version
{
    static Protocol_m_json_version instance;

    public static Protocol_m_json_version Instance()
    {
        if (instance == null)
            instance = new Protocol_m_json_version();
        return instance;
    }

    public void Request()
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_version / Request()");

        Data_Network data = new Data_Network();
        data.mReservationType = ReservationType.Reservation;
        data.Url = BuildSet.ServerURL + "m_json_version.php";
        data.ResponseCallBack = "Protocol_m_json_version";
        data.Properties = new Dictionary<string, string>();
        NetworkManager.SetDefaultInfo(data, false);

        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            GameObject.Find("NetworkManager").GetComponent<NetworkManager>().Regist_NetworkData(data);
    }

    public static void Response(string resData)
    {
        if (StaticSet.IS_LOG_PROTOCOL)
            Debug.Log("Protocol_m_json_version / Response() / " + resData);

        JSON_VERSION_ROOT version = JsonFx.Json.JsonReader.Deserialize<JSON_VERSION_ROOT>(resData);
        GameStartDatas.JSONVersionData = version;
        if (version == null)
            return;

        if (IsOlder(StaticSet.AppVer, version.min_version))
        {
            ShowUpdatePopup(version.notice, true);
        }
        else if (IsOlder(StaticSet.AppVer, version.current_version)
                 && (!ES2.Exists(DefineKey.KeyName_UPDATE_NOTICE_VERSION) || ES2.Load<string>(DefineKey.KeyName_UPDATE_NOTICE_VERSION) != version.current_version))
        {
            ES2.Save<string>(version.current_version, DefineKey.KeyName_UPDATE_NOTICE_VERSION);
            ShowUpdatePopup(version.notice, false);
        }
    }

    static void ShowUpdatePopup(string notice, bool isForce)
    {
        Popup_Update popup = Core.popupManager.updatePopup.GetComponent<Popup_Update>();
        Core.popupManager.TurnOffAll();
        Core.popupManager.TurnOn(PopupManager.PopupType.Update, null);
        popup.SetUpdateText(notice ?? "");
        popup.TurnOnUpdateBtn();
        popup.TurnOffOKBtn();
        if (isForce)
            popup.TurnOffCloseBtn();
        else
            popup.TurnOnCloseBtn();
        popup.isForceUpdate = isForce;
    }

    /// <summary>Whether dotted version a ("1.2.0") comes before b; an empty b is no version.</summary>
    static bool IsOlder(string a, string b)
    {
        if (string.IsNullOrEmpty(b))
            return false;
        string[] x = a.Split('.');
        string[] y = b.Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            int xi = i < x.Length ? int.Parse(x[i]) : 0;
            int yi = i < y.Length ? int.Parse(y[i]) : 0;
            if (xi != yi)
                return xi < yi;
        }
        return false;
    }
}

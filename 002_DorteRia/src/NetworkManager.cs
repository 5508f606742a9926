using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using DorteRia.LocalData;
using UnityEngine;

/// <summary>
/// Posts each registered request to the game server as a form. Reservation requests go out one at a
/// time in the order they came; Direct ones go at once. Each reply is handed, on the main loop, to the
/// static Response(string) of the class named in ResponseCallBack (as a coroutine when it returns
/// IEnumerator). A failed or empty reply opens the connection-lost popup and stops the queue, with
/// the failed request kept at its head, until FlushProtocols sends again.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public static string Signed_Key;
    public static bool IsFirstLogin;

    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

    readonly List<Data_Network> reservations = new List<Data_Network>();
    bool sending;
    bool stopped;

    /// <summary>Adds what every request but auth carries: the session and the device, and the
    /// Facebook identity when withFacebook is set and the player is signed in.</summary>
    public static void SetDefaultInfo(Data_Network data, bool withFacebook)
    {
        USER_INFO userInfo = LocalDataManager.Load_USER_INFO();
        data.Properties["uid"] = userInfo.uid ?? "";
        data.Properties["signed_key"] = Signed_Key ?? "";
        data.Properties["network_order"] = PlayerPrefs.GetInt("NetworkOrder", 0).ToString();
        data.Properties["device_id"] = SystemInfo.deviceUniqueIdentifier;
        data.Properties["device"] = StaticSet.GetPlatformString();
        data.Properties["userversion"] = StaticSet.AppVer;
        if (withFacebook && Facebook.Unity.FB.IsLoggedIn)
        {
            data.Properties["fb_id"] = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            data.Properties["access_token"] = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    public static void SaveNetworkOrder(int order)
    {
        PlayerPrefs.SetInt("NetworkOrder", order);
    }

    public static void WriteTextToFile(string path, string text)
    {
        File.WriteAllText(path, text);
    }

    public void Regist_NetworkData(Data_Network data)
    {
        if (data.mReservationType == ReservationType.Direct)
        {
            StartCoroutine(Send(data));
            return;
        }
        reservations.Add(data);
        SendNext();
    }

    /// <summary>Puts a request ahead of every waiting one.</summary>
    public void Regist_FirstNetworkData(Data_Network data)
    {
        reservations.Insert(sending ? Math.Min(1, reservations.Count) : 0, data);
        SendNext();
    }

    /// <summary>Sends the waiting requests again after a failure.</summary>
    public void FlushProtocols()
    {
        stopped = false;
        SendNext();
    }

    public void AllDelete_NetworkData()
    {
        reservations.Clear();
        stopped = false;
    }

    void SendNext()
    {
        if (sending || stopped || reservations.Count == 0 || !gameObject.activeInHierarchy)
            return;
        sending = true;
        StartCoroutine(Send(reservations[0]));
    }

    IEnumerator Send(Data_Network data)
    {
        if (StaticSet.IS_LOG_NETWORK)
            Debug.Log("NetworkManager / send " + data.Url);
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> pair in data.Properties)
            form[pair.Key] = pair.Value ?? "";
        Task<string> post = Post(data.Url, form);
        while (!post.IsCompleted)
            yield return null;

        string reply = post.Status == TaskStatus.RanToCompletion ? post.Result : null;
        bool reserved = data.mReservationType == ReservationType.Reservation;
        if (string.IsNullOrEmpty(reply))
        {
            Debug.LogError("NetworkManager: no reply from " + data.Url + (post.Exception != null ? ": " + post.Exception.GetBaseException().Message : ""));
            if (reserved)
            {
                sending = false;
                stopped = true;
            }
            ShowConnectLost();
            yield break;
        }

        if (reserved)
        {
            reservations.Remove(data);
            sending = false;
        }
        Dispatch(data.ResponseCallBack, reply);
        if (reserved)
            SendNext();
    }

    static async Task<string> Post(string url, Dictionary<string, string> form)
    {
        HttpResponseMessage response = await http.PostAsync(url, new FormUrlEncodedContent(form)).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            return null;
        return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
    }

    void Dispatch(string className, string reply)
    {
        Type type = typeof(NetworkManager).Assembly.GetType(className);
        MethodInfo response = type != null ? type.GetMethod("Response", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string) }, null) : null;
        if (response == null)
        {
            Debug.LogError("NetworkManager: no " + className + ".Response(string)");
            return;
        }
        try
        {
            IEnumerator routine = response.Invoke(null, new object[] { reply }) as IEnumerator;
            if (routine != null)
                StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>Closes the popups and the loading overlay and opens the connection-lost popup.</summary>
    public static void ShowConnectLost()
    {
        if (Core.sceneManager != null)
            Core.sceneManager.HideLoadingScene();
        if (Core.popupManager == null)
            return;
        Core.popupManager.TurnOffAll();
        Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
        Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
    }
}

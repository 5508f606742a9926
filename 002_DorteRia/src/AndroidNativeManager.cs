/*
 * Sends permission requests and checks from the game to a Java PermissionRequester and routes the
 * text replies back to a one-shot callback. Awake captures the Android activity once, CallJavaFunc
 * stores the caller's callback before invoking Java, and CallUnityFunc parses the reply, fires the
 * matching callback and clears it. A PlayerPrefs flag separately records whether the player has
 * already been asked.
 */
using System;
using UnityEngine;

// Android 네이티브 관련 설정

public class AndroidNativeManager : MonoBehaviour
{
    static AndroidNativeManager instance;
    AndroidJavaObject gRAndroidNativeActivityInstance;
    bool isSet;

    public enum AndroidNativeDataType
    {
        EssentialData,
        AdditionalData,
        RegistGCMID,
        RegistAccountIdxWithGCM,
        LogoutGCM,
        RequestPermissions,
        Permissions
    }
    #region Android

    AndroidJavaObject currentActivity;
    AndroidJavaObject currentContext;

    #endregion

    /// <summary>
    /// Reuses any manager already in the scene, otherwise creates one on a new GameObject, so
    /// callers always get a non-null instance.
    /// </summary>
    public static AndroidNativeManager Instance
    {
        get
        {

            if (null == instance)
            {
                instance = (AndroidNativeManager)FindObjectOfType(typeof(AndroidNativeManager));
            }
            if (null == instance)
            {
                var obj = new GameObject("AndroidNativeManager");
                instance = obj.AddComponent<AndroidNativeManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// isSet becomes true only if the activity and context lookups all succeed; otherwise
    /// CallJavaFunc silently does nothing.
    /// </summary>
    void Awake()
    {
        try {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

            isSet = true;
        } catch (Exception e) {
            Debug.Log("[AndroidNativeManager] Awake error : " + e.ToString());
        }
    }

    public void CallJavaFunc( AndroidNativeDataType dataType, Action<string[]> callback = null, string param1 = null, string params2 = null)
    {
        try
        {
            if(!isSet) return;

            // The Java method name is "Get" plus the enum name, e.g. RequestPermissions gives
            // "GetRequestPermissions".
            string funcName = string.Format("Get{0}", dataType.ToString());

            // Only the two permission types reach Java; every other value falls through and its
            // callback is never stored.
            switch (dataType)
            {
                case AndroidNativeDataType.RequestPermissions:
                    // The callback is stored before the Java call, replacing any still-pending
                    // one.
                    RequestPermissionsCB = callback;
                    currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        AndroidJavaObject currentObject = new AndroidJavaObject("com.dorteria.androidnative.PermissionRequester", currentActivity);
                        currentObject.Call(funcName);
                    }));

                    break;
                case AndroidNativeDataType.Permissions:
                    PermissionsCB = callback;
                    AndroidJavaObject initObject = new AndroidJavaObject("com.dorteria.androidnative.PermissionRequester", currentActivity);
                    initObject.Call(funcName);

                    break;
            }
        }catch(Exception e)
        {
            Debug.LogFormat("[AndroidNativeManager] CallJavaFunc error : {0}", e.ToString());
        }
    }

    /// <summary>
    /// Splits the reply on newlines, dropping empty lines; the first line picks the callback and
    /// the rest become its arguments, e.g. "Permissions\nA\nB" calls PermissionsCB with ["A","B"].
    /// </summary>
    void CallUnityFunc(string str)
    {
        var splited = str.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        string funcName = splited[0];

        string[] param = new string[splited.Length - 1];
        for (int i = 1; i < splited.Length; i++)
        {
            param[i - 1] = splited[i];
        }

        switch (funcName)
        {
            case "Permissions":
                if (PermissionsCB != null)
                {
                    PermissionsCB(param);
                    // Cleared after one use, so a repeated reply does nothing until CallJavaFunc
                    // stores a new callback.
                    PermissionsCB = null;
                }

                break;
            case "RequestPermissions":
                if (RequestPermissionsCB != null)
                {
                    RequestPermissionsCB(param);
                    RequestPermissionsCB = null;
                }
                break;
        }
    }

    private string Have_Asked_Permission_Key = "Have_Asked_Permission_Key";

    public bool HaveAskedPermission()
    {
        bool haveAsked = false;

        // A missing key reads as 0, so only a stored 1 counts as asked.
        int value = PlayerPrefs.GetInt(Have_Asked_Permission_Key, 0);

        if (value == 1)
            haveAsked = true;

        return haveAsked;
    }

    public void SetAskedPermission()
    {
        PlayerPrefs.SetInt(Have_Asked_Permission_Key, 1);
    }


    #region Delegate
    /// <summary>
    /// Static, so this pending callback is shared by all instances, unlike PermissionsCB.
    /// </summary>
    static Action<string[]> RequestPermissionsCB;
    Action<string[]> PermissionsCB;

    #endregion
}

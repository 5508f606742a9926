using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>Reports the game's funnel, ad, purchase and level events as Facebook app events.</summary>
public static class FacebookAppEventManager
{
    public static void AppEvent_AD(EnumADType adType, EnumADState state)
    {
        Send("AD", "ad_type", adType.ToString(), "ad_state", state.ToString());
    }

    public static void AppEvent_AD_Interstitial(EnumADState state)
    {
        Send("AD_INTERSTITIAL", "ad_state", state.ToString());
    }

    /// <summary>Reports a first-time step (first start, first login, first game...) once only.</summary>
    public static void AppEvent_FirstLogin(int step, string description)
    {
        string key = "APP_EVENT_FIRST_LOGIN_" + step;
        if (PlayerPrefs.HasKey(key))
            return;
        PlayerPrefs.SetInt(key, 1);
        Send("FIRST_LOGIN", "step", step, "description", description);
    }

    public static void AppEvent_Purchase(string productId, string step, string detail)
    {
        Send("PURCHASE", "product_id", productId, "step", step, "detail", detail);
    }

    public static void AppEvent_SpendHoney(string targetType, int price)
    {
        Send("SPEND_HONEY", "target_type", targetType, "price", price);
    }

    /// <summary>An event with parameters given as name, value, name, value...</summary>
    public static void SendAppEvent(string eventName, params object[] keyValues)
    {
        Send(eventName, keyValues);
    }

    static void Send(string eventName, params object[] keyValues)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
            parameters[keyValues[i].ToString()] = keyValues[i + 1];
        FB.LogAppEvent(eventName, null, parameters);
    }
}

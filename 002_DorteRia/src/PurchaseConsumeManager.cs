/*
 * Keeps pending purchases as one JSON list in PlayerPrefs under a fixed key. Each method loads the
 * whole list, changes it and writes it back, so no copy stays in memory between calls.
 * AddPurchaseItem replaces any entry with the same hid, and ConsumeItem removes it. Init resends
 * every saved entry through Protocol_m_json_buy_credit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Keeps each paid purchase until the server has credited it: AddPurchaseItem stores it (across
/// runs), ConsumeItem drops it once credited, and Init sends the ones still waiting again.
/// </summary>
public class PurchaseConsumeManager
{
    const string Key = "UNCONSUMED_PURCHASES";

    static PurchaseConsumeManager instance;

    public static PurchaseConsumeManager Instance
    {
        get
        {
            if (instance == null)
                instance = new PurchaseConsumeManager();
            return instance;
        }
    }

    public class PendingPurchase
    {
        public string hid;
        public string productId;
        public string receipt;
        public string buyType;
    }

    List<PendingPurchase> Load()
    {
        string saved = PlayerPrefs.GetString(Key, "");
        // An empty string means nothing was ever saved, so an empty list is returned instead of
        // deserializing.
        return saved.Length > 0 ? JsonFx.Json.JsonReader.Deserialize<List<PendingPurchase>>(saved) : new List<PendingPurchase>();
    }

    void Save(List<PendingPurchase> purchases)
    {
        PlayerPrefs.SetString(Key, JsonFx.Json.JsonWriter.Serialize(purchases));
    }

    /// <summary>Sends each purchase not yet credited again.</summary>
    public void Init()
    {
        foreach (PendingPurchase purchase in Load())
        {
            // Each callback gets its own local copy, so it consumes the purchase it was sent for.
            string hid = purchase.hid;
            Protocol_m_json_buy_credit.Request(purchase.productId, delegate (JSON_Buy_Credit cData)
            {
                Core.sceneManager.HideLoadingScene();
                // A reply that is not verified leaves the entry saved, so the next Init sends it
                // again.
                if (cData.verified != "1")
                    return;
                ConsumeItem(hid);
                // The credit balance in the reply replaces the locally saved one only when it is
                // present.
                if (cData.myinfo != null && !string.IsNullOrEmpty(cData.myinfo.fb_credit))
                {
                    DorteRia.LocalData.USER_INFO userInfo = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
                    userInfo.fb_credit = cData.myinfo.fb_credit;
                    DorteRia.LocalData.LocalDataManager.Save_USER_INFO(userInfo);
                }
            }, hid, null, purchase.receipt, purchase.productId, purchase.receipt, purchase.buyType, true);
        }
    }

    public void AddPurchaseItem(string hid, PurchaseEventArgs e, string buyType)
    {
        List<PendingPurchase> purchases = Load();
        // Removing first keeps at most one entry per hid, so a repeated purchase event overwrites
        // the stored receipt.
        purchases.RemoveAll(p => p.hid == hid);
        purchases.Add(new PendingPurchase { hid = hid, productId = e.purchasedProduct.definition.id, receipt = e.purchasedProduct.receipt, buyType = buyType });
        Save(purchases);
    }

    public void ConsumeItem(string hid)
    {
        List<PendingPurchase> purchases = Load();
        // The list is written back only when an entry was actually removed.
        if (purchases.RemoveAll(p => p.hid == hid) > 0)
            Save(purchases);
    }
}

/*
 * The game's in-app store: buys a product through Unity IAP and names it to its caller by the id the
 * game's server and PurchaseConsumeManager know it by (hid): a honey pack by its row of the honey
 * price table, the event package by the event's product id, the starter pack as package 1.
 */
using System;
using DorteRia.LocalData;
using UnityEngine.Purchasing;

public class IAPManager : MonoSingleton<IAPManager>
{
    /// <summary>The starter pack ("pakage_rainbow") is package 1: its items are SPEC_PACKAGE_ITEM_M's p_idx 1.</summary>
    const int StarterPackHID = 1;

    public void BuyProduct(string productId, Action<string, PurchaseEventArgs> onSuccess, Action<PurchaseFailureReason> onFailed)
    {
        Core.sceneManager.ShowLoadingScene();
        Store.Purchase(productId, e => onSuccess(GetHID(productId).ToString(), e), onFailed);
    }

    public int GetHID(string productId)
    {
        foreach (SPEC_HONEY_PRICE_ITEM item in LocalDataManager.Load_SPEC_HONEY_PRICE().SPEC_HONEY_PRICE_Dic.Values)
            if ("honey_" + item.honey == productId)
                return item.hid;
        if (GameEventManager.Instance.IsEventAvailable() && GameEventManager.Instance.GetProductName() == productId)
            return GameEventManager.Instance.GetProductID();
        return StarterPackHID;
    }
}

using System;
using UnityEngine.Purchasing;

public class IAPManager : MonoSingleton<IAPManager>
{
    public void BuyProduct(string productId, Action<string, PurchaseEventArgs> onSuccess, Action<PurchaseFailureReason> onFailed) { throw new System.NotImplementedException("[6 store, ads, social]"); }

    public int GetHID(string productId) { throw new System.NotImplementedException("[6 store, ads, social]"); }
}

using UnityEngine.Purchasing;

public class PurchaseConsumeManager
{
    public static PurchaseConsumeManager Instance
    {
        get { throw new System.NotImplementedException("[6 store, ads, social]"); }
    }

    public void Init() { throw new System.NotImplementedException("[6 store, ads, social]"); }

    public void AddPurchaseItem(string hid, PurchaseEventArgs e, string buyType) { throw new System.NotImplementedException("[6 store, ads, social]"); }

    public void ConsumeItem(string hid) { throw new System.NotImplementedException("[6 store, ads, social]"); }
}

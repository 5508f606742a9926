/// <summary>The store's receipt wrapper: its Payload is the store's own receipt.</summary>
public class c_Iap
{
    public string Store;
    public string TransactionID;
    public string Payload;
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers every purchase as not paid.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id { get; }
        /// <summary>
        /// This always equals id, unlike Unity IAP, where a product can carry a different
        /// store-specific ID.
        /// </summary>
        public string storeSpecificId => id;
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }
    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; }
        public string transactionID { get; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public Product(ProductDefinition definition, string receipt, string transactionID) { this.definition = definition; this.receipt = receipt; this.transactionID = transactionID; }
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    /// <summary>The store itself: every purchase is declined; nothing is ever paid here. (Answer is a
    /// field so that a test may answer otherwise.)</summary>
    public static class Store
    {
        public static System.Action<string, System.Action<PurchaseEventArgs>, System.Action<PurchaseFailureReason>> Answer =
            (productId, paid, failed) => failed?.Invoke(PurchaseFailureReason.PaymentDeclined);

        public static void Purchase(string productId, System.Action<PurchaseEventArgs> paid, System.Action<PurchaseFailureReason> failed) =>
            Answer(productId, paid, failed);
    }
}

namespace UnityEngine.Purchasing.Security { public class IAPSecurityException : System.Exception { } }

/*
 * Sends one af_purchase event with the product id and transaction id, and only for a non-null
 * purchase whose result is 1.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>Reports verified purchases to AppsFlyer.</summary>
public static class AppsFlyerReporter
{
    public static void ReportPurchaseResult(PurchaseEventArgs e, int result)
    {
        if (e == null || result != 1)
            return;
        AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
        {
            { "af_content_id", e.purchasedProduct.definition.id },
            { "af_order_id", e.purchasedProduct.transactionID }
        });
    }
}

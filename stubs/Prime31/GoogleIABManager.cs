// Stand-in for the Prime31 Google billing plug-in's GoogleIABManager (global namespace): the events by which the
// store answers GoogleIAB's calls.
using System;
using System.Collections.Generic;

/// <summary>
/// This is a static class whose events are raised at once inside GoogleIAB's calls, on the caller's
/// thread. Prime31's manager is a scene object that raises them when the native store answers.
/// </summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;

    public static event Action<List<GoogleSkuInfo>> queryInventorySucceededEvent;

    public static event Action<string> queryInventoryFailedEvent;

    public static event Action<GooglePurchase> purchaseSucceededEvent;

    public static event Action<string> purchaseFailedEvent;

    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported()
    {
        if (billingSupportedEvent != null) billingSupportedEvent();
    }

    internal static void QueryInventorySucceeded(List<GoogleSkuInfo> products)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(products);
    }

    internal static void QueryInventoryFailed(string error)
    {
        if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
    }

    internal static void PurchaseSucceeded(GooglePurchase purchase)
    {
        if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
    }

    internal static void PurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(error);
    }

    internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
    }

    internal static void ConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
    }
}

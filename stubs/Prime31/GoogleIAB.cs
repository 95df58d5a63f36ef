// Stand-in for the Prime31 Google billing plug-in's GoogleIAB (global namespace): the store's billing service. It
// answers each call at once through GoogleIABManager's events. Set-up always succeeds. The inventory lists every
// product asked for at the store's lowest price, $0.99 (USD). Nobody pays here, so every purchase fails unpaid; only
// a test may set TestPurchasesPaid, and a purchase then succeeds with a record of its own. A bought product is owned
// until it is consumed and cannot be bought again before.
using System.Collections.Generic;

public static class GoogleIAB
{
    // Test hook: nothing in the program sets it.
    public static bool TestPurchasesPaid;

    private const string NotSetUp = "Billing is not set up.";

    private static bool setUp;
    private static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();

    // The key verifies the store's signatures on the device; the stand-in signs nothing.
    public static void init(string publicKey)
    {
        setUp = true;
        GoogleIABManager.BillingSupported();
    }

    public static void queryInventory(string[] skus)
    {
        if (!setUp)
        {
            GoogleIABManager.QueryInventoryFailed(NotSetUp);
            return;
        }
        var products = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            products.Add(new GoogleSkuInfo { productId = sku, title = sku, description = "", price = "$0.99", priceCurrencyCode = "USD" });
        }
        GoogleIABManager.QueryInventorySucceeded(products);
    }

    public static void purchaseProduct(string sku)
    {
        if (!setUp)
        {
            GoogleIABManager.PurchaseFailed(NotSetUp);
        }
        else if (owned.ContainsKey(sku))
        {
            GoogleIABManager.PurchaseFailed("The item is already owned.");
        }
        else if (!TestPurchasesPaid)
        {
            GoogleIABManager.PurchaseFailed("The purchase was not paid.");
        }
        else
        {
            var purchase = new GooglePurchase(sku);
            owned[sku] = purchase;
            GoogleIABManager.PurchaseSucceeded(purchase);
        }
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase;
        if (!owned.TryGetValue(sku, out purchase))
        {
            GoogleIABManager.ConsumePurchaseFailed("The item is not owned.");
            return;
        }
        owned.Remove(sku);
        GoogleIABManager.ConsumePurchaseSucceeded(purchase);
    }
}

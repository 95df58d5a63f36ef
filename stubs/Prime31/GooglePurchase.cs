// Stand-in for the Prime31 Google billing plug-in's GooglePurchase (global namespace): the store's record of a paid
// purchase. originalJson is the record as the store writes it (the receipt); signature is the store's signature of
// it, which stays empty, as no store key signs the stand-in's records.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public string productId { get; private set; }

    public string originalJson { get; private set; }

    public string signature { get; private set; }

    internal GooglePurchase(string productId)
    {
        this.productId = productId;
        var record = new Dictionary<string, object>
        {
            { "orderId", Guid.NewGuid().ToString("N") },
            { "productId", productId },
            { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
        };
        originalJson = MiniJSON.Json.Serialize(record);
        signature = "";
    }
}

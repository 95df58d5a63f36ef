// Stand-in for the Prime31 Google billing plug-in's GoogleSkuInfo (global namespace): a store product's details,
// as GoogleIAB's inventory lists them.
public class GoogleSkuInfo
{
    public string productId { get; set; }

    public string price { get; set; }

    public string priceCurrencyCode { get; set; }

    public string title { get; set; }

    public string description { get; set; }
}

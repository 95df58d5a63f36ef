using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// In-app purchases of diamonds through Google Play; a purchase is granted only when the store reports
/// it paid. A player who has bought nothing is shown ads.
/// </summary>
public class IAPModel : Singleton<IAPModel>, ISavable
{
	public int iapPurchaseCount = 0;
	public float iapSpendingInUSD = 0f;

	/// <summary>
	/// The app's licence key from the Google Play console.
	/// </summary>
	public string googlePlayKey;

	private Dictionary<IAPItem, IAPProduct> products = new Dictionary<IAPItem, IAPProduct>();

	// The purchase in progress and what the diamonds are for, for the purchase records.
	private IAPItem purchasingItem;
	private PurchaseType purchasingType = PurchaseType.Unknown;
	private string purchasingItemName;

	void Start()
	{
		AddDelegates();
		GoogleIAB.init(googlePlayKey);
	}

	void OnDestroy()
	{
		RemoveDelegates();
	}

	private void AddDelegates()
	{
		GoogleIABManager.billingSupportedEvent += BillingSupportedHandler;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededHandler;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedHandler;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededHandler;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedHandler;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededHandler;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedHandler;
	}

	private void RemoveDelegates()
	{
		GoogleIABManager.billingSupportedEvent -= BillingSupportedHandler;
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededHandler;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedHandler;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededHandler;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedHandler;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededHandler;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedHandler;
	}

	public SaveDict GetSaveDict()
	{
		SaveDict saveDict = new SaveDict();
		saveDict.Add("iapPurchaseCount", iapPurchaseCount);
		saveDict.Add("iapSpendingInUSD", iapSpendingInUSD);
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict)
	{
		iapPurchaseCount = saveDict.GetValueOrDefault<int>("iapPurchaseCount", 0);
		iapSpendingInUSD = saveDict.GetValueOrDefault<float>("iapSpendingInUSD", 0f);
	}

	public static int GetIAPAmount(IAPItem item)
	{
		switch (item)
		{
		case IAPItem.diamonds1:
			return 60;
		case IAPItem.special1:
			return 300;
		}
		return 0;
	}

	/// <summary>
	/// The list price in US dollars, for analytics and when the store gives no price.
	/// </summary>
	public static float GetDefaultIAPPriceInUSD(IAPItem item)
	{
		switch (item)
		{
		case IAPItem.diamonds1:
			return 0.99f;
		case IAPItem.special1:
			return 1.99f;
		}
		return 0f;
	}

	/// <summary>
	/// The store's price, as it lists it; the list price in dollars until the store has answered.
	/// </summary>
	public string GetIAPPrice(IAPItem item)
	{
		IAPProduct product;
		if (products.TryGetValue(item, out product))
		{
			return product.price;
		}
		return "$" + GetDefaultIAPPriceInUSD(item).ToString("0.00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The currency symbol of the store's prices (all in the player's currency); "$" until it has answered.
	/// </summary>
	public string GetCurrencyCode()
	{
		foreach (IAPProduct product in products.Values)
		{
			return product.currencyCode;
		}
		return IAPProduct.ConvertCountryCodeToCurrencyCode(null);
	}

	public bool IsPlayerCheap()
	{
		return iapPurchaseCount == 0;
	}

	public void PurchaseIAP(IAPItem item, PurchaseType purchaseType, string itemName)
	{
		purchasingItem = item;
		purchasingType = purchaseType;
		purchasingItemName = itemName;
		GoogleIAB.purchaseProduct(item.ToString());
	}

	/// <summary>
	/// Developer check of the store setup: each product the store lists is logged.
	/// </summary>
	public void TestAndroidIAP()
	{
		QueryInventory();
	}

	/// <summary>
	/// The product IDs in the store are the item names.
	/// </summary>
	private void QueryInventory()
	{
		GoogleIAB.queryInventory(Enum.GetNames(typeof(IAPItem)));
	}

	private void BillingSupportedHandler()
	{
		QueryInventory();
	}

	private void QueryInventorySucceededHandler(List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			IAPProduct product = new IAPProduct(sku);
			products[(IAPItem)Enum.Parse(typeof(IAPItem), sku.productId)] = product;
			Debug.Log(product);
		}
	}

	private void QueryInventoryFailedHandler(string error)
	{
		Debug.Log("Query inventory failed: " + error);
	}

	private void PurchaseSucceededHandler(GooglePurchase purchase)
	{
		IAPItem item = (IAPItem)Enum.Parse(typeof(IAPItem), purchase.productId);
		// Diamonds are used up, so the pack is consumed to be sold again.
		GoogleIAB.consumeProduct(purchase.productId);
		Singleton<PlayerModel>.instance.AddDiamond(GetIAPAmount(item));
		iapPurchaseCount++;
		iapSpendingInUSD += GetDefaultIAPPriceInUSD(item);
		Singleton<AnalyticsModel>.instance.LogIAP(item, purchase.originalJson, purchase.signature, purchasingType, purchasingItemName);
		Singleton<AdsModel>.instance.LogIAPPurchased(GetDefaultIAPPriceInUSD(item));
		Singleton<SaveModel>.instance.Save(true);
	}

	private void PurchaseFailedHandler(string error)
	{
		Debug.Log("Purchase of " + purchasingItem + " failed: " + error);
		Singleton<PanelModel>.instance.CreateAlertPanel("PURCHASE_FAILED", AlertPanelSize.Normal);
	}

	private void ConsumePurchaseSucceededHandler(GooglePurchase purchase)
	{
		Debug.Log("Consumed " + purchase.productId);
	}

	private void ConsumePurchaseFailedHandler(string error)
	{
		Debug.Log("Consume failed: " + error);
	}
}

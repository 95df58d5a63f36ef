using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// In-app purchases of diamonds. Prices and products come from the store; a purchase is granted
/// only when the store reports it paid. No store answers in this build, so every purchase ends
/// unpaid and nothing is granted. The player's purchase count and spending are saved; a player
/// who has bought nothing is shown ads.
/// </summary>
public class IAPModel : Singleton<IAPModel>, ISavable
{
	public int iapPurchaseCount = 0;
	public float iapSpendingInUSD = 0f;

	/// <summary>
	/// The store's products by item, as the store lists them; no store lists any here.
	/// </summary>
	private Dictionary<IAPItem, IAPProduct> storeProducts = new Dictionary<IAPItem, IAPProduct>();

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

	/// <summary>
	/// Diamonds an item gives.
	/// </summary>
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
	/// The store's price text, or the list price in dollars when the store has not given one.
	/// </summary>
	public string GetIAPPrice(IAPItem item)
	{
		IAPProduct product;
		if (storeProducts.TryGetValue(item, out product))
		{
			return product.price;
		}
		return GetDefaultIAPPriceInUSD(item).ToString("0.00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The store's currency symbol, "$" when the store has not listed its products.
	/// </summary>
	public string GetCurrencyCode()
	{
		foreach (IAPProduct product in storeProducts.Values)
		{
			return product.currencyCode;
		}
		return IAPProduct.ConvertCountryCodeToCurrencyCode(null);
	}

	public bool IsPlayerCheap()
	{
		return iapPurchaseCount == 0;
	}

	/// <summary>
	/// Asks the store to sell the item; only the store's report of a paid purchase would grant the
	/// diamonds. There is no billing service in this build to take the order, so it ends unpaid.
	/// </summary>
	public void PurchaseIAP(IAPItem item, PurchaseType purchaseType, string itemName)
	{
		PurchaseFailed(item, storeProducts.ContainsKey(item) ? "no billing service" : "not offered by the store");
	}

	/// <summary>
	/// Developer check of the store setup: logs each item with what the store says about it.
	/// </summary>
	public void TestAndroidIAP()
	{
		foreach (IAPItem item in System.Enum.GetValues(typeof(IAPItem)))
		{
			IAPProduct product;
			string storeText = storeProducts.TryGetValue(item, out product) ? product.ToString() : "not offered by the store";
			Debug.Log("IAP " + item + ": " + GetIAPAmount(item) + " diamonds, list price $" + GetDefaultIAPPriceInUSD(item) + ", " + storeText);
		}
	}

	private void PurchaseFailed(IAPItem item, string reason)
	{
		Debug.Log("IAP: purchase of " + item + " failed: " + reason);
		Singleton<PanelModel>.instance.CreateAlertPanel("PURCHASE_FAILED", AlertPanelSize.Normal);
	}
}

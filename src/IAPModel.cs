using System.Globalization;
using UnityEngine;

/// <summary>
/// In-app purchases of diamonds. A purchase is granted only when the store reports it paid. No
/// store answers in this build, so prices are the list prices and every purchase ends unpaid with
/// nothing granted. The player's purchase count and spending are saved; a player who has bought
/// nothing is shown ads.
/// </summary>
public class IAPModel : Singleton<IAPModel>, ISavable
{
	public int iapPurchaseCount = 0;
	public float iapSpendingInUSD = 0f;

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
	/// The list price in dollars; no store gives its own price here.
	/// </summary>
	public string GetIAPPrice(IAPItem item)
	{
		return GetDefaultIAPPriceInUSD(item).ToString("0.00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The currency symbol of the prices: "$", as for a store that has not listed its products.
	/// </summary>
	public string GetCurrencyCode()
	{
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
		PurchaseFailed(item, "no billing service");
	}

	/// <summary>
	/// Developer check of the store setup: logs each item; no store lists any here.
	/// </summary>
	public void TestAndroidIAP()
	{
		foreach (IAPItem item in System.Enum.GetValues(typeof(IAPItem)))
		{
			Debug.Log("IAP " + item + ": " + GetIAPAmount(item) + " diamonds, list price $" + GetDefaultIAPPriceInUSD(item) + ", not offered by the store");
		}
	}

	private void PurchaseFailed(IAPItem item, string reason)
	{
		Debug.Log("IAP: purchase of " + item + " failed: " + reason);
		Singleton<PanelModel>.instance.CreateAlertPanel("PURCHASE_FAILED", AlertPanelSize.Normal);
	}
}

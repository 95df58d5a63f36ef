// Stand-in for the Swrve analytics SDK (SwrveComponent, SwrveSDK, IapRewards): every call does nothing.
// A plain object (not a component) stands in for the SDK's scene instance, so SwrveComponent.Instance is always there.
using System.Collections.Generic;

public class SwrveComponent
{
    public static readonly SwrveComponent Instance = new SwrveComponent();

    public readonly SwrveSDK SDK = new SwrveSDK();

    public void Init()
    {
    }
}

public class SwrveSDK
{
    public void UserUpdate(Dictionary<string, string> attributes)
    {
    }

    public void Iap(int quantity, string productId, double productPrice, string currency, IapRewards rewards)
    {
    }

    public void CurrencyGiven(string givenCurrency, double amount)
    {
    }

    public void Purchase(string item, string currency, int cost, int quantity)
    {
    }

    public void NamedEvent(string name, Dictionary<string, string> payload)
    {
    }
}

public class IapRewards
{
    public IapRewards(string currencyName, long amount)
    {
    }
}

/// <summary>
/// Store enums; StorePanel sells IAPItem.diamonds1 as the diamond pack and special1 as the starter
/// pack.
/// </summary>
public enum PurchaseType
{
	Unknown,
	CoinWeapon,
	Customization,
	WeaponPart,
	WeaponAssemblySpeedup,
	WeaponCustomizaion
}

public enum ResourceType
{
	Coin,
	Diamond,
	Heart
}

public enum IAPItem
{
	diamonds1,
	special1
}

public enum FundingPanelType
{
	Weapon,
	Customization,
	Heart,
	Paint
}

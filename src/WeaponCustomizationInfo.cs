/// <summary>
/// One weapon paint from the WeaponCustomizationInfo sheet: its menu category, the level that
/// opens it, its price and whether it has been bought.
/// </summary>
public class WeaponCustomizationInfo
{
	public WeaponCustomizationID customizationID { get; private set; }
	public WeaponCustomizationCategory categoryID { get; private set; }
	public int levelToUnlock { get; private set; }
	/// <summary>
	/// Coin or Diamond; the paint panel treats anything but Coin as diamonds.
	/// </summary>
	public CustomizationUnlockType unlockType { get; private set; }
	public int unlockPrice { get; private set; }
	public bool isUnlocked { get; private set; }

	public WeaponCustomizationInfo(WeaponCustomizationID customizationID, WeaponCustomizationCategory categoryID, int levelToUnlock, CustomizationUnlockType unlockType, int unlockPrice, bool isUnlocked)
	{
		this.customizationID = customizationID;
		this.categoryID = categoryID;
		this.levelToUnlock = levelToUnlock;
		this.unlockType = unlockType;
		this.unlockPrice = unlockPrice;
		this.isUnlocked = isUnlocked;
	}

	public void SetToUnlocked()
	{
		isUnlocked = true;
	}
}

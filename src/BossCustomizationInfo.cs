/// <summary>
/// One boss look from the BossCustomizationInfo sheet.
/// </summary>
public class BossCustomizationInfo
{
	public BossCustomizationCategory categoryID { get; private set; }
	/// <summary>
	/// The numeric value of the category's own ID enum (BeardID, HatID...).
	/// </summary>
	public int customizationID { get; private set; }
	public CustomizationUnlockType unlockType { get; private set; }
	/// <summary>
	/// Coins or diamonds to pay, or for Trophy the boss trophies needed.
	/// </summary>
	public int unlockPrice { get; private set; }
	public bool isUnlocked { get; private set; }
	/// <summary>
	/// Only meaningful for noses: the face blemish drawn with this nose.
	/// </summary>
	public FaceBlemishID faceBlemishID { get; private set; }

	public BossCustomizationInfo(BossCustomizationCategory categoryID, int customizationID, CustomizationUnlockType unlockType, int unlockPrice, bool isUnlocked, FaceBlemishID faceBlemishID)
	{
		this.categoryID = categoryID;
		this.customizationID = customizationID;
		this.unlockType = unlockType;
		this.unlockPrice = unlockPrice;
		this.isUnlocked = isUnlocked;
		this.faceBlemishID = faceBlemishID;
	}

	public void SetToUnlocked()
	{
		isUnlocked = true;
	}
}

using UnityEngine;

/// <summary>
/// One weapon from the WeaponInfo sheet: its menu category, prices, assembly recipe and flags.
/// The weapon's level and paint live in WeaponModel and are read through from here.
/// </summary>
public class WeaponInfo
{
	public WeaponID weaponID { get; private set; }
	public WeaponCategory weaponCategory { get; private set; }
	/// <summary>
	/// Gold to buy the weapon, or for an assembled weapon the gold taken when assembly starts.
	/// </summary>
	public int unlockCost { get; private set; }
	public int upgradeCost { get; private set; }
	/// <summary>
	/// Minutes from the start of assembly until the weapon is ready.
	/// </summary>
	public float assembleTime { get; private set; }
	public bool isCustomizable { get; private set; }
	/// <summary>
	/// Always three slots. A coin weapon fills them with Gold (or None) and a count of 0.
	/// </summary>
	public WeaponPart[] weaponParts { get; private set; }

	public WeaponInfo(WeaponID weaponID, WeaponCategory weaponCategory, int unlockCost, int upgradeCost, float assembleTime, bool isRatedR, bool isCustomizable, WeaponPart[] weaponParts)
	{
		this.weaponID = weaponID;
		this.weaponCategory = weaponCategory;
		this.unlockCost = unlockCost;
		this.upgradeCost = upgradeCost;
		this.assembleTime = assembleTime;
		this.isCustomizable = isCustomizable;
		this.weaponParts = weaponParts;
	}

	/// <summary>
	/// True when the recipe asks for at least one real part; such a weapon is assembled in the
	/// workshop instead of bought with gold. Gold and None are the sheet's "no part" markers.
	/// </summary>
	public bool RequireAssembly
	{
		get
		{
			if (weaponParts == null)
			{
				return false;
			}
			foreach (WeaponPart part in weaponParts)
			{
				if (part != null && part.weaponPartCount > 0 && part.weaponPartID != WeaponPartID.Gold && part.weaponPartID != WeaponPartID.None)
				{
					return true;
				}
			}
			return false;
		}
	}

	public WeaponLevel WeaponLevel
	{
		get { return Singleton<WeaponModel>.instance.GetWeaponLevel(weaponID); }
	}

	public WeaponCustomizationID customization
	{
		get { return Singleton<WeaponModel>.instance.GetCustomization(weaponID); }
	}

	public string GetWeaponName()
	{
		return Singleton<LocalizationModel>.instance.GetLocalizedString(weaponID + "_WEAPON");
	}

	/// <summary>
	/// Only the narrator's workshop tutorial shortens an assembly; the change lasts until the
	/// sheet is read again.
	/// </summary>
	public void SetAssembleTimeFromNarrator(float time, Narrator narrator)
	{
		if (narrator == null)
		{
			Debug.LogError("Assemble time of " + weaponID + " can only be changed by the narrator");
			return;
		}
		assembleTime = time;
	}
}

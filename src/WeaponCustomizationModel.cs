using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every weapon paint from the WeaponCustomizationInfo sheet, the menu order of each paint
/// category and which paints were bought. Which paint a weapon wears is kept by WeaponModel.
/// </summary>
public class WeaponCustomizationModel : Singleton<WeaponCustomizationModel>, ISavable
{
	public Dictionary<WeaponCustomizationID, WeaponCustomizationInfo> allCustomizationInfo { get; private set; }

	/// <summary>
	/// Paint IDs of each category in sheet row order. Every category has a list, possibly empty.
	/// None is never listed: the paint panel adds its own None row.
	/// </summary>
	public Dictionary<WeaponCustomizationCategory, List<WeaponCustomizationID>> customizationMenuOrder { get; private set; }

	private bool initialized = false;

	/// <summary>
	/// Unlocks read from the save; kept so that a save loaded before the sheet is still applied.
	/// </summary>
	private List<WeaponCustomizationID> savedUnlockedCustomizations;

	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	/// <summary>
	/// Runs once, from Awake or from LoadSaveDict, whichever comes first.
	/// </summary>
	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;

		allCustomizationInfo = new Dictionary<WeaponCustomizationID, WeaponCustomizationInfo>(GHComparers.WeaponCustomizationIDComparer);
		customizationMenuOrder = new Dictionary<WeaponCustomizationCategory, List<WeaponCustomizationID>>();
		foreach (WeaponCustomizationCategory category in System.Enum.GetValues(typeof(WeaponCustomizationCategory)))
		{
			customizationMenuOrder[category] = new List<WeaponCustomizationID>();
		}

		InfoDoc doc = InfoDocs.GetInfoDoc("WeaponCustomizationInfo");
		if (doc == null)
		{
			Debug.LogError("WeaponCustomizationInfo not found");
			return;
		}

		foreach (InfoDocRow row in doc)
		{
			WeaponCustomizationID customizationID;
			// A row with any cell that fails to parse is logged and skipped.
			if (!row.TryGetCell("CustomizationID", out customizationID))
			{
				Debug.LogError("CustomizationID parsing failed at " + row.GetCell<string>("CustomizationID"));
				continue;
			}

			WeaponCustomizationCategory categoryID;
			if (!row.TryGetCell("CategoryID", out categoryID))
			{
				Debug.LogError("CategoryID parsing failed at " + customizationID);
				continue;
			}

			int levelToUnlock;
			if (!row.TryGetCell("LevelToUnlock", out levelToUnlock))
			{
				Debug.LogError("LevelToUnlock parsing failed at " + customizationID);
				continue;
			}

			CustomizationUnlockType unlockType;
			if (!row.TryGetCell("UnlockType", out unlockType))
			{
				Debug.LogError("UnlockType parsing failed at " + customizationID);
				continue;
			}

			int unlockPrice;
			if (!row.TryGetCell("UnlockPrice", out unlockPrice))
			{
				Debug.LogError("UnlockPrice parsing failed at " + customizationID);
				continue;
			}

			int unlocked;
			if (!row.TryGetCell("Unlocked", out unlocked))
			{
				Debug.LogError("Unlocked parsing failed at " + customizationID);
				continue;
			}

			if (allCustomizationInfo.ContainsKey(customizationID))
			{
				Debug.LogError("Duplicate weapon customization " + customizationID);
				continue;
			}

			WeaponCustomizationInfo info = new WeaponCustomizationInfo(customizationID, categoryID, levelToUnlock, unlockType, unlockPrice, unlocked == 1);
			allCustomizationInfo.Add(customizationID, info);

			// None ("no paint") is always available and is not a menu entry of any category.
			if (customizationID != WeaponCustomizationID.None)
			{
				customizationMenuOrder[categoryID].Add(customizationID);
			}
		}

		ApplySavedUnlocks();
	}

	private void ApplySavedUnlocks()
	{
		if (savedUnlockedCustomizations == null || allCustomizationInfo == null)
		{
			return;
		}
		foreach (WeaponCustomizationID id in savedUnlockedCustomizations)
		{
			WeaponCustomizationInfo info;
			if (allCustomizationInfo.TryGetValue(id, out info))
			{
				info.SetToUnlocked();
			}
		}
	}

	public WeaponCustomizationInfo GetCustomizationInfo(WeaponCustomizationID id)
	{
		Initialize();
		WeaponCustomizationInfo info;
		if (!allCustomizationInfo.TryGetValue(id, out info))
		{
			Debug.LogError("Weapon customization info not found: " + id);
			return null;
		}
		return info;
	}

	#region ISavable

	public SaveDict GetSaveDict()
	{
		Initialize();
		List<WeaponCustomizationID> unlockedCustomizations = new List<WeaponCustomizationID>();
		foreach (KeyValuePair<WeaponCustomizationID, WeaponCustomizationInfo> pair in allCustomizationInfo)
		{
			if (pair.Value.isUnlocked)
			{
				unlockedCustomizations.Add(pair.Key);
			}
		}

		SaveDict saveDict = new SaveDict();
		saveDict.Add("unlockedWeaponCustomizations", unlockedCustomizations);
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict)
	{
		savedUnlockedCustomizations = saveDict.GetValueOrDefault<List<WeaponCustomizationID>>("unlockedWeaponCustomizations", new List<WeaponCustomizationID>());
		if (initialized)
		{
			ApplySavedUnlocks();
		}
		else
		{
			Initialize();
		}
	}

	#endregion
}

/*
 * Keeps the boss character's customization catalogue: for each category it holds every option's
 * unlock data, the order the options appear in, and sprite layouts read from a JSON atlas
 * description. Start creates the dictionaries and fills them from the info document and then from
 * the layout file. The unlock state read from the document is raised to unlocked for every ID
 * found in the saved lists, which LoadSaveDict must have set before Start runs. GetSaveDict writes
 * the unlocked IDs back under the same key that LoadSaveDict reads, so saving and loading
 * round-trip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using GHUtils;

public class BossCustomizationModel : Singleton<BossCustomizationModel>, ISavable
{
	// One can find existing Customization info on the doc -> BossCustomizationInfo
	private Dictionary<BossCustomizationCategory, Dictionary<int, BossCustomizationInfo>> allCustomizationInfo;
	private Dictionary<BossCustomizationCategory, Dictionary<string, BossCustomizationLayout>> allCustomizationLayout;

	// Because a Dictionary can't be ordered, this will be the Subscript to access the allCustomizationInfo
	private Dictionary<BossCustomizationCategory, List<int>> customizationMenuOrder;

	// This list will contain all saved data of the Boss Customization
	private Dictionary<BossCustomizationCategory, List<int>> allSavedCustomizations;

	/// <summary>
	/// Order matters: LoadCustomizationInfo reads allSavedCustomizations, so saved unlocks are
	/// applied only if LoadSaveDict ran before this; if it is still null, each option keeps the
	/// state from the document.
	/// </summary>
	void Start()
	{
		allCustomizationInfo = new Dictionary<BossCustomizationCategory, Dictionary<int, BossCustomizationInfo>>(GHComparers.BossCustomizationCategoryComparer);
		customizationMenuOrder = new Dictionary<BossCustomizationCategory, List<int>>(GHComparers.BossCustomizationCategoryComparer);
		allCustomizationLayout = new Dictionary<BossCustomizationCategory, Dictionary<string, BossCustomizationLayout>>(GHComparers.BossCustomizationCategoryComparer);
		LoadCustomizationInfo();
		LoadCustomizationLayout();
	}

	/// <summary>
	/// Each row needs a valid category, name, unlock type, cost and unlocked flag, or it is logged
	/// and skipped. The name is matched to a member of that category's enum, and the member's
	/// integer value becomes the option ID.
	/// </summary>
	private void LoadCustomizationInfo()
	{
		InfoDoc theCustomizationDoc = InfoDocs.GetInfoDoc("BossCustomizationInfo");

		foreach(InfoDocRow aRow in theCustomizationDoc)
		{
			BossCustomizationCategory theCategory;
			if(!aRow.TryGetCell("CategoryID", out theCategory))
			{
				Debug.LogError("CategoryID parsing failed at " + aRow.GetCell<string>("CategoryID"));
				continue;
			}

			string theCustomizationName;
			if(!aRow.TryGetCell("Name", out theCustomizationName))
			{
				Debug.LogError("Customization Name parsing failed at " + aRow.GetCell<string>("Name"));
				continue;
			}
			
			// A null result means the name is not a member of the category's enum, or the category
			// has no enum mapping.
			object theCustomizationEnum = GetCustomizationEnum(theCategory, theCustomizationName);
			if(theCustomizationEnum == null)
			{
				Debug.LogError("Customization Enum " + theCustomizationName 
				               + " does not exist " + "  theCategory:" + theCategory);
				continue;
			}

			// Every case casts the same way; a category missing from the switch would leave the ID
			// at 0.
			int theCustomizationID = 0;	// the number associated with the customization in it category in ENUM 
			switch(theCategory)
			{
				case BossCustomizationCategory.Beard:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Clothes:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Eye:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Glasses:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Hair:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Hat:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Mouth:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Nose:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Shoe:
					theCustomizationID = (int)theCustomizationEnum; break;
				case BossCustomizationCategory.Skin:
					theCustomizationID = (int)theCustomizationEnum; break;
			}
			
			CustomizationUnlockType theUnlockType;
			if(!aRow.TryGetCell("UnlockType", out theUnlockType))
			{
				Debug.LogError("Unlock Type parsing failed at " + theCustomizationName);
				continue;
			}

			int theUnlockCost;
			if(!aRow.TryGetCell("UnlockCost", out theUnlockCost))
			{
				Debug.LogError("Unlock Cost parsing failed at " + theCustomizationName);
				continue;
			}

			// Only the value 1 counts as unlocked; 0, 2 or any other number means locked unless a
			// save entry overrides it.
			int is_unlocked;
			if(!aRow.TryGetCell("Unlocked", out is_unlocked))
			{
				Debug.LogError("Unlocked parsing failed at " + theCustomizationName);
				continue;
			}

			FaceBlemishID theFaceBlemishID = FaceBlemishID.None;
			// The result of this call is not checked, so a row without a usable blemish cell is
			// still added.
			aRow.TryGetCell("FaceBlemishID", out theFaceBlemishID);

			// A saved unlock wins over the document, e.g. Hat ID 3 marked 0 in the document but
			// present in the saved Hat list becomes unlocked.
			if(allSavedCustomizations != null && allSavedCustomizations.ContainsKey(theCategory) 
			   && allSavedCustomizations[theCategory].Contains(theCustomizationID))
				is_unlocked = 1;

			BossCustomizationInfo ainfo = 
				new BossCustomizationInfo(
				theCategory, theCustomizationID, theUnlockType, theUnlockCost, is_unlocked == 1, theFaceBlemishID);

			//Add the Info into allCustomizationInfo 
			if(!allCustomizationInfo.ContainsKey(theCategory))
				allCustomizationInfo.Add(theCategory, new Dictionary<int, BossCustomizationInfo>());

			// On duplicate IDs within a category, the first row is kept and later rows are
			// ignored.
			if(!allCustomizationInfo[theCategory].ContainsKey(theCustomizationID))
				allCustomizationInfo[theCategory].Add(theCustomizationID, ainfo);

			//Add the Info into customizationMenuOrder 
			if(!customizationMenuOrder.ContainsKey(theCategory))
			{
				// Menu order is the order in which IDs first appear in the document, with no
				// repeats.
				List<int> anInt = new List<int>();
				anInt.Add(theCustomizationID);
				customizationMenuOrder.Add(theCategory, anInt);
			}
			else
			{
				if(!customizationMenuOrder[theCategory].Contains(theCustomizationID))
					customizationMenuOrder[theCategory].Add(theCustomizationID);
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException if the nose ID was never loaded, because GetCustomizationInfo
	/// indexes the dictionaries directly.
	/// </summary>
	public FaceBlemishID GetFaceBlemish(int iNoseID)
	{
		return GetCustomizationInfo(BossCustomizationCategory.Nose, iNoseID).faceBlemishID;
	}

	/// <summary>
	/// Converts an ID back to its enum member name. An integer with no named member gives its
	/// number as text, and a category outside the switch gives an empty string.
	/// </summary>
	public string GetCustomizationName(BossCustomizationCategory iCategory, int iCustomization)
	{
		string theResoult = string.Empty;
		switch(iCategory)
		{
			case BossCustomizationCategory.Beard:
				theResoult = ((BeardID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Clothes:
				theResoult = ((ClothingID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Eye:
				theResoult = ((EyeID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Glasses:
				theResoult = ((GlassesID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Hair:
				theResoult = ((HairID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Hat:
				theResoult = ((HatID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Mouth:
				theResoult = ((MouthID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Nose:
				theResoult = ((NoseID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Shoe:
				theResoult = ((ShoeID)iCustomization).ToString(); break;
			case BossCustomizationCategory.Skin:
				theResoult = ((SkinID)iCustomization).ToString(); break;
		}
		return theResoult;
	}
	
	/// <summary>
	/// Reads the atlas description. Each top-level entry except "meta" holds frames keyed by file
	/// name, and each frame becomes a layout filed under the category taken from its name prefix.
	/// </summary>
	private void LoadCustomizationLayout()
	{

		string path = "Documents/BossCustomizationLayout";
		TextAsset bindata = (TextAsset)Resources.Load(path, typeof(TextAsset));

		if(bindata == null)
		{
			Debug.LogError("Can't load BossCustomizationLayout.json" );
		}
		Dictionary<string,object> fileInJson = Json.Deserialize(bindata.ToString()) as Dictionary<string,object>;
		foreach(KeyValuePair<string,object> anItem in fileInJson)
		{
			if(anItem.Key == "meta")
			{
				continue;
			}
			Dictionary<string,object> innerDict = anItem.Value as Dictionary<string,object>;
			foreach(KeyValuePair<string,object> anInfo in innerDict)
			{
				// Element names from Json
				string thePictureName = anInfo.Key.Substring(0, anInfo.Key.IndexOf('.'));
				Dictionary<string,object> theInfo = anInfo.Value as Dictionary<string,object>;
				bool rotated = (bool)theInfo["rotated"];

				Dictionary<string,object> frame = theInfo["frame"] as Dictionary<string,object>;
				Dictionary<string,object> sourceSize = theInfo["sourceSize"] as Dictionary<string,object>;

				// Get the XY
				int x = Convert.ToInt32(frame["x"]) / 2;

				int y = 0; 
				int w = Convert.ToInt32(frame["w"]) / 2;
				int h = Convert.ToInt32(frame["h"]) / 2;

				// y is measured back from 2048 and the frame height is subtracted, flipping the
				// axis. Example: frame y 200, source height 32 gives (2048 - 200 - 32) / 2 = 908.
				// Rotated frames subtract the source width instead and swap w and h.
				if(!rotated)
				{
					y = (2048 - Convert.ToInt32(frame["y"]) - Convert.ToInt32(sourceSize["h"]))  / 2;
				}
				else
				{
					y = (2048 - Convert.ToInt32(frame["y"]) - Convert.ToInt32(sourceSize["w"]))  / 2;
					
					int temp = w;
					w = h;
					h = temp;
				}
				
				Vector2 xy = new Vector2(x, y);
				Vector2 size = new Vector2(w, h);
				BossCustomizationLayout anALayout = 
					new BossCustomizationLayout(thePictureName, xy, size, rotated);

				// Parsing CategoryID from PictureName
				string theCategoryName = thePictureName.Substring(0, thePictureName.IndexOf("_"));

				// STRING 2 ENUM
				BossCustomizationCategory theCategoryID =  BossCustomizationCategory.Skin;
				// "FaceBlemishes" images are filed under Nose, and any unknown prefix falls
				// through to the Skin default.
				switch(theCategoryName)
				{
					case "Beard":			theCategoryID = BossCustomizationCategory.Beard; break;
					case "Clothes":			theCategoryID = BossCustomizationCategory.Clothes; break;
					case "Eye":				theCategoryID = BossCustomizationCategory.Eye; break;
					case "FaceBlemishes":	theCategoryID = BossCustomizationCategory.Nose; break;
					case "Glasses":			theCategoryID = BossCustomizationCategory.Glasses; break;
					case "Hair":			theCategoryID = BossCustomizationCategory.Hair; break;
					case "Hat":				theCategoryID = BossCustomizationCategory.Hat; break;
					case "Mouth":			theCategoryID = BossCustomizationCategory.Mouth; break;
					case "Nose":			theCategoryID = BossCustomizationCategory.Nose; break;
					case "Shoe":			theCategoryID = BossCustomizationCategory.Shoe; break;
					case "Skin":			theCategoryID = BossCustomizationCategory.Skin; break;
				}

				if(!allCustomizationLayout.ContainsKey(theCategoryID))
					allCustomizationLayout.Add(theCategoryID, new Dictionary<string, BossCustomizationLayout>());

				// The full key, extension included, is used; a repeated key in one category makes
				// Dictionary.Add throw.
				allCustomizationLayout[theCategoryID].Add(anInfo.Key, anALayout);
			}
		}
	}

	// Save and Load related methods
	public SaveDict GetSaveDict()
	{
		// Only unlocked IDs are saved, grouped by category; a category with nothing unlocked gets
		// no entry at all.
		SaveDict theResoultSaveDict = new SaveDict();
		Dictionary<BossCustomizationCategory, List<int>> toBeSaved = 
			new Dictionary<BossCustomizationCategory, List<int>>(GHComparers.BossCustomizationCategoryComparer);
		
		foreach(KeyValuePair<BossCustomizationCategory, Dictionary<int, BossCustomizationInfo>> aCategory in allCustomizationInfo)
		{
			foreach(KeyValuePair<int, BossCustomizationInfo> aCustomization in aCategory.Value)
			{
				if(aCustomization.Value.isUnlocked)
				{
					if(!toBeSaved.ContainsKey(aCategory.Key))
						toBeSaved.Add(aCategory.Key, new List<int>());
					
					toBeSaved[aCategory.Key].Add(aCustomization.Key);
				}
			}
		}
		theResoultSaveDict.Add("allSavedCustomizations", toBeSaved);
		return theResoultSaveDict;
	}
	
	public void LoadSaveDict(SaveDict iSaveDict)
	{
		// The copy rebuilds the dictionary with the category comparer, so later lookups in
		// LoadCustomizationInfo use it.
		allSavedCustomizations =
			iSaveDict.GetValueOrEmpty<Dictionary<BossCustomizationCategory, List<int>>>("allSavedCustomizations");
		if(allSavedCustomizations != null)
			allSavedCustomizations = new Dictionary<BossCustomizationCategory, List<int>>(allSavedCustomizations, GHComparers.BossCustomizationCategoryComparer);
	}

	/// <summary>
	/// Indexes directly, so an unknown category or ID throws KeyNotFoundException instead of
	/// returning null.
	/// </summary>
	public BossCustomizationInfo GetCustomizationInfo(BossCustomizationCategory iCategory, int iCustomization)
	{
		return allCustomizationInfo[iCategory][iCustomization];
	}

	/// <summary>
	/// Enumeration order of the inner dictionary is not the menu order; use
	/// GetOrderedCustomizationInfoFrom when order matters.
	/// </summary>
	public List<BossCustomizationInfo> GetAllCustomizationInfoFrom(BossCustomizationCategory iCategory)
	{
		List<BossCustomizationInfo> theResoult = new List<BossCustomizationInfo>();
		foreach(KeyValuePair<int, BossCustomizationInfo> anInfo in allCustomizationInfo[iCategory])
		{
			theResoult.Add(anInfo.Value);
		}
		return theResoult;
	}

	/// <summary>
	/// Walks the IDs in customizationMenuOrder and looks each one up, so the list follows document
	/// order. An unloaded category throws.
	/// </summary>
	public List<BossCustomizationInfo> GetOrderedCustomizationInfoFrom(BossCustomizationCategory iCategory)
	{
		List<BossCustomizationInfo> theResoult = new List<BossCustomizationInfo>();
		//By Category will we get the list of the order first. Than use the order to get the list of the custom info
		foreach(int anOrder in customizationMenuOrder[iCategory])
		{
			theResoult.Add(allCustomizationInfo[iCategory][anOrder]);
		}
		return theResoult;
	}

	/// <summary>
	/// Returns the stored dictionary itself, not a copy, so changes made by callers change the
	/// model's layouts.
	/// </summary>
	public Dictionary<string, BossCustomizationLayout> GetLayoutsFor(BossCustomizationCategory iCategory)
	{
		return allCustomizationLayout[iCategory];
	}

	/// <summary>
	/// Counts unlocked options across all categories, so it includes unlocks from both the document
	/// and the save data.
	/// </summary>
	public int GetTotalUnlockedCustomization()
	{
		int theResoult = 0;
		foreach(KeyValuePair<BossCustomizationCategory, Dictionary<int, BossCustomizationInfo>> aCategory in allCustomizationInfo)
		{
			foreach(KeyValuePair<int, BossCustomizationInfo> aCustomization in aCategory.Value)
			{
				if(aCustomization.Value.isUnlocked)
				{
					theResoult ++;
				}
			}
		}
		return theResoult;
	}

	/// <summary>
	/// Looks up the enum member for a category's option name; the loader treats a null result as an
	/// unknown name and skips the row.
	/// </summary>
	private object GetCustomizationEnum(BossCustomizationCategory iCategory, string iCustomization)
	{
		object theResoult = null;
		switch(iCategory)
		{
			case BossCustomizationCategory.Beard:
				theResoult = GHTool.GetEnum(typeof(BeardID), iCustomization); break;
			case BossCustomizationCategory.Clothes:
				theResoult = GHTool.GetEnum(typeof(ClothingID), iCustomization); break;
			case BossCustomizationCategory.Eye:
				theResoult = GHTool.GetEnum(typeof(EyeID), iCustomization); break;
			case BossCustomizationCategory.Glasses:
				theResoult = GHTool.GetEnum(typeof(GlassesID), iCustomization); break;
			case BossCustomizationCategory.Hair:
				theResoult = GHTool.GetEnum(typeof(HairID), iCustomization); break;
			case BossCustomizationCategory.Hat:
				theResoult = GHTool.GetEnum(typeof(HatID), iCustomization); break;
			case BossCustomizationCategory.Mouth:
				theResoult = GHTool.GetEnum(typeof(MouthID), iCustomization); break;
			case BossCustomizationCategory.Nose:
				theResoult = GHTool.GetEnum(typeof(NoseID), iCustomization); break;
			case BossCustomizationCategory.Shoe:
				theResoult = GHTool.GetEnum(typeof(ShoeID), iCustomization); break;
			case BossCustomizationCategory.Skin:
				theResoult = GHTool.GetEnum(typeof(SkinID), iCustomization); break;
		}
		return theResoult;
	}
}

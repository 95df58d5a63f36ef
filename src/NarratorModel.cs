/*
 * Keeps a NarratorMessageInfo for each message row parsed from the "NarratorMessagesInfo" info
 * doc, plus one-way milestone flags and a list of weapons whose assembly hype has been seen. Awake
 * or LoadSaveDict runs Initialize once, guarded by narratorModelInitialized, so the message
 * entries exist before saved counts are applied to them. GetSaveDict writes each message's show
 * count under its ID name, along with fixed keys for the flags and the weapon list. LoadSaveDict
 * reads the same keys back, with false or zero for missing ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class NarratorModel : Singleton<NarratorModel>, ISavable 
{
	/// <summary>
	/// Both Awake and LoadSaveDict check this before calling Initialize, whichever runs first. A
	/// second parse would call Dictionary.Add with IDs already present and throw.
	/// </summary>
	private bool narratorModelInitialized = false;
	
	/// <summary>
	/// Filled only by Initialize, with every entry's count starting at zero.
	/// </summary>
	private Dictionary<NarratorMessageID, NarratorMessageInfo> allNarratorMessageInfo = new Dictionary<NarratorMessageID, NarratorMessageInfo>();
	
	//flags for the logic that specific message can only show up when the specific criteria meets
	private bool introSequenceCompleted = false; //intro message only show once the intro sequence has been completed
	private bool hasPlayedBirdgame = false;		 // Bird game message can only happen once the player has played the bird game
	private bool hasOpenedFavMenu = false;			// Fav Menu message can only happen once the player has opened the FavMenu panel 
	private bool hasUsedResetButton = false;		// Reset Button message can only happen once the player has used the reset weapon panel at levelSelect 
	/// <summary>
	/// Holds each weapon whose assembly hype has been seen. A weapon is seen while it appears here.
	/// </summary>
	private List<WeaponID> coolGuyWeaponList = new List<WeaponID>();
	public void MarkIntroSequenceCompleted()
	{
		introSequenceCompleted = true;
	}
	public bool isIntroSequenceCompleted()
	{
		return introSequenceCompleted;
	}
	
	public void MarkBirdGamePlayed()
	{
		Debug.Log("Bird game marked!");
		hasPlayedBirdgame = true;
	}
	
	public bool HasPlayerPlayedBirdgame()
	{
		return hasPlayedBirdgame;
	}
	
	public void MarkFavMenuOpen()
	{
		hasOpenedFavMenu = true;
	}
	
	public bool HasOpenedFavMenu()
	{
		return hasOpenedFavMenu;
	}
	public void MarkResetButtonUsed()
	{
		hasUsedResetButton = true;
	}
	

	
	public bool HasUsedResetButton()
	{
		return hasUsedResetButton;
	}
	

	
	
	
	/// <summary>
	/// Parses the message info on first wake, unless LoadSaveDict has already done so.
	/// </summary>
	protected override void Awake() 
	{ 
		base.Awake();
		
		if(!narratorModelInitialized)
		{
			Initialize();	
		}
	}
	
	public void Initialize()
	{
		InfoDoc infoDoc = InfoDocs.GetInfoDoc("NarratorMessagesInfo");
		
		// A row needs a parsable ID, type and max count. A row failing any of these is logged and
		// skipped, so it gets no entry, and GetNarratorMessageInfo later returns null for that ID.
		foreach(InfoDocRow row in infoDoc)
		{
		
			NarratorMessageID narratorMessageID;
			if(!row.TryGetCell("NarratorMessageID", out narratorMessageID))
			{
				Debug.Log("message info parsing failed at " + row.GetCell<string>("NarratorMessageID") );
				continue;
			}


			NarratorMessageType narratorMessageType;
			if(!row.TryGetCell("NarratorMessageType", out narratorMessageType))
			{
				Debug.Log("message info parsing failed at " + row.GetCell<string>("NarratorMessageType") );
				continue;
			}
			
			int maxTimesCanShow;
			if(!row.TryGetCell("MaxTimesCanShow", out maxTimesCanShow))
			{
				Debug.Log("message info parsing failed at " + row.GetCell<string>("MaxTimesCanShow") );
				continue;
			}
			
			NarratorMessageInfo narratorInfo = new NarratorMessageInfo(narratorMessageID,
																	   narratorMessageType,
																	   maxTimesCanShow,
																	   0);
			// Add throws if two rows carry the same message ID.
			allNarratorMessageInfo.Add(narratorMessageID, narratorInfo);
		}
	
		narratorModelInitialized = true;
	
	}
	
	public NarratorMessageInfo GetNarratorMessageInfo(NarratorMessageID iNarratorMessageID)
	{
		// Both miss cases return null, so callers must check for it. A missing NoMessage logs only
		// a warning, while any other missing ID logs an error.
		if(allNarratorMessageInfo.ContainsKey(iNarratorMessageID))
			return allNarratorMessageInfo[iNarratorMessageID];
		else  
		{
			if(iNarratorMessageID == NarratorMessageID.NoMessage)
			{
				Debug.LogWarning("Cannot find boss:" + iNarratorMessageID+ " in allNarratorMessageInfo.");
				return null;
			}
			else
			{
				Debug.LogError("Cannot find boss:" + iNarratorMessageID+ " in allNarratorMessageInfo.");
				return null;
			}
		}
	}
	
	
	
	// Coolguy weapon assemble property
	// weapon assmebly hype should only plays once per weapon
	public bool CanPlayWeaponAssembleHype(WeaponID weaponID)
	{
		// Stays true until AssembleWeaponHypeSeen adds the weapon. Adding the same weapon twice
		// leaves the result false.
		if(coolGuyWeaponList.Contains(weaponID) == false)
		{
			return true;
		}
		else
		{
			return false;
		}
		
	}
	
	public void AssembleWeaponHypeSeen(WeaponID weaponID)
	{
		coolGuyWeaponList.Add(weaponID);
	}
	
	
	///// Save Model function
	public SaveDict GetSaveDict()
	{
		SaveDict saveDict = new SaveDict();
		
		// Each message's count goes into the same dictionary as the flag keys, keyed by the
		// message ID's ToString name.
		foreach(KeyValuePair<NarratorMessageID, NarratorMessageInfo> pair in allNarratorMessageInfo)
		{
			saveDict.Add(pair.Key.ToString(), pair.Value.timesHasShown);
		}
		saveDict.Add("introSequenceCompleted", introSequenceCompleted);
		saveDict.Add("hasPlayedBirdgame", hasPlayedBirdgame);
		saveDict.Add("hasOpenedFavMenu", hasOpenedFavMenu);
		saveDict.Add("hasUsedResetButton", hasUsedResetButton);
		
		saveDict.Add("coolGuyWeaponList", coolGuyWeaponList);
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict)
	{
		// Runs before the counts are restored, so every message in the info doc has an entry to
		// receive its saved count.
		if(!narratorModelInitialized)
		{
			Initialize();
		}
		
		introSequenceCompleted =  saveDict.GetValueOrDefault<bool>("introSequenceCompleted", false);
		hasPlayedBirdgame =  saveDict.GetValueOrDefault<bool>("hasPlayedBirdgame", false);
		hasOpenedFavMenu = saveDict.GetValueOrDefault<bool>("hasOpenedFavMenu", false);
		hasUsedResetButton = saveDict.GetValueOrDefault<bool>("hasUsedResetButton", false);
		
		
		// The current list is the default, so a save without this key keeps the list already held.
		coolGuyWeaponList = saveDict.GetValueOrDefault<List<WeaponID>>("coolGuyWeaponList", coolGuyWeaponList);
		
		// Only IDs present in the info doc are restored. A saved key for any other ID is ignored,
		// and an ID with no saved key is reset to 0.
		foreach(KeyValuePair<NarratorMessageID, NarratorMessageInfo> pair in allNarratorMessageInfo)
		{
			pair.Value.SetTimesHasShownBySaveFile( saveDict.GetValueOrDefault<int>(pair.Key.ToString(), 0));
		}
		
	}
}

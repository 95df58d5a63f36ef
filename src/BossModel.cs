/*
 * Loads boss dialogue text and boss definitions from the BossText and BossInfo info docs during
 * Awake, then serves them as a singleton. It hands out random localized lines per text, weapon or
 * stage key, per-boss info and state lookups, and a list of player-made custom bosses. Kills
 * arrive through GameController's BossKilledDelegate into RecordBossDefeat, which marks the
 * matching BossInfo and counts kills. Save data is split in two: the primary pair carries defeated
 * IDs, the custom boss count, lastBossInfo and the kill count, while the secondary pair carries
 * the full custom boss list. Defeated flags from a save are applied both in LoadSaveDict and at
 * the end of LoadBossInfo, so they land whichever of the two runs first.
 */
using System.Collections.Generic;
using UnityEngine;

// Class that handles storing all boss relevant information
public class BossModel : Singleton<BossModel>, ISavable
{
    // Save Data
    private int customBosses;
    /// <summary>
    /// Stored and restored as is by the primary save, with null as the fallback when the save has
    /// no entry.
    /// </summary>
    public BossInfo lastBossInfo;

    // Dictionaries
    private Dictionary<BossTextID, string[]> allBossText = new Dictionary<BossTextID, string[]>();
    private Dictionary<StageTextID, string[]> allStageText = new Dictionary<StageTextID, string[]>();
    private Dictionary<WeaponID, string[]> allWeaponText = new Dictionary<WeaponID, string[]>();
    /// <summary>
    /// BossIDs read from the primary save and applied to allBossInfo by LoadSaveDict and
    /// LoadBossInfo; GetSaveDict builds its own list from each boss's bossState instead of from
    /// this field.
    /// </summary>
    private List<BossID> defeatedBosses = new List<BossID>();

    /// <summary>
    /// Keyed by BossID and rebuilt by LoadBossInfo; a second row with the same BossID would make
    /// Dictionary.Add throw there.
    /// </summary>
    private Dictionary<BossID, BossInfo> allBossInfo = new Dictionary<BossID, BossInfo>();
    /// <summary>
    /// Player-made bosses, addressed by list index; replaced as a whole by LoadSecondarySaveDict
    /// and written to the secondary save by AddCustomBoss.
    /// </summary>
    private List<BossInfo> allCustomInfo = new List<BossInfo>();

    /// <summary>
    /// Member values matter: GetRandomBossStageText casts a StageID number straight to this enum,
    /// so None is 0 and FinalBossJoe is 30, and reordering members changes which stage text each
    /// StageID receives.
    /// </summary>
    public enum StageTextID
    {
        None,
        Office,
        GameShop,
        Theatre,
        CampSite,
        MysticRuins,
        DinoJungle,
        Cemetary,
        PainChamber,
        HauntedMansion,
        FrozenCastle,
        FantasyForest,
        DragonLair,
        RaptureCity,
        PirateShipUnderwater,
        SuperHeroLab,
        SpaceClub,
        SpaceCasino,
        AlienShip,
        MineCraftFall,
        ThemePark,
        EightBitWorld,
        InsidePC,
        InsideMouth,
        Backyard,
        Limbo,
        CastleInTheSky,
        Inferno,
        BossFactory,
        GameStudio,
        FinalBossJoe
    };

    /// <summary>
    /// Rises on every RecordBossDefeat call, including bosses with no BossInfo entry; saved and
    /// restored with the primary save.
    /// </summary>
    public int bossKills { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // From here on, each kill GameController broadcasts reaches RecordBossDefeat.
        Singleton<GameController>.instance.BossKilledDelegate += RecordBossDefeat;


        // Boss text loads before boss info; the two fill separate dictionaries, so neither depends
        // on the other.
        LoadAllBossText();
        LoadBossInfo();
    }

    protected void Start()
    {
    }

    // Save Functions //
    public SaveDict GetSaveDict()
    {
        SaveDict saveDict = new SaveDict();
        List<BossID> bosses = new List<BossID>();

        // Defeated IDs come from each BossInfo's live bossState, so defeats recorded this session
        // are included; null entries are skipped.
        foreach(var bosses1 in allBossInfo)
        {
            if (bosses1.Value != null)
            {
                if (bosses1.Value.bossState == BossState.Defeated)
                {
                    bosses.Add(bosses1.Key);
                }

            }
        }

        saveDict.Add("defeatedBosses", bosses);
        // Only the number of custom bosses goes here; the bosses themselves are written by
        // GetSecondarySaveDict.
        saveDict.Add("customBosses", allCustomInfo.Count);
        saveDict.Add("lastBossInfo", lastBossInfo);
        saveDict.Add("bossKills", bossKills);


       return saveDict;
    }

    // Load Functions //
    public void LoadSaveDict(SaveDict saveDict)
    {
        // Kept in defeatedBosses so that LoadBossInfo can apply the flags if boss info is loaded
        // after this save.
        defeatedBosses = saveDict.GetValueOrEmpty<List<BossID>>("defeatedBosses");

        // When boss info is already loaded the flags are applied now; otherwise LoadBossInfo
        // applies them after reading its rows.
        if (allBossInfo.Count != 0)
        {
            foreach (BossID boss in defeatedBosses)
            {
                // An ID with no BossInfo entry is only logged and stays in defeatedBosses.
                BossInfo BI = GetBossInfo(boss);
                if (BI != null)
                {
                    BI.SetBossStateDefeated();
                    Debug.Log("Boss " + boss + " set to defeated from save.");
                }
                else
                {
                    Debug.Log("Boss " + boss + " defeated, but info does nto exist!");
                }
               
            }
        }
        customBosses = saveDict.GetValueOrDefault<int>("customBosses", 0);
        lastBossInfo = saveDict.GetValueOrDefault("lastBossInfo", (BossInfo)null);

        // When the primary save reports custom bosses but the list is still empty, placeholders
        // are added so index-based access matches the saved count; for example customBosses 3
        // gives three entries.
        if (allCustomInfo.Count == 0 && customBosses > 0)
        {

            // One placeholder built with BossID.Custom and default appearance parts.
            BossInfo Default = new BossInfo(BossID.Custom, SkinID.White,
                                            ClothingID.JoeOffice, ShoeID.JoeOffice,
                                            BeardID.JoeOffice, EyeID.JoeOffice,
                                            HairID.JoeOffice, NoseID.None,
                                            FaceBlemishID.None, HatID.None,
                                            GlassesID.None, MouthID.JoeOffice,
                                            BossVoiceID.Default);

            for (int i = 0; i < customBosses; i++)
            {
                // The same Default object is added on every pass, so all placeholder slots refer
                // to one BossInfo until SetCustomInfo or LoadSecondarySaveDict puts other objects
                // in their place.
                allCustomInfo.Add(Default);
            }
        }

        bossKills = saveDict.GetValueOrDefault<int>("bossKills", 0);
    }

    public SaveDict GetSecondarySaveDict()
    {
        SaveDict saveDict = new SaveDict();
        // Holds the full custom boss list, kept out of the primary save dictionary.
        saveDict.Add("allCustomInfo", allCustomInfo);

        return saveDict;
    }
    public void LoadSecondarySaveDict(SaveDict saveDict)
    {
        List<BossInfo> temp = saveDict.GetValueOrEmpty<List<BossInfo>>("allCustomInfo");
        // An empty list from the save leaves the current list, placeholders included, in place; a
        // non-empty one replaces it, and the model then keeps that list object.
        if (temp.Count > 0)
        {
            allCustomInfo = temp;
        }


    }

    /// <summary>
    /// Reads every BossText row, skipping and logging any row whose BossTextID or TextEnglish cell
    /// fails to parse. The text is sorted into three lookups: Stage rows by a StageTextID secondary
    /// key, Weapon rows by a WeaponID secondary key, and all other rows by BossTextID. Lists are
    /// gathered first and turned into arrays at the end, so every stored array has at least one
    /// entry. It runs once from Awake; a second call would hit Dictionary.Add with existing keys
    /// and throw.
    /// </summary>
    private void LoadAllBossText()
    {
        // temporary string and list dictionaries
        Dictionary<BossTextID, List<string>> tempStringListDict = new Dictionary<BossTextID, List<string>>();
        Dictionary<StageTextID, List<string>> tempStageListDict = new Dictionary<StageTextID, List<string>>();
        Dictionary<WeaponID, List<string>> tempWeaponListDict = new Dictionary<WeaponID, List<string>>();

        InfoDoc bossTextDoc = InfoDocs.GetInfoDoc("BossText");
        foreach (InfoDocRow row in bossTextDoc)
        {
            // Check for boss text ID
            BossTextID bossTextID;
            if (!row.TryGetCell<BossTextID>("BossTextID", out bossTextID))
            {
                Debug.LogError("BossTextID parsing failed at " + row.GetCell<string>("BossTextID"));
                continue;
            }

            // Check for boss text
            string bossText;
            if (!row.TryGetCell<string>("TextEnglish", out bossText))
            {
                Debug.LogError("TextEnglish parsing failed at " + bossTextID.ToString());
                continue;
            }

            // Special secondary keys
            if (bossTextID == BossTextID.Stage)
            {
                // Check for secondary key
                StageTextID stageTextID;
                // Stage rows need a SecondaryKey that parses as StageTextID; the raw cell text is
                // added to the log when it can be read as a string.
                if (!row.TryGetCell("SecondaryKey", out stageTextID))
                {
                    string parseError = " parse error";
                    row.TryGetCell<string>("SecondaryKey", out parseError);
                    Debug.LogError("StageTextID parsing failed at " + bossTextID.ToString()  + " : " + parseError);
                    continue;
                }

                // Adding to our temporary dictionary
                if(!tempStageListDict.ContainsKey(stageTextID))
                {
                    tempStageListDict.Add(stageTextID, new List<string>());
                }
                tempStageListDict[stageTextID].Add(bossText);
            }
            else if (bossTextID == BossTextID.Weapon)
            {
                WeaponID weaponID;
                if (!row.TryGetCell<WeaponID>("SecondaryKey", out weaponID))
                {

                    Debug.LogError("WeaponID parsing failed at " + bossTextID.ToString());
                    continue;
                }

                // Adding to our temporary dictionary
                if (!tempWeaponListDict.ContainsKey(weaponID))
                {
                    tempWeaponListDict.Add(weaponID, new List<string>());
                }
                tempWeaponListDict[weaponID].Add(bossText);
            }
            else
            {
                // Adding to our temporary dictionary
                if (!tempStringListDict.ContainsKey(bossTextID))
                {
                    tempStringListDict.Add(bossTextID, new List<string>());
                }
                // Rows sharing a key build up in file order; three rows with the same BossTextID
                // give a three-entry array to pick from.
                tempStringListDict[bossTextID].Add(bossText);
            }


        }

        // Adding BossText arrays to our dictionary
        foreach (var bossTextDictPair in tempStringListDict)
        {
            // Each key is added once here because the temporary dictionaries already merged
            // duplicate keys.
            allBossText.Add(bossTextDictPair.Key, bossTextDictPair.Value.ToArray());
        }

        // Adding StageText arrays to our dictionary
        foreach (var stageTextDictPair in tempStageListDict)
        {
            allStageText.Add(stageTextDictPair.Key, stageTextDictPair.Value.ToArray());
        }

        // Adding WeaponText arrays to our dictionary
        foreach (var weaponTextDictPair in tempWeaponListDict)
        {
            allWeaponText.Add(weaponTextDictPair.Key, weaponTextDictPair.Value.ToArray());
        }
    }

    /// <summary>
    /// Picks one stored entry at random for the key and passes it to LocalizationModel, so the
    /// TextEnglish cell is used as a localization key. Stage and Weapon keys are refused with a
    /// warning because their text lives in separate lookups; those keys and unknown keys return
    /// string.Empty.
    /// </summary>
    public string GetRandomBossText(BossTextID bossTextID)
    {
        if (bossTextID == BossTextID.Stage)
        {
            Debug.LogWarning("Don't use  GetRandomBossText for Stage, use GetRandomBossStageText");
            return string.Empty;
        }
        if (bossTextID == BossTextID.Weapon)
        {
            Debug.LogWarning("Don't use  GetRandomBossText for Weapon, use GetRandomBossWeaponText");
            return string.Empty;
        }

        // Sanity: make sure we have indeed loaded boss text before we search the dict
        if (!allBossText.ContainsKey(bossTextID))
        {
            Debug.LogWarning("Key " + bossTextID + " not found in allBossText");
            return string.Empty;
        }

        string[] bossTextArray = allBossText[bossTextID];
        // Unity's integer Random.Range leaves out the upper bound, so the index runs from 0 to
        // Length - 1; the array is never empty because it only exists for a key that had a row.
        string chosenBossTextKey = bossTextArray[UnityEngine.Random.Range(0, bossTextArray.Length)];
        string bossText = Singleton<LocalizationModel>.instance.GetLocalizedString(chosenBossTextKey);
        return bossText;
    }

    /// <summary>
    /// Same random pick and localization as GetRandomBossText, keyed by WeaponID; an unknown weapon
    /// returns string.Empty.
    /// </summary>
    public string GetRandomBossWeaponText(WeaponID weaponID)
    {
        // Sanity: make sure we have indeed loaded boss text before we search the dict
        if (!allWeaponText.ContainsKey(weaponID))
        {
            Debug.LogWarning("Key " + weaponID + " not found in allWeaponText");
            return string.Empty;
        }

        string[] bossTextArray = allWeaponText[weaponID];
        string chosenBossTextKey = bossTextArray[UnityEngine.Random.Range(0, bossTextArray.Length)];
        string bossText = Singleton<LocalizationModel>.instance.GetLocalizedString(chosenBossTextKey);
        return bossText;
    }

    /// <summary>
    /// Turns a StageID number into a StageTextID by folding values above 30 back by 30, so pairs of
    /// StageIDs share one text pool: 31 becomes 1 (Office) and 60 becomes 30 (FinalBossJoe), while
    /// 0 to 30 map directly. A value above 60 still exceeds the enum after one subtraction, finds
    /// no key and returns string.Empty, as does any stage with no rows.
    /// </summary>
    public string GetRandomBossStageText(StageID stageID)
    {
        StageTextID stageTextID = StageTextID.None;
        int stageIDint = (int)stageID;
        if(stageIDint > 30)
        {
            stageIDint -= 30;
        }
        stageTextID = (StageTextID) stageIDint;

        // Sanity: make sure we have indeed loaded boss text before we search the dict
        if (!allStageText.ContainsKey(stageTextID))
        {
            Debug.LogWarning("Key " + stageID + " not found in allStageText");
            return string.Empty;
        }

        string[] StageTextArray = allStageText[stageTextID];
        string chosenStageTextKey = StageTextArray[UnityEngine.Random.Range(0, StageTextArray.Length)];
        string stagetText = Singleton<LocalizationModel>.instance.GetLocalizedString(chosenStageTextKey);
        return stagetText;
    }
    
    // Boss Info Functions //
    private void LoadBossInfo()
    {
        // A new dictionary drops any state held by earlier BossInfo objects; the defeatedBosses
        // pass at the end restores the defeated flags.
        allBossInfo = new Dictionary<BossID, BossInfo>();

        InfoDoc bossDoc = InfoDocs.GetInfoDoc("BossInfo");
        foreach(InfoDocRow row in bossDoc)
        {
            // Reading data
            BossID bossID;
            if (!row.TryGetCell<BossID>("BossID", out bossID))
            {
                Debug.LogError("BossID parsing failed at " + row.GetCell<string>("BossID"));
                continue;
            }

            SkinID skinID;
            if (!row.TryGetCell<SkinID>("SkinID", out skinID))
            {
                Debug.LogError("SkinID parsing failed at " + bossID.ToString());
                Debug.LogError(row.GetCell<string>("SkinID"));
                continue;
            }

            ClothingID clothingID;
            if (!row.TryGetCell<ClothingID>("ClothingID", out clothingID))
            {
                Debug.LogError("ClothingID parsing failed at " + bossID.ToString());
                continue;
            }

            ShoeID shoeID;
            if (!row.TryGetCell<ShoeID>("ShoeID", out shoeID))
            {
                Debug.LogError("ShoeID parsing failed at " + bossID.ToString());
                continue;
            }

            BeardID beardID;
            if (!row.TryGetCell<BeardID>("BeardID", out beardID))
            {
                Debug.LogError("BeardID parsing failed at " + bossID.ToString());
                continue;
            }

            EyeID eyeID;
            if (!row.TryGetCell<EyeID>("EyeID", out eyeID))
            {
                Debug.LogError("EyeID parsing failed at " + bossID.ToString());
                continue;
            }

            HairID hairID;
            if (!row.TryGetCell<HairID>("HairID", out hairID))
            {
                Debug.LogError("HairID parsing failed at " + bossID.ToString());
                continue;
            }

            NoseID noseID;
            if (!row.TryGetCell<NoseID>("NoseID", out noseID))
            {
                Debug.LogError("NoseID parsing failed at " + bossID.ToString());
                continue;
            }

            FaceBlemishID faceBlemishID;
            if (!row.TryGetCell<FaceBlemishID>("FaceBlemishID", out faceBlemishID))
            {
                Debug.LogError("faceBlemishID parsing failed at " + bossID.ToString());
                continue;
            }

            HatID hatID;
            if (!row.TryGetCell<HatID>("HatID", out hatID))
            {
                Debug.LogError("HatID parsing failed at " + bossID.ToString());
                continue;
            }

            GlassesID glassesID;
            if (!row.TryGetCell<GlassesID>("GlassesID", out glassesID))
            {
                Debug.LogError("GlassesID parsing failed at " + bossID.ToString());
                continue;
            }

            MouthID mouthID;
            if (!row.TryGetCell<MouthID>("MouthID", out mouthID))
            {
                Debug.LogError("MouthID parsing failed at " + bossID.ToString());
                continue;
            }

            BossVoiceID bossVoiceID;
            if (!row.TryGetCell<BossVoiceID>("BossVoiceID", out bossVoiceID))
            {
                Debug.LogError("BossVoiceID parsing failed at " + bossID.ToString());
                continue;
            }

            BossUnlockRequirement unlockRequirement;
            if (!row.TryGetCell<BossUnlockRequirement>("BossUnlockRequirement", out unlockRequirement))
            {
                Debug.LogError("BossUnlockRequirement parsing failed at " + bossID.ToString());
                continue;
            }

            string unlockID;
            if (!row.TryGetCell<string>("UnlockID", out unlockID))
            {
                Debug.LogError("UnlockID parsing failed at " + bossID.ToString());
                continue;
            }

            int unlockCount;
            if (!row.TryGetCell<int>("UnlockCount", out unlockCount))
            {
                Debug.LogError("UnlockCount parsing failed at " + bossID.ToString());
                continue;
            }

            BossRewardType rewardType1;
            if (!row.TryGetCell<BossRewardType>("RewardType1", out rewardType1))
            {
                Debug.LogError("rewardType1 parsing failed at " + bossID.ToString());
                continue;
            }

            WeaponPartID rewardID1;
            if (!row.TryGetCell<WeaponPartID>("RewardID1", out rewardID1))
            {
                Debug.LogError("RewardID1 parsing failed at " + bossID.ToString());
                continue;
            }

            int rewardCount1;
            if (!row.TryGetCell<int>("RewardCount1", out rewardCount1))
            {
                Debug.LogError("RewardCount1 parsing failed at " + bossID.ToString());
                continue;
            }

            BossRewardType rewardType2;
            if (!row.TryGetCell<BossRewardType>("RewardType2", out rewardType2))
            {
                Debug.LogError("rewardType2 parsing failed at " + bossID.ToString());
                continue;
            }

            WeaponPartID rewardID2;
            if (!row.TryGetCell<WeaponPartID>("RewardID2", out rewardID2))
            {
                Debug.LogError("RewardID2 parsing failed at " + bossID.ToString());
                continue;
            }

            int rewardCount2;
            if (!row.TryGetCell<int>("RewardCount2", out rewardCount2))
            {
                Debug.LogError("RewardCount2 parsing failed at " + bossID.ToString());
                continue;
            }

            BossRewardType rewardType3;
            if (!row.TryGetCell<BossRewardType>("RewardType3", out rewardType3))
            {
                Debug.LogError("rewardType3 parsing failed at " + bossID.ToString());
                continue;
            }

            WeaponPartID rewardID3;
            if (!row.TryGetCell<WeaponPartID>("RewardID3", out rewardID3))
            {
                Debug.LogError("RewardID3 parsing failed at " + bossID.ToString());
                continue;
            }

            int rewardCount3;
            if (!row.TryGetCell<int>("RewardCount3", out rewardCount3))
            {
                Debug.LogError("RewardCount3 parsing failed at " + bossID.ToString());
                continue;
            }

            BossInfo tempBossInfo = new BossInfo(bossID, skinID, clothingID, shoeID, beardID, eyeID, hairID, noseID, faceBlemishID, hatID, glassesID, mouthID, bossVoiceID,
                                              unlockRequirement, unlockID, unlockCount, rewardType1, rewardID1, rewardCount1, rewardType2, rewardID2, rewardCount2, rewardType3, rewardID3, rewardCount3);

            // Throws if two rows share a BossID.
            allBossInfo.Add(bossID, tempBossInfo);
        }
        // Set defeated from loaded save
        if (defeatedBosses.Count > 0)
        {
            foreach (BossID boss in defeatedBosses)
            {
                BossInfo BI = GetBossInfo(boss);
                if (BI != null)
                {
                    BI.SetBossStateDefeated();
                }
               
            }
        }
    }

    /// <summary>
    /// Handler for GameController's BossKilledDelegate. It marks the boss defeated when it has a
    /// BossInfo, and the kill counter rises in both cases.
    /// </summary>
    public void RecordBossDefeat(BossID bossID)
    {
        BossInfo bossInfo = GetBossInfo(bossID);
        if (bossInfo != null)
        {
             bossInfo.SetBossStateDefeated();
        }

        bossKills++;
    }

    /// <summary>
    /// Returns the live state of a known boss; an ID with no BossInfo reports Unlocked.
    /// </summary>
    public BossState GetBossState(BossID bossID)
    {
        BossInfo bossInfo = GetBossInfo(bossID);
        if(bossInfo != null)
        {
            return bossInfo.bossState;
        }
        return BossState.Unlocked;
    }

    /// <summary>
    /// Returns the stored BossInfo object itself, so state changes made through it persist in the
    /// model; an unknown ID gives null.
    /// </summary>
    public BossInfo GetBossInfo(BossID bossID)
    {
        if(!allBossInfo.ContainsKey(bossID))
            return null;
        return allBossInfo[bossID];
    }

    public int GetCustomBossCount()
    {
        return allCustomInfo.Count;

    }

    /// <summary>
    /// Returns the model's own list, so adding or removing through it changes the custom bosses
    /// without writing a save.
    /// </summary>
    public List<BossInfo> GetCustomBosses()
    {
        return allCustomInfo;

    }

    /// <summary>
    /// Returns null when the index is at or past the end of the list.
    /// </summary>
    public BossInfo GetCustomBoss(int iIndex)
    {
        if(allCustomInfo.Count > iIndex)
        {
            return allCustomInfo[iIndex];
        }
        return null;
    }

    /// <summary>
    /// Replaces one slot; an index at or past the end only logs an error. None of the Set methods
    /// write a save file.
    /// </summary>
    public void SetCustomInfo(int iIndex, BossInfo iBoss)
    {
        if (allCustomInfo.Count > iIndex)
        {
            allCustomInfo[iIndex] = iBoss;
        }
        else
        {
            Debug.LogError("Can't set What is not there");
        }
    }

    /// <summary>
    /// Edits the stored BossInfo in place through its SetCustomization.
    /// </summary>
    public void SetCustomInfosCustomization(int iIndex,BossCustomizationCategory iCategory, int iCustomization)
    {
        if (allCustomInfo.Count > iIndex)
        {
            allCustomInfo[iIndex].SetCustomization(iCategory, iCustomization);
        }
        else
        {
            Debug.LogError("Can't set What is not there");
        }
    }

    public void SetCustomVoice(int iIndex, int iVoice)
    {
        if (allCustomInfo.Count > iIndex)
        {
            allCustomInfo[iIndex].SetVoice(iVoice);
        }
        else
        {
            Debug.LogError("Can't set What is not there");
        }
    }

    public void SetCustomName(int iIndex, string iName)
    {
        if (allCustomInfo.Count > iIndex)
        {
            allCustomInfo[iIndex].SetName(iName);
        }
        else
        {
            Debug.LogError("Can't set What is not there");
        }
    }

    /// <summary>
    /// Appends the boss, then at once asks SaveModel to write the secondary save file.
    /// </summary>
    public void AddCustomBoss(BossInfo iInfo)
    {

        allCustomInfo.Add(iInfo);
        Singleton<SaveModel>.instance.WriteSecondarySaveFile();
    }
}

/*
 * Holds one boss's appearance (skin, clothing, shoes, beard, eyes, hair, nose, face blemish, hat,
 * glasses, mouth), voice, name, unlock condition, progress state and up to three rewards. There
 * are four constructors: appearance only, full (unlock and rewards), copy, and dictionary. Only
 * the full constructor works out the state, and it does so through SetUpBossState. GetDict writes
 * back the same appearance keys that the dictionary constructor reads. The state is raised from
 * Locked to Unlocked by SetUpBossState and to Defeated by SetBossStateDefeated. Appearance parts
 * are read and written as plain ints through a category switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossInfo
{
    /// <summary>
    /// Every property has a private setter, so code outside the class can change a boss only
    /// through the Set methods below.
    /// </summary>
    public BossID bossID { get; private set; }
    public SkinID skinID { get; private set; }
    public ClothingID clothingID { get; private set; }
    public ShoeID shoeID { get; private set; }
    public BeardID beardID { get; private set; }
    public EyeID eyeID { get; private set; }
    public HairID hairID { get; private set; }
    public NoseID noseID { get; private set; }
    public FaceBlemishID faceBlemishID { get; private set; }
    public HatID hatID { get; private set; }
    public GlassesID glassesID { get; private set; }
    public MouthID mouthID { get; private set; }
    public BossVoiceID bossVoiceID { get; private set; }
    public string bossName { get; private set; }
    public BossUnlockRequirement unlockRequirement { get; private set; }
    public string unlockID { get; private set; }
    public int unlockCount { get; private set; }
    /// <summary>
    /// Constructors that never assign this leave it at default(BossState). So whether
    /// SetBossStateDefeated accepts such a boss depends on which member that default is.
    /// </summary>
    public BossState bossState { get; private set; }
    public BossRewardType rewardType1 { get; private set; }
    public WeaponPartID rewardID1 { get; private set; }
    public int rewardCount1 { get; private set; }
    public BossRewardType rewardType2 { get; private set; }
    public WeaponPartID rewardID2 { get; private set; }
    public int rewardCount2 { get; private set; }
    public BossRewardType rewardType3 { get; private set; }
    public WeaponPartID rewardID3 { get; private set; }
    public int rewardCount3 { get; private set; }
    /// <summary>
    /// Set to true only by the constructors, and only for JoeOffice. No method shown changes it, so
    /// defeating another boss with SetBossStateDefeated leaves it false.
    /// </summary>
    public bool bossBeaten {get; private set;}

    /// <summary>
    /// Builds an appearance-only boss. The unlock requirement is None, but SetUpBossState is not
    /// called, so bossState is not computed. unlockID stays null and all counts and rewards stay at
    /// their defaults.
    /// </summary>
    public BossInfo(BossID bossID, SkinID skinID, ClothingID clothingID, ShoeID shoeID, BeardID beardID, EyeID eyeID, HairID hairID, NoseID noseID, FaceBlemishID faceBlemishID, HatID hatID, GlassesID glassesID, MouthID mouthID, BossVoiceID bossVoiceID)
    {
        this.bossID = bossID;
        this.skinID = skinID;
        this.clothingID = clothingID;
        this.shoeID = shoeID;
        this.beardID = beardID;
        this.eyeID = eyeID;
        this.hairID = hairID;
        this.noseID = noseID;
        this.hatID = hatID;
        this.glassesID = glassesID;
        this.mouthID = mouthID;
        this.bossVoiceID = bossVoiceID;
        this.faceBlemishID = faceBlemishID;

        this.unlockRequirement = BossUnlockRequirement.None;
        // The default name is the enum member name, so BossID.JoeOffice gives "JoeOffice". SetName
        // or a "BossName" dictionary entry can replace it.
        this.bossName = bossID.ToString();

        // JoeOffice always starts beaten and Defeated, whatever the other arguments are.
        if (bossID == BossID.JoeOffice)
        {
            this.bossBeaten = true;
            this.bossState = BossState.Defeated;
        }
    }

    /// <summary>
    /// Full constructor for a boss with an unlock rule and three reward slots. Its starting state
    /// is computed at once from the current weapon and player models.
    /// </summary>
    public BossInfo(BossID bossID, SkinID skinID, ClothingID clothingID, ShoeID shoeID, BeardID beardID, EyeID eyeID, HairID hairID, NoseID noseID, FaceBlemishID faceBlemishID, HatID hatID, GlassesID glassesID, MouthID mouthID, BossVoiceID bossVoiceID, BossUnlockRequirement unlockRequirement, string unlockID, int unlockCount, BossRewardType rewardType1, WeaponPartID rewardID1, int rewardCount1, BossRewardType rewardType2, WeaponPartID rewardID2, int rewardCount2, BossRewardType rewardType3, WeaponPartID rewardID3, int rewardCount3)
    {
        this.bossID = bossID;
        this.skinID = skinID;
        this.clothingID = clothingID;
        this.shoeID = shoeID;
        this.beardID = beardID;
        this.eyeID = eyeID;
        this.hairID = hairID;
        this.noseID = noseID;
        this.hatID = hatID;
        this.glassesID = glassesID;
        this.mouthID = mouthID;
        this.bossVoiceID = bossVoiceID;
        this.faceBlemishID = faceBlemishID;
        this.bossName = bossID.ToString();

        this.unlockRequirement = unlockRequirement;
        this.unlockID = unlockID;
        this.unlockCount = unlockCount;
        // Locked must be set before SetUpBossState runs. That method returns early, with an error
        // log, when the state is already Unlocked or Defeated.
        this.bossState = BossState.Locked;

        // Runs after unlockRequirement, unlockID and unlockCount are assigned, because it reads
        // them. It also reads the WeaponModel and PlayerModel singletons, so those must be ready
        // before this is constructed.
        SetUpBossState();

        this.rewardType1 = rewardType1;
        this.rewardID1 = rewardID1;
        this.rewardCount1 = rewardCount1;
        this.rewardType2 = rewardType2;
        this.rewardID2 = rewardID2;
        this.rewardCount2 = rewardCount2;
        this.rewardType3 = rewardType3;
        this.rewardID3 = rewardID3;
        this.rewardCount3 = rewardCount3;

        // Placed after SetUpBossState so that JoeOffice ends up Defeated whatever that method
        // decided.
        if (bossID == BossID.JoeOffice)
        {
            this.bossBeaten = true;
            this.bossState = BossState.Defeated;
        }
    }

    /// <summary>
    /// Copies only appearance and voice. The name is rebuilt from bossID, so a name set with
    /// SetName is not carried over. Unlock data, rewards and state are not copied, and the state
    /// stays at its default unless the boss is JoeOffice.
    /// </summary>
    public BossInfo(BossInfo iBossInfo)
    {
        this.bossID = iBossInfo.bossID;
        this.skinID = iBossInfo.skinID;
        this.clothingID = iBossInfo.clothingID;
        this.shoeID = iBossInfo.shoeID;
        this.beardID = iBossInfo.beardID;
        this.eyeID = iBossInfo.eyeID;
        this.hairID = iBossInfo.hairID;
        this.noseID = iBossInfo.noseID;
        this.faceBlemishID = iBossInfo.faceBlemishID;
        this.hatID = iBossInfo.hatID;
        this.glassesID = iBossInfo.glassesID;
        this.mouthID = iBossInfo.mouthID;
        this.bossVoiceID = iBossInfo.bossVoiceID;

        this.bossName = iBossInfo.bossID.ToString();

        this.unlockRequirement = BossUnlockRequirement.None;

        if (bossID == BossID.JoeOffice)
        {
            this.bossBeaten = true;
            this.bossState = BossState.Defeated;
        }
    }

    /// <summary>
    /// Fills appearance, voice and name from optional keys; a missing key leaves that field at its
    /// default, and bossName stays null without "BossName". Each value present must be a string, or
    /// the (string) cast throws InvalidCastException. Unlock data, rewards and state are not read.
    /// </summary>
    public BossInfo(Dictionary<string, object> dict)
    {
        if (dict.ContainsKey("BossID"))
        {
            // GHTool.GetEnum returns an object, which is unboxed to int and then cast to the
            // target enum. Every key below follows the same pattern.
            this.bossID = (BossID)(int)GHTool.GetEnum(typeof(BossID), (string)dict["BossID"]);
        }

        if (dict.ContainsKey("SkinID"))
        {
            this.skinID = (SkinID)(int)GHTool.GetEnum(typeof(SkinID), (string)dict["SkinID"]);
        }

        if (dict.ContainsKey("ClothingID"))
        {
            this.clothingID = (ClothingID)(int)GHTool.GetEnum(typeof(ClothingID), (string)dict["ClothingID"]);
        }

        if (dict.ContainsKey("ShoeID"))
        {
            this.shoeID = (ShoeID)(int)GHTool.GetEnum(typeof(ShoeID), (string)dict["ShoeID"]);
        }

        if (dict.ContainsKey("BeardID"))
        {
            this.beardID = (BeardID)(int)GHTool.GetEnum(typeof(BeardID), (string)dict["BeardID"]);
        }

        if (dict.ContainsKey("EyeID"))
        {
            this.eyeID = (EyeID)(int)GHTool.GetEnum(typeof(EyeID), (string)dict["EyeID"]);
        }

        if (dict.ContainsKey("HairID"))
        {
            this.hairID = (HairID)(int)GHTool.GetEnum(typeof(HairID), (string)dict["HairID"]);
        }

        if (dict.ContainsKey("NoseID"))
        {
            this.noseID = (NoseID)(int)GHTool.GetEnum(typeof(NoseID), (string)dict["NoseID"]);
        }

        if (dict.ContainsKey("FaceBlemishID"))
        {
            this.faceBlemishID = (FaceBlemishID)(int)GHTool.GetEnum(typeof(FaceBlemishID), (string)dict["FaceBlemishID"]);
        }

        if (dict.ContainsKey("HatID"))
        {
            this.hatID = (HatID)(int)GHTool.GetEnum(typeof(HatID), (string)dict["HatID"]);
        }

        if (dict.ContainsKey("GlassesID"))
        {
            this.glassesID = (GlassesID)(int)GHTool.GetEnum(typeof(GlassesID), (string)dict["GlassesID"]);
        }

        if (dict.ContainsKey("MouthID"))
        {
            this.mouthID = (MouthID)(int)GHTool.GetEnum(typeof(MouthID), (string)dict["MouthID"]);
        }

        if (dict.ContainsKey("BossVoiceID"))
        {
            this.bossVoiceID = (BossVoiceID)(int)GHTool.GetEnum(typeof(BossVoiceID), (string)dict["BossVoiceID"]);
        }

        if (dict.ContainsKey("BossName"))
        {
            this.bossName = (string)dict["BossName"];
        }      
    }

    /// <summary>
    /// Writes the appearance, voice and name under the keys the dictionary constructor reads.
    /// Values are stored as enum values, not strings. State, unlock data and rewards are left out.
    /// </summary>
    public Dictionary<string, object> GetDict()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict["BossID"] = bossID;
        dict["SkinID"] = skinID;
        dict["ClothingID"] = clothingID;
        dict["ShoeID"] = shoeID;
        dict["BeardID"] = beardID;
        dict["EyeID"] = eyeID;
        dict["HairID"] = hairID;
        dict["NoseID"] = noseID;
        dict["FaceBlemishID"] = faceBlemishID;
        dict["HatID"] = hatID;
        dict["GlassesID"] = glassesID;
        dict["MouthID"] = mouthID;
        dict["BossVoiceID"] = bossVoiceID;
        dict["BossName"] = bossName;

        return dict;
    }

    /// <summary>
    /// Can only raise the state to Unlocked and never locks a boss again. An Unlocked or Defeated
    /// boss returns early after an error log, so calling this twice on one boss logs once the first
    /// call has unlocked it. A requirement that is not met, or a requirement value not handled
    /// below, leaves the state unchanged.
    /// </summary>
    public void SetUpBossState()
    {
        if (bossState == BossState.Unlocked || bossState == BossState.Defeated)
        {
            Debug.LogError("boss id: "+ bossID);
            return;
        }

        if (unlockRequirement == BossUnlockRequirement.None)
        {
                bossState = BossState.Unlocked;
        }
        else if (unlockRequirement == BossUnlockRequirement.Weapon)
        {
            WeaponID wid;
            // For this requirement, unlockID holds a weapon ID name. The bool returned by
            // TryConvert is not checked, so the lookup goes ahead with whatever value wid was
            // given.
            GHTool.TryConvert(unlockID, out wid);

            //If we have access to this weapon we should also have access to this boss as well
            if (Singleton<WeaponModel>.instance.GetWeaponLevel(wid) != WeaponLevel.Locked)
            {
                bossState = BossState.Unlocked;
            }
        }
        else if (unlockRequirement == BossUnlockRequirement.WeaponCount)
        {
            // unlockCount is an inclusive threshold: with unlockCount 5, five unlocked weapons
            // unlock the boss and four do not.
            if (Singleton<WeaponModel>.instance.numUnlockedWeapon >= unlockCount)
            {
                bossState = BossState.Unlocked;
            }
        }
        else if (unlockRequirement == BossUnlockRequirement.WeaponCategoryCount)
        {
            WeaponCategory cat;
            // For this requirement, unlockID names a weapon category and unlockCount is how many
            // of that category are needed.
            GHTool.TryConvert(unlockID, out cat);

            if (Singleton<WeaponModel>.instance.GetWeaponCategoryCount(cat) >= unlockCount)
            {
                bossState = BossState.Unlocked;
            }
        }
        else if (unlockRequirement == BossUnlockRequirement.Level)
        {
            // Compares the player's level with unlockCount, inclusive: level 10 meets a count of
            // 10.
            if (Singleton<PlayerModel>.instance.level >= unlockCount)
            {
                bossState = BossState.Unlocked;
            }
        }
        else if (unlockRequirement == BossUnlockRequirement.BossTrophy)
        {
            // Compares the player's boss trophy total with unlockCount, inclusive.
            if (Singleton<PlayerModel>.instance.bossTrophies >= unlockCount)
            {
                bossState = BossState.Unlocked;
            }
        }
    }

    /// <summary>
    /// Only an Unlocked boss, or one in the None state, can become Defeated. A Locked boss stays
    /// Locked, and an already Defeated boss is left as it is without a log.
    /// </summary>
    public void SetBossStateDefeated()
    {
        if (bossState == BossState.Unlocked || bossState == BossState.None)
        {
            Debug.Log("Boss: " + bossID + " is defeated!");
            bossState = BossState.Defeated; 
        }
    }

    /// <summary>
    /// Sets Unlocked with no check, so it also unlocks a Locked boss and resets a Defeated one.
    /// </summary>
    public void SetBossStateUndefeated()
    {
        bossState = BossState.Unlocked;
    }

    /// <summary>
    /// Sets Defeated with no check. It skips the Unlocked/None guard that SetBossStateDefeated
    /// applies.
    /// </summary>
    public void DONT_USE_YOU_USE_YOU_DIE()
    {
        bossState = BossState.Defeated;
    }

    /// <summary>
    /// Casts the int straight to the category's enum without a range check. Categories not listed
    /// are ignored.
    /// </summary>
    public void SetCustomization(BossCustomizationCategory iCategory, int iCustomization)
    {
        switch (iCategory)
        {
            case BossCustomizationCategory.Beard:
                this.beardID = (BeardID)iCustomization;
                break;
            case BossCustomizationCategory.Clothes:
                this.clothingID = (ClothingID)iCustomization;
                break;
            case BossCustomizationCategory.Eye:
                this.eyeID = (EyeID)iCustomization;
                break;
            case BossCustomizationCategory.Glasses:
                this.glassesID = (GlassesID)iCustomization;
                break;
            case BossCustomizationCategory.Hair:
                this.hairID = (HairID)iCustomization;
                break;
            case BossCustomizationCategory.Hat:
                this.hatID = (HatID)iCustomization;
                break;
            case BossCustomizationCategory.Mouth:
                this.mouthID = (MouthID)iCustomization;
                break;
            case BossCustomizationCategory.Shoe:
                this.shoeID = (ShoeID)iCustomization;
                break;
            case BossCustomizationCategory.Skin:
                this.skinID = (SkinID)iCustomization;
                break;
            // Nose is the only category that also changes a second field. The face blemish is
            // looked up from the chosen nose value, so the two always change together here.
            case BossCustomizationCategory.Nose:
                this.noseID = (NoseID)iCustomization;
                this.faceBlemishID = Singleton<BossCustomizationModel>.instance.GetFaceBlemish(iCustomization);
                break;
        }
    }

    /// <summary>
    /// The range check counts the names in BossVoiceID, but the cast uses the number directly as
    /// the value. With four names, 1 to 4 pass and 0 or 5 are ignored silently.
    /// </summary>
    public void SetVoice(int iVoice)
    {
        if (iVoice < 1 || iVoice > Enum.GetNames(typeof(BossVoiceID)).Length)
        {
            return;
        }

        BossVoiceID voiceType = (BossVoiceID)iVoice;

        SetVoice(voiceType);
    }

	public void SetVoice( BossVoiceID iVoice )
	{
		this.bossVoiceID = iVoice;
	}

    /// <summary>
    /// Returns -1 for any category not listed. The face blemish and the voice cannot be read
    /// through this method.
    /// </summary>
    public int GetCustomization(BossCustomizationCategory iCategory)
    {
        int customization = -1;
        switch (iCategory)
        {
            case BossCustomizationCategory.Beard:
                customization = (int)this.beardID;
                break;
            case BossCustomizationCategory.Clothes:
                customization = (int)this.clothingID;
                break;
            case BossCustomizationCategory.Eye:
                customization = (int)this.eyeID;
                break;
            case BossCustomizationCategory.Glasses:
                customization = (int)this.glassesID;
                break;
            case BossCustomizationCategory.Hair:
                customization = (int)this.hairID;
                break;
            case BossCustomizationCategory.Hat:
                customization = (int)this.hatID;
                break;
            case BossCustomizationCategory.Mouth:
                customization = (int)this.mouthID;
                break;
            case BossCustomizationCategory.Nose:
                customization = (int)this.noseID;
                break;
            case BossCustomizationCategory.Shoe:
                customization = (int)this.shoeID;
                break;
            case BossCustomizationCategory.Skin:
                customization = (int)this.skinID;
                break;
        }
        return customization;
    }

    /// <summary>
    /// Stores the name as given, with no check.
    /// </summary>
    public void SetName(string iName)
    {
        bossName = iName;
    }

    /// <summary>
    /// Tests equality, not ordering. It returns true only when all thirteen fields match: bossID,
    /// the eleven appearance parts including face blemish, and voice. The name, state, unlock data
    /// and rewards are ignored. A null argument returns false, and after the first mismatch the
    /// later checks are skipped.
    /// </summary>
    public bool CompareTo(BossInfo iBossInfo)
    {
        if (iBossInfo == null)
        {
            return false;
        }

        bool bossMatch = true;
        if (this.bossID != iBossInfo.bossID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.skinID != iBossInfo.skinID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.clothingID != iBossInfo.clothingID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.shoeID != iBossInfo.shoeID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.beardID != iBossInfo.beardID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.eyeID != iBossInfo.eyeID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.hairID != iBossInfo.hairID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.noseID != iBossInfo.noseID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.faceBlemishID != iBossInfo.faceBlemishID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.hatID != iBossInfo.hatID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.glassesID != iBossInfo.glassesID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.mouthID != iBossInfo.mouthID)
        {
            bossMatch = false;
        }

        if (bossMatch && this.bossVoiceID != iBossInfo.bossVoiceID)
        {
            bossMatch = false;
        }

        return bossMatch;
    }
}

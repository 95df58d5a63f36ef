    /*
     * Spawns, tracks, resets and removes one boss object per owner id, and builds a boss's
     * combined sprite sheet by stamping layered part textures onto a blank texture, with an
     * optional PNG cache on disk. Every spawn path instantiates a prefab and initialises it. It
     * then destroys the boss already registered for the same owner and stores the new one in
     * allBosses, so each owner id maps to one boss at a time. For the local login name the spawned
     * boss's info is written to BossModel.lastBossInfo. Remote owners get a sheet folder that is
     * chosen once and remembered in ownerSheets. CreateSheet draws the sheet, and the Load and
     * Save methods wrap it with a file cache under persistentDataPath.
     */
    using UnityEngine;
using System;
using System.Collections.Generic;

public class BossController : Singleton<BossController>
{
    /// <summary>
    /// Prefab cloned by Spawn for every non-skeleton boss; the skeleton path loads its own prefab
    /// from Resources instead.
    /// </summary>
    [SerializeField] public GameObject bossPrefab;

    /// <summary>
    /// Registry keyed by owner player id. A value can be a destroyed object, which Unity's ==
    /// reports as null, so readers check both the key and the value.
    /// </summary>
    private Dictionary<string, BossScript> allBosses; 


    protected override void Awake()
    {
        // The base singleton setup runs first; both dictionaries are created only here, so no
        // spawn or lookup may run before Awake.
        base.Awake();        

        allBosses = new Dictionary<string, BossScript>();
        ownerSheets = new Dictionary<string, string>();
    }

    /// <summary>
    /// Public hook carrying the owner id, a dramatic-kill flag, the weapon, the body part hit and
    /// whether a crown was worn; it is not raised anywhere in this class.
    /// </summary>
    public delegate void BossDeathDelegate(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown);
    public BossDeathDelegate bossDeathDelegate;

    /// <summary>
    /// Public hook carrying the owner id and a respawn flag; it is not raised anywhere in this
    /// class.
    /// </summary>
    public delegate void BossWokeUpDelegate(string iOwnerID, bool isRespawn);
    public BossWokeUpDelegate bossWokeUpDelegate;

    /// <summary>
    /// Gates all reading and writing of the TextureCache files; when false, every Load call
    /// rebuilds the sheet from part textures.
    /// </summary>
    bool useCaching = true;

    #region Player Bosses

    /// <summary>
    /// Respawns the local player's saved boss at the origin with default max HP. When no info was
    /// saved it falls back to the JoeOffice preset.
    /// </summary>
    public BossScript SpawnLastBoss()
    {
        BossInfo bInfo = BossModel.instance.lastBossInfo;
        if (bInfo == null)
        {
            // The BossID overload spawns the preset and, if that boss is unlocked, starts a boss
            // battle.
            return BossController.instance.SpawnBoss(BossID.JoeOffice, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
        }
        // The BossInfo overload sends non-custom info back to the BossID path and loads custom
        // info directly.
        return BossController.instance.SpawnBoss(bInfo, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
    }

    /// <summary>
    /// Spawns a preset boss. BossID.Custom is rejected with an error and the method returns null,
    /// so callers holding custom data must use the BossInfo or SpawnCustomBoss overloads.
    /// </summary>
    public BossScript SpawnBoss(BossID bossID, string ownerPlayerID, Vector3 spawnPosition, float hp, float lastKillTime = 0.0f)
    {
        BossScript bossScript = null;
        // Only the local player's panel is touched; remote spawns leave it as it is.
        if (ownerPlayerID == AccountModel.instance.loginName && bossID != BossID.Custom)
        {
            // If we are respawned a new boss we want to make sure our Custom Bosses Panel is not a custom boss
            BossesPanel.instance.ResetCustomBoss();
        }

        if (bossID == BossID.Custom)
        {
            Debug.LogError("Can't Spawn A Custom Boss with a Boss ID Method");
        }
        else
        {
            // Spawn has already replaced any earlier boss for this owner before the preset look is
            // applied.
            bossScript = Spawn(ownerPlayerID, spawnPosition, hp, lastKillTime);
            // The customization must be loaded before currentBossInfo is read below, because the
            // saved info and the battle check both come from it.
            bossScript.LoadSetBossCustomization(bossID);

            // Remote owners' bosses never update lastBossInfo and never start a battle.
            if (ownerPlayerID == AccountModel.instance.loginName)
            {
                // Save if it's the local player
                BossModel.instance.lastBossInfo = bossScript.currentBossInfo;

                // Start Boss Battle if it's Unlocked
                if (bossScript.currentBossInfo.bossState == BossState.Unlocked)
                {
                    // The battle starts only for the local owner and only when the loaded info is
                    // Unlocked; other states leave the boss spawned without a battle.
                    BossBattleController.instance.StartBossBattle(bossScript, bossID);
                }
            }
        }
        return bossScript;
    }

    /// <summary>
    /// Spawns from a full BossInfo. Non-custom ids go through the BossID overload, so they get its
    /// lastBossInfo save and battle start. Custom ids are built from the info's own part ids and
    /// never start a battle.
    /// </summary>
    public BossScript SpawnBoss(BossInfo iInfo, string ownerPlayerID, Vector3 spawnPosition, float hp, float lastKillTime = 0.0f)
    {
        BossScript bossScript = null;
        // The panel reset can happen twice on this path, here and again inside the BossID
        // overload; ResetCustomBoss runs once per call.
        if (ownerPlayerID == AccountModel.instance.loginName && iInfo.bossID != BossID.Custom)
        {
            // If we are respawned a new boss we want to make sure our Custom Bosses Panel is not a custom boss
            BossesPanel.instance.ResetCustomBoss();
        }        

        if (iInfo.bossID != BossID.Custom)
        {
            // Boss ID is not Custom
            bossScript = SpawnBoss(iInfo.bossID, ownerPlayerID, spawnPosition, hp, lastKillTime);
        }
        else
        {
            // It's a Custom Boss
            bossScript = Spawn(ownerPlayerID, spawnPosition, hp, lastKillTime);
            // Custom bosses take their look from every part id in iInfo rather than from a preset.
            bossScript.LoadBossCustomization(iInfo);

            // Only the local owner's info is saved; the saved value is the boss's currentBossInfo
            // after loading, not iInfo itself.
            if (ownerPlayerID == AccountModel.instance.loginName)
            {
                // Save if it's the local player
                BossModel.instance.lastBossInfo = bossScript.currentBossInfo;
            }
        }

        return bossScript;
    }

    /// <summary>
    /// Spawns a boss from saved custom slot iMap. Unlike the other overloads, it neither resets the
    /// custom panel nor starts a battle.
    /// </summary>
    public BossScript SpawnCustomBoss(int iMap, string ownerPlayerID, Vector3 spawnPosition, float hp, float lastKillTime = 0.0f)
    {
        BossScript bossScript = Spawn(ownerPlayerID, spawnPosition, hp, lastKillTime);
        // The slot number goes straight to BossScript; how it maps to stored data is handled
        // there.
        bossScript.LoadCustomBossCustomization(iMap);

        if (ownerPlayerID == AccountModel.instance.loginName)
        {
            // Save if it's the local player
            BossModel.instance.lastBossInfo = bossScript.currentBossInfo;
        }

        return bossScript;
    }

    /// <summary>
    /// Remembers which LWFSprites folder each remote owner got, so a respawned or reset boss keeps
    /// the same sheet instead of drawing a new one from the count.
    /// </summary>
    Dictionary<string, string> ownerSheets;

    /// <summary>
    /// Shared core of the three public spawn paths. It instantiates the prefab, sets the kill time
    /// and HP, and replaces the owner's previous boss in the registry. For remote owners it picks
    /// the sheet folder. Then it initialises the LWF parts and raises GameController's
    /// BossSpawnedDelegate.
    /// </summary>
    private BossScript Spawn(string ownerPlayerID, Vector3 spawnPosition, float hp, float lastKillTime = 0.0f)
    {
        // Boss Spawn Position/Rotation
        
        GameObject bossInstance = GameObject.Instantiate(bossPrefab, spawnPosition, Quaternion.identity) as GameObject;
        // The prefab is expected to carry a BossScript component, since every later step uses it.
        BossScript bossScript = bossInstance.GetComponent<BossScript>();
        // The kill time is set before InitScriptWithHP, so initialisation sees the value carried
        // over from a reset.
        bossScript.SetLastKillTime(lastKillTime);
        // The owner id is given to the script here, and RemoveBoss(BossScript) later reads it back
        // through ownerPlayerID.
        bossScript.InitScriptWithHP(hp, ownerPlayerID);

        // Destrory the previous boss
        if (allBosses.ContainsKey(ownerPlayerID))
        {
            // The key can still be present after its object was destroyed elsewhere, so Destroy is
            // skipped for an entry that now reads as null.
            if (allBosses[ownerPlayerID] != null)
            {
                // The old boss is destroyed only after the new one is fully created; for one frame
                // both exist, because Unity's Destroy is deferred.
                GameObject.Destroy(allBosses[ownerPlayerID].gameObject);
            }

            // The key has to be removed before Add, because Dictionary.Add throws on a duplicate
            // key.
            allBosses.Remove(ownerPlayerID);
        }

        // Save the new one
        allBosses.Add(ownerPlayerID, bossScript);


        // The local player's boss keeps the prefab's own texture paths; only other owners are
        // redirected.
        if (ownerPlayerID != AccountModel.instance.loginName)
        {
            // It's another player's boss

            if(ownerSheets.ContainsKey(ownerPlayerID))
            {
                // A known owner reuses its remembered folder, so the count formula below is
                // evaluated once per remote owner.
                bossScript.ChangeAllTexturePathsTo(ownerSheets[ownerPlayerID]);
            }
            else
            {
                // The count already includes the boss just added. With four registered bosses the
                // folder is (4 - 2) % 3 = 2, which gives "LWFSprites/Boss2/". With five, it is 0.
                string texturePath = "LWFSprites/Boss" + (allBosses.Count - 2) % 3 + "/";
                bossScript.ChangeAllTexturePathsTo(texturePath);
                // The choice is stored even after this boss is removed, because RemoveBoss never
                // clears ownerSheets.
                ownerSheets[ownerPlayerID] = texturePath;
            }
        }

        // This must follow ChangeAllTexturePathsTo, so that the parts are built from the final
        // sheet path.
        bossScript.InitAllLWFParts();    

        // The null check is needed because invoking a delegate with no subscribers throws.
        if(GameController.instance.BossSpawnedDelegate != null)
        {
            GameController.instance.BossSpawnedDelegate(bossScript);
        }

        return bossScript;
    }

    /// <summary>
    /// Spawns the skeleton variant for an owner and registers it in the same dictionary. It does
    /// not call InitAllLWFParts and does not raise BossSpawnedDelegate, unlike Spawn.
    /// </summary>
    public void SpawnSkeletonBoss(BossInfo bossInfo, string ownerPlayerID, Vector3 spawnPosition, float hp, float lastKillTime = 0.0f)
    {
        // Check if we are spawning a new Skeleton Boss for the local player... if so force a reset on the custom boss
        if (ownerPlayerID == AccountModel.instance.loginName)
        {
            // If we are respawned a new boss we want to make sure our Custom Bosses Panel is not a custom boss
            BossesPanel.instance.ResetCustomBoss();
        }


        // Boss Spawn Position/Rotation
        spawnPosition.z = 0;

        // The prefab is loaded through Resources on every call rather than held in a field.
        GameObject skeletonBossPrefab = Resources.Load("Boss/SkeletonBossPrefab") as GameObject;
        GameObject bossInstance = GameObject.Instantiate(skeletonBossPrefab, spawnPosition, Quaternion.identity) as GameObject;
        // BossSkeletonScript is stored in allBosses below, so it is a BossScript and every
        // registry method treats it the same way.
        BossSkeletonScript bossScript = bossInstance.GetComponent<BossSkeletonScript>();        
        bossScript.SetLastKillTime(lastKillTime);
        // Same ordering as Spawn: the kill time first, then HP and owner.
        bossScript.InitScriptWithHP(hp, ownerPlayerID);

        // Destrory the previous boss
        if (allBosses.ContainsKey(ownerPlayerID))
        {
            if (allBosses[ownerPlayerID] != null)
            {
                GameObject.Destroy(allBosses[ownerPlayerID].gameObject);
            }

            allBosses.Remove(ownerPlayerID);
        }

        // Save the new one
        allBosses.Add(ownerPlayerID, bossScript);

        // Save BossInfo if LocalBoss
        if (ownerPlayerID == AccountModel.instance.loginName)
        {
            // The incoming info is saved before loading, so BossModel already holds it while
            // LoadSkeletonBoss runs.
            BossModel.instance.lastBossInfo = bossInfo;
        }

        // LoadSkeletonBoss runs after registration, so GetBoss already returns this instance while
        // it loads.
        bossScript.LoadSkeletonBoss(bossInfo);

        // Save BossInfo if LocalBoss
        if (ownerPlayerID == AccountModel.instance.loginName)
        {
            // The save is repeated with the boss's currentBossInfo, so the stored value ends as
            // whatever LoadSkeletonBoss produced.
            BossModel.instance.lastBossInfo = bossScript.currentBossInfo;
        }
    }   

    public void RemoveBoss(BossScript bossScript)
    {
        // Removes by owner id, so it removes whichever boss is currently registered for that
        // owner, even if that is not this instance.
        RemoveBoss(bossScript.ownerPlayerID);
    }

    /// <summary>
    /// Destroys and unregisters an owner's boss. An unknown id does nothing, and an entry that was
    /// already destroyed is only unregistered.
    /// </summary>
    public void RemoveBoss(string ownerPlayerID)
    {
        // Destrory the boss
        if (allBosses.ContainsKey(ownerPlayerID))
        {
            if (allBosses[ownerPlayerID] != null)
            {
                GameObject.Destroy(allBosses[ownerPlayerID].gameObject);
            }

            allBosses.Remove(ownerPlayerID);
        }
    }

    public void RemoveAllBosses()
    {
        // The keys are copied first, because RemoveBoss removes dictionary entries and changing a
        // Dictionary while enumerating it throws.
        List<string> keyList = new List<string>(allBosses.Keys);

        for (int bossKeys = 0; bossKeys < keyList.Count; bossKeys++)
        {
            RemoveBoss(keyList[bossKeys]);
        }
    }

    /// <summary>
    /// Respawns the owner's registered boss at iPostion, with its current info, HP and kill time.
    /// The new boss replaces the old one through Spawn's replacement step.
    /// </summary>
    public void ResetBoss(BossScript boss, Vector3 iPostion)
    {
        string ownerID = boss.ownerPlayerID;
        // The state is read from the registered boss for the owner, not from the boss argument,
        // which only supplies the owner id.
        if (allBosses.ContainsKey(ownerID) && allBosses[ownerID] != null)
        {
            BossScript bossScript = allBosses[ownerID];
            // The spawn is kept on the z = 0 plane, the same as the skeleton path.
            if (iPostion.z != 0)
            {
                iPostion.z = 0;
            }
            // Use CurrentBossInfo which
            SpawnBoss(bossScript.currentBossInfo, ownerID, iPostion, bossScript.currentHP, bossScript.lastKillTime);
        }
    }

    /// <summary>
    /// A null boss is ignored; otherwise this respawns at the origin through the string overload.
    /// </summary>
    public void ResetBoss(BossScript boss)
    {
        if (boss != null)
        {
            ResetBoss(boss.ownerPlayerID);
        }
    }

    /// <summary>
    /// Respawns the owner's boss at Vector3.zero, keeping its info, HP and kill time. A missing or
    /// destroyed entry does nothing.
    /// </summary>
    public void ResetBoss(string ownerID)
    {
        if (allBosses.ContainsKey(ownerID) && allBosses[ownerID] != null)
        {
            BossScript bossScript = allBosses[ownerID];
            // This goes through the BossInfo overload, so a local non-custom boss also refreshes
            // lastBossInfo and may start a new battle.
            SpawnBoss(bossScript.currentBossInfo, ownerID, Vector3.zero, bossScript.currentHP, bossScript.lastKillTime);
        }
    }

    public void ResetAllBosses()
    {
        // The keys are copied because each reset replaces the dictionary entry it visits.
        List<string> keyList = new List<string>(allBosses.Keys);

        foreach (string bossKey in keyList)
        {
            ResetBoss(bossKey);
        }
    }

    /// <summary>
    /// Revives by owner id; an unknown or destroyed entry does nothing.
    /// </summary>
    public void ReviveBoss(string ownerPlayerID)
    {
        if (allBosses.ContainsKey(ownerPlayerID) && allBosses[ownerPlayerID] != null)
        {
            ReviveBoss(allBosses[ownerPlayerID]);
        }
    }

    /// <summary>
    /// Calls straight through with no null check, so callers must pass a live boss.
    /// </summary>
    public void ReviveBoss(BossScript bossScript)
    {
        bossScript.ReviveBoss();       
    }

    public void ReviveAllBosses()
    {
        // Only bosses that exist and report bossDead are revived; live ones are skipped.
        foreach (BossScript bossScript in allBosses.Values)
        {
            if (bossScript != null && bossScript.bossDead)
            {
                ReviveBoss(bossScript);
            }
        }
    }

    /// <summary>
    /// Kills by owner id; an unknown or destroyed entry does nothing.
    /// </summary>
    public void KillBoss(string ownerPlayerID)
    {
        if (allBosses.ContainsKey(ownerPlayerID) && allBosses[ownerPlayerID] != null)
        {
            KillBoss(allBosses[ownerPlayerID]);            
        }
    }

    /// <summary>
    /// Always passes true to BossScript.KillBoss; the BossScript overload has no null check.
    /// </summary>
    public void KillBoss(BossScript bossScript)
    {
        bossScript.KillBoss(true);
    }
    
    public void TEST_KillBoss(BossScript bossScript)
    {
        bossScript.TEST_KillBoss();
    }


    /// <summary>
    /// Returns the entry stored under the current login name, which can be a destroyed object that
    /// reads as null, or null when no such key exists.
    /// </summary>
    public BossScript GetLocalBoss()
    {
        // Get Local
        if (allBosses.ContainsKey(AccountModel.instance.loginName))
        {
            return allBosses[AccountModel.instance.loginName];
        }

        return null;
    }

    /// <summary>
    /// Finds the boss whose head is nearest to worldPosition, comparing squared distances so that
    /// no square root is taken. Destroyed entries are skipped, and the result is null when nothing
    /// is registered.
    /// </summary>
    public BossScript GetClosestBoss(Vector3 worldPosition)
    {
        BossScript closestBoss = null;
        float distance = 0;

        // Get Shortest Distance 
        foreach (KeyValuePair<string, BossScript> pair in allBosses)
        {
            if (pair.Value == null)
            {
                continue;
            }
            if (closestBoss == null)
            {
                closestBoss = pair.Value;
                // The first live boss seeds the running minimum. Example: heads at squared
                // distances 9 and 4 give the second boss. With two equal distances the earlier one
                // wins, because the test below is a strict less-than.
                distance = (worldPosition - pair.Value.head.transform.position).sqrMagnitude;
            }
            else
            {
                float tempDist = (worldPosition - pair.Value.head.transform.position).sqrMagnitude;
                if (tempDist < distance)
                {
                    distance = tempDist;
                    closestBoss = pair.Value;
                }
            }
        }

        return closestBoss;
    }

    /// <summary>
    /// Returns null for an unknown id; a key whose object was destroyed returns that destroyed
    /// reference.
    /// </summary>
    public BossScript GetBoss(string playerID)
    {
        // Get Boss
        if (allBosses.ContainsKey(playerID))
        {
            return allBosses[playerID];
        }

        return null;
    }

    public BossScript[] GetAllBosses()
    {
        // The snapshot keeps dictionary enumeration order and may contain destroyed entries, so
        // callers should null-check each element.
        BossScript[] ret = new BossScript[allBosses.Count];
        allBosses.Values.CopyTo(ret, 0);
        return ret;
    }
	
    // NOTE: Call this after the player ID is changed !!!!
    public void UpdateLocalBossID()
    {
        // Get Local
        if (allBosses.ContainsKey("") && AccountModel.instance.loginName != "")
        {
            // Moves the boss stored under the empty key to the current login name. This runs only
            // when that key exists and the login name is non-empty, and any boss already stored
            // under the login name is overwritten without being destroyed.
            allBosses[AccountModel.instance.loginName] = allBosses[""];
            allBosses.Remove("");
        }
    }
    #endregion

    #region Custom Bosses
    /// <summary>
    /// Adds a custom slot seeded with JoeOffice parts, white skin, and no nose, blemish, hat or
    /// glasses.
    /// </summary>
    public void AddNewCustomBoss()
    {        
        BossInfo bossInfo = new BossInfo(BossID.Custom,
            SkinID.White,
            ClothingID.JoeOffice,
            ShoeID.JoeOffice,
            BeardID.JoeOffice,
            EyeID.JoeOffice,
            HairID.JoeOffice,
            NoseID.None,
            FaceBlemishID.None,
            HatID.None,
            GlassesID.None,
            MouthID.JoeOffice,
            BossVoiceID.Default);

        AddNewCustomBoss(bossInfo);
    }

    /// <summary>
    /// Adds iInfo to the model and the bosses panel only while fewer than 10 custom bosses exist: a
    /// count of 9 allows the tenth, and a count of 10 drops the request.
    /// </summary>
    public void AddNewCustomBoss(BossInfo iInfo)
    {
        BossModel bossModel = BossModel.instance;
        if (bossModel.GetCustomBossCount() < 10)
        {
            bossModel.AddCustomBoss(iInfo);
            BossesPanel.instance.AddCustomBossItem();
        }
        else
        {
            // More than 10, ignore
        }               
    }

    /// <summary>
    /// Redraws every part of the given renderer's main texture from iInfo. The nose comes last
    /// because it is tinted by skin colour and also draws the face blemish.
    /// </summary>
    public void SwitchAllCustomization(MeshRenderer iBoss, BossInfo iInfo)
    {
        // Each cast to int is turned back into its enum inside SwitchCustomization, which builds
        // the folder name from the enum's text.
        SwitchCustomization(iBoss, BossCustomizationCategory.Beard, (int)iInfo.beardID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Clothes, (int)iInfo.clothingID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Eye, (int)iInfo.eyeID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Glasses, (int)iInfo.glassesID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Hair, (int)iInfo.hairID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Hat, (int)iInfo.hatID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Mouth, (int)iInfo.mouthID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Shoe, (int)iInfo.shoeID);
        SwitchCustomization(iBoss, BossCustomizationCategory.Skin, (int)iInfo.skinID);

        // Nose and face blemish share one layout set, so they are drawn together and not through
        // SwitchCustomization.
        SwitchNoseCustomization(iBoss, (int)iInfo.noseID, (int)iInfo.faceBlemishID, iInfo.skinID);
    }

    /// <summary>
    /// Redraws one part category onto the renderer's main texture at normal size. The folder is
    /// "Boss/BossSprites/&lt;Category&gt;/&lt;enum name&gt;"; for example, BeardID.JoeOffice gives
    /// "Boss/BossSprites/Beard/JoeOffice".
    /// </summary>
    public void SwitchCustomization(MeshRenderer iBoss, BossCustomizationCategory iCategory, int iCustomization)
    {
        // The nose is excluded here because it needs the skin and blemish inputs that only
        // SwitchNoseCustomization takes.
        if(iCategory == BossCustomizationCategory.Nose)
        {
            Debug.LogError("Should use SwitchNoseCustomization instead");
            return;
        }
        // The main texture must be a readable Texture2D, because ApplyTexture writes pixels into
        // it.
        Texture2D tex = iBoss.material.mainTexture as Texture2D;

        // Resource Path
        string folderPath = "Boss/BossSprites/";
        // An integer that is not a defined enum value turns into its digits, so the folder name
        // becomes a number.
        switch (iCategory)
        {
            case BossCustomizationCategory.Beard:
                folderPath += "Beard/" + (BeardID)iCustomization;
                break;
            case BossCustomizationCategory.Clothes:
                folderPath += "Clothes/" + (ClothingID)iCustomization;
                break;
            case BossCustomizationCategory.Eye:
                folderPath += "Eye/" + (EyeID)iCustomization;
                break;
            case BossCustomizationCategory.Glasses:
                folderPath += "Glasses/" + (GlassesID)iCustomization;
                break;
            case BossCustomizationCategory.Hair:
                folderPath += "Hair/" + (HairID)iCustomization;
                break;
            case BossCustomizationCategory.Hat:
                folderPath += "Hat/" + (HatID)iCustomization;
                break;
            case BossCustomizationCategory.Mouth:
                folderPath += "Mouth/" + (MouthID)iCustomization;
                break;
            case BossCustomizationCategory.Shoe:
                folderPath += "Shoe/" + (ShoeID)iCustomization;
                break;
            case BossCustomizationCategory.Skin:
                folderPath += "Skin/" + (SkinID)iCustomization;
                break;
        }

        ApplyTexture(folderPath, iCategory, tex);
    }

    /// <summary>
    /// Stamps every layout of one category onto iTexture. Each layout key names an asset and
    /// carries a pixel offset and a rotation flag. The texture is loaded from the part's folder, or
    /// from a mirrored or "None" fallback, optionally rotated and shrunk, then copied over the
    /// target pixels and unloaded.
    /// </summary>
    void ApplyTexture(string iFolderPath, BossCustomizationCategory iCategory, Texture2D iTexture, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Nose layouts also need a blemish folder and a tint, which only ApplyNoseTexture handles.
        if(iCategory == BossCustomizationCategory.Nose)
        {
            Debug.LogError("Should use ApplyNoseTexture instead");
            return;
        }

        // Get Info
        Dictionary<string, BossCustomizationLayout> layouts = BossCustomizationModel.instance.GetLayoutsFor(iCategory);
        foreach (KeyValuePair<string, BossCustomizationLayout> pair in layouts)
        {
            // Each key must contain an underscore and a dot, because the name rewriting below is
            // done with Substring on their positions.
            string assetName = pair.Key;


            // Get the Rotation/Scale + Replace the Key with the Same Path Name IE) Don't show Party Hat if Skin is Used
            assetName = assetName.Substring(0, assetName.IndexOf("_") + 1) + iFolderPath.Substring(iFolderPath.LastIndexOf("/") + 1) + assetName.Substring(assetName.IndexOf("_"));
            
            // Remove .png
            assetName = assetName.Substring(0, assetName.LastIndexOf("."));


            // Load Texture
            Texture2D layoutTex = Resources.Load(iFolderPath + "/" + assetName, typeof(Texture2D)) as Texture2D;
            if(layoutTex == null)
            {                
                // Hack to search for if it's in mirrored version... (Can't find Left for these cause there are no left eyes/brows, they are mirrored)
                if (assetName.Contains("Right"))
                {
                    // In the example, the mirrored name is "A_Blue_Left" in the same folder.
                    string mirroredName = assetName.Replace("Right", "Left");
                    layoutTex = Resources.Load(iFolderPath + "/" + mirroredName, typeof(Texture2D)) as Texture2D;

                    if (layoutTex == null)
                    {
                        // The text after the last underscore is kept. Example: "A_Blue_Right"
                        // becomes "A_None_Right".
                        string hackName = assetName.Substring(0, assetName.IndexOf("_") + 1) + "None" + assetName.Substring(assetName.LastIndexOf("_"));
                        // The part folder is swapped for its sibling "None". Example:
                        // ".../Eye/Blue" becomes ".../Eye/None".
                        string hackPath = iFolderPath.Substring(0, iFolderPath.LastIndexOf("/") + 1) + "None";
                        layoutTex = Resources.Load(hackPath + "/" + hackName, typeof(Texture2D)) as Texture2D;
                    }
                }
                else
                {
                    // Names without "Right" go straight to the "None" fallback, with the same
                    // rewriting as the mirrored branch.
                    string hackName = assetName.Substring(0, assetName.IndexOf("_") + 1) + "None" + assetName.Substring(assetName.LastIndexOf("_"));
                    string hackPath = iFolderPath.Substring(0, iFolderPath.LastIndexOf("/") + 1) + "None";
                    layoutTex = Resources.Load(hackPath + "/" + hackName, typeof(Texture2D)) as Texture2D;
                }

                if(layoutTex == null)
                {
                    Debug.LogError("Cant find: " + iFolderPath + "/" + assetName);
                }
            }

            // Rotate if needed
            if(pair.Value.rotated)
            {
                // This runs before scaling and before the size is read, because rotation swaps the
                // texture's width and height.
                RotateTexture(layoutTex);
            }

            // Apply Texture
            Vector2 point = pair.Value.point;
            
            // Modify the Texture / location if small
            if(iSize == BossSizeLWF.Small)
            {
                // At Small size, both the piece and its offset are halved to match the 512 sheet.
                // Example: a 100×60 piece at (300,128) becomes 50×30 at (150,64).
                TextureScale.Bilinear(layoutTex, layoutTex.width / 2, layoutTex.height / 2);
                point /= 2f;
            }
            else if(iSize == BossSizeLWF.Tiny)
            {
                // At Tiny size, everything is quartered for the 256 sheet. Example: (300,128)
                // becomes (75,32).
                TextureScale.Bilinear(layoutTex, layoutTex.width / 4, layoutTex.height / 4);
                point /= 4f;
            }
            Color32[] colors = layoutTex.GetPixels32();
            // SetPixels32 replaces the pixels without blending, so a piece drawn later covers any
            // earlier piece in the same region, transparent pixels included.
            iTexture.SetPixels32((int)point.x, (int)point.y, layoutTex.width, layoutTex.height, colors);

            // Update Texture changes
            iTexture.Apply();

            // Cleanup
            Resources.UnloadAsset(layoutTex);
        }
    }

    /// <summary>
    /// Turns a texture's pixels by a quarter turn in place. Resize swaps the dimensions, and each
    /// new pixel at row x, column y takes the old pixel at row y, column oldWidth-1-x.
    /// </summary>
    void RotateTexture(Texture2D iTexture)
    {
        // Save
        Color32[] colors = iTexture.GetPixels32();
        Color32[] colors90 = new Color32[colors.Length];

        // Reset Size
        iTexture.Resize(iTexture.height, iTexture.width);

        // Get Width
        int iWidth = iTexture.width;
        // After Resize, iWidth is the old height and iHeight is the old width, which is why the
        // source index below uses iHeight as the old row stride.
        int iHeight = iTexture.height;

        // Loop through
        for (int x = 0; x < iHeight; x++)
        {
            int newWidth = x * iWidth;
            int newHeight = iHeight - x - 1;
            for (int y = 0; y < iWidth; y++)
            {
                // Example: an old texture 2 wide and 3 tall becomes 3 wide and 2 tall. Its new
                // pixel at row 0, column 0 reads old index 1 + 0*2, which is old row 0, column 1.
                colors90[y + newWidth] = colors[newHeight + y * iHeight];
            }
        }

        // Rotate
        iTexture.SetPixels32(colors90);
    }

    /// <summary>
    /// Redraws the nose and face-blemish layouts on the renderer's main texture at normal size,
    /// tinting the nose by iSkin.
    /// </summary>
    public void SwitchNoseCustomization(MeshRenderer iBoss, int iNoseCustomization, int iFaceBlemishCustomization, SkinID iSkin)
    {
        Texture2D tex = iBoss.material.mainTexture as Texture2D;

        // Nose
        string noseFolderPath = "Boss/BossSprites/";
        noseFolderPath += "Nose/" + (NoseID)iNoseCustomization;

        // FB
        string fbFolderPath = "Boss/BossSprites/";
        fbFolderPath += "FaceBlemish/" + (FaceBlemishID)iFaceBlemishCustomization;
        ApplyNoseTexture(noseFolderPath, fbFolderPath, tex, iSkin);
    }

    /// <summary>
    /// Like ApplyTexture but for the Nose layout set. Keys containing "FaceBlemish" draw from the
    /// blemish folder, and the other keys draw from the nose folder. Nose pixels are multiplied by
    /// a skin tint unless the piece is a blemish or came from the "None" folder through the direct
    /// fallback.
    /// </summary>
    void ApplyNoseTexture(string iNoseFolderPath, string iFBFolderPath, Texture2D iTexture, SkinID iSkin, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Get Info
        Dictionary<string, BossCustomizationLayout> layouts = BossCustomizationModel.instance.GetLayoutsFor(BossCustomizationCategory.Nose);
        foreach (KeyValuePair<string, BossCustomizationLayout> pair in layouts)
        {
            string assetName = pair.Key;
            bool allowColorChange = true;

            // HACK for FB
            string folderPath = iNoseFolderPath;
            // Blemish pieces live in the same layout set as the nose but are never tinted.
            if(assetName.Contains("FaceBlemish"))
            {
                folderPath = iFBFolderPath;
                allowColorChange = false;
            }

            // Get the Rotation/Scale + Replace the Key with the Same Path Name IE) Don't show Party Hat if Skin is Used
            assetName = assetName.Substring(0, assetName.IndexOf("_") + 1) + folderPath.Substring(folderPath.LastIndexOf("/") + 1) + assetName.Substring(assetName.IndexOf("_"));

            // Remove .png
            assetName = assetName.Substring(0, assetName.LastIndexOf("."));


            // Load Texture
            Texture2D layoutTex = Resources.Load(folderPath + "/" + assetName, typeof(Texture2D)) as Texture2D;
            if (layoutTex == null)
            {
                // Hack to search for if it's in mirrored version... (Can't find Left for these cause there are no left faces, they are mirrored)
                if (assetName.Contains("Right"))
                {
                    string mirroredName = assetName.Replace("Right", "Left");
                    layoutTex = Resources.Load(folderPath + "/" + mirroredName, typeof(Texture2D)) as Texture2D;

                    if (layoutTex == null)
                    {
                        string hackName = assetName.Substring(0, assetName.IndexOf("_") + 1) + "None" + assetName.Substring(assetName.LastIndexOf("_"));
                        string hackPath = folderPath.Substring(0, folderPath.LastIndexOf("/") + 1) + "None";
                        layoutTex = Resources.Load(hackPath + "/" + hackName, typeof(Texture2D)) as Texture2D;
                    }
                }
                else
                {
                    // Tinting is turned off for the direct "None" fallback. When "None" is reached
                    // through the mirrored branch, tinting stays enabled.
                    allowColorChange = false;

                    string hackName = assetName.Substring(0, assetName.IndexOf("_") + 1) + "None" + assetName.Substring(assetName.LastIndexOf("_"));
                    string hackPath = folderPath.Substring(0, folderPath.LastIndexOf("/") + 1) + "None";
                    layoutTex = Resources.Load(hackPath + "/" + hackName, typeof(Texture2D)) as Texture2D;
                }

                if (layoutTex == null)
                {
                    allowColorChange = false;
                    Debug.LogError("Cant find: " + folderPath + "/" + assetName);
                }
            }

            // Rotate if needed
            if (pair.Value.rotated)
            {
                RotateTexture(layoutTex);
            }

            // Apply Texture Offset
            Vector2 point = pair.Value.point;

            // Modify the Texture / location if small
            if (iSize == BossSizeLWF.Small)
            {
                TextureScale.Bilinear(layoutTex, layoutTex.width / 2, layoutTex.height / 2);
                point /= 2f;
            }
            else if (iSize == BossSizeLWF.Tiny)
            {
                TextureScale.Bilinear(layoutTex, layoutTex.width / 4, layoutTex.height / 4);
                point /= 4f;
            }
            // Tinting happens on this pixel copy after scaling, so the tinted values are exactly
            // what gets written.
            Color32[] colors = layoutTex.GetPixels32();

            // Change Color Based on Skin Only if it's not None and it's allowed
            if (allowColorChange)
            {
                // The white tint is the default for any skin not listed below, including
                // SkinID.White.
                Color blendColor = GHConst.NOSE_COLOR_WHITE;
                switch (iSkin)
                {
                    case SkinID.Dark:
                        blendColor = GHConst.NOSE_COLOR_DARK;
                        break;
                    case SkinID.Frankenstein:
                        blendColor = GHConst.NOSE_COLOR_FRANKENSTEIN;
                        break;
                    case SkinID.Pale:
                        blendColor = GHConst.NOSE_COLOR_PALE;
                        break;
                    case SkinID.Purple:
                        blendColor = GHConst.NOSE_COLOR_PURPLE;
                        break;
                    case SkinID.Robot:
                        blendColor = GHConst.NOSE_COLOR_ROBOT;
                        break;
                    case SkinID.Tan:
                        blendColor = GHConst.NOSE_COLOR_TAN;
                        break;
                    case SkinID.Yellow:
                        blendColor = GHConst.NOSE_COLOR_YELLOW;
                        break;
                }
                for (int pixel = 0; pixel < colors.Length; pixel++)
                {
                    // Pixels with alpha below 0.1 are skipped. In bytes that means 25 or less, so
                    // near-transparent edges keep their colour.
                    if (colors[pixel].a / 255f < 0.1f)
                    {
                        continue;
                    }

                    // Converting to Color maps each byte to a value from 0 to 1. The Color * Color
                    // multiply is per channel and includes alpha, so the tint's alpha also scales
                    // opacity.
                    Color temp = new Color32(colors[pixel].r, colors[pixel].g, colors[pixel].b, colors[pixel].a);
                    temp *= blendColor;
                    // The implicit conversion back to Color32 turns the 0–1 channels into bytes
                    // again.
                    colors[pixel] = temp;
                }
            }

            iTexture.SetPixels32((int)point.x, (int)point.y, layoutTex.width, layoutTex.height, colors);

            // Update Texture changes
            iTexture.Apply();

            // Cleanup
            Resources.UnloadAsset(layoutTex);
        }
    }

    /// <summary>
    /// Returns the sheet for a preset boss at a given size. It reads
    /// "&lt;persistentDataPath&gt;/TextureCache/&lt;BossID&gt;_LWFSheet[_Small|_Tiny]" when the
    /// cache is on and the file exists. Otherwise it builds and saves the sheet through
    /// SaveLWFSheet. Example: JoeOffice at Small reads "JoeOffice_LWFSheet_Small".
    /// </summary>
    public Texture LoadLWFSheet(BossID iBoss, BossSizeLWF iSize = BossSizeLWF.Normal, Texture2D loadTextureTo = null)
    {
        // Path to Cache
        string path = Application.persistentDataPath + "/TextureCache/";
        string textureName = iBoss + "_LWFSheet";
        if(iSize == BossSizeLWF.Small)
        {
            textureName += "_Small";
        }
        else if(iSize == BossSizeLWF.Tiny)
        {
            textureName += "_Tiny";
        }

        // Return Texture2D
        Texture2D returnTexture = loadTextureTo;
        if (useCaching && System.IO.File.Exists(path + textureName))
        {
            // Load from Cache
            byte[] texBytes = System.IO.File.ReadAllBytes(path + textureName);

            if(returnTexture != null)
            {
                // LoadImage decodes the PNG into the supplied texture and resizes it to the
                // image's dimensions; the supplied object itself is returned.
                returnTexture.LoadImage(texBytes);
            }
            else
            {
                // Texture
                if (iSize == BossSizeLWF.Small)
                {
                    // The placeholder size matches CreateSheet's sizes, though LoadImage then
                    // takes its size from the PNG.
                    returnTexture = new Texture2D(512, 512, TextureFormat.RGBA32, false);
                }
                else if(iSize == BossSizeLWF.Tiny)
                {
                    returnTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
                }
                else
                {
                    returnTexture = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);
                }
                returnTexture.LoadImage(texBytes);
                returnTexture.filterMode = FilterMode.Bilinear;
                returnTexture.anisoLevel = 1;
                returnTexture.Apply();
            }
        }
        else
        {
            // Create a Texture
            returnTexture = SaveLWFSheet(iBoss, false, iSize) as Texture2D;
            if (loadTextureTo != null)
            {
                // Set the Colors
                Color32[] colors = returnTexture.GetPixels32();
                // SetPixels32 without a rectangle needs loadTextureTo to match the built sheet:
                // 1024, 512 or 256 square, depending on iSize.
                loadTextureTo.SetPixels32(colors);

                // Apply
                loadTextureTo.Apply();
            }
        }

        // Return Texture2D
        return returnTexture;
    }

    /// <summary>
    /// Always builds the sheet from part textures. It writes the PNG only when caching is on and
    /// either iOverWrite is true or no file exists yet, and returns the built texture either way.
    /// </summary>
    public Texture SaveLWFSheet(BossID iBoss, bool iOverWrite = false, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Path to Cache
        string path = Application.persistentDataPath + "/TextureCache/";
        string textureName = iBoss + "_LWFSheet";
        if (iSize == BossSizeLWF.Small)
        {
            textureName += "_Small";
        }
        else if (iSize == BossSizeLWF.Tiny)
        {
            textureName += "_Tiny";
        }

        // Create the Texture
        Texture2D textureToSave = CreateLWFSheet(iBoss, iSize) as Texture2D;

        // Save to path
        if (useCaching)
        {
            if (iOverWrite || !System.IO.File.Exists(path + textureName))
            {                
                System.IO.Directory.CreateDirectory(path);
                // FileMode.Create truncates an existing file, so an overwrite leaves no stale
                // bytes behind.
                System.IO.FileStream fs = System.IO.File.Open(path + textureName, System.IO.FileMode.Create);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);

                // Create PNG bytes and data
                byte[] textureBytes = textureToSave.EncodeToPNG();

                // Write the bytes to the file
                bw.Write(textureBytes);
                // Closing the stream finishes the write. The BinaryWriter is not closed
                // separately, and nothing here is buffered beyond the single Write call.
                fs.Close();
            }
        }

        return textureToSave;
    }

    /// <summary>
    /// The custom-slot version of LoadLWFSheet. The file is "Custom_&lt;iMap&gt;_LWFSheet" plus the
    /// size suffix; for example, slot 2 at Tiny reads "Custom_2_LWFSheet_Tiny".
    /// </summary>
    public Texture LoadCustomLWFSheet(int iMap, BossSizeLWF iSize = BossSizeLWF.Normal, Texture2D loadTextureTo = null)
    {
        // Path to Cache
        string path = Application.persistentDataPath + "/TextureCache/";
        string textureName = "Custom_" + iMap + "_LWFSheet";
        if (iSize == BossSizeLWF.Small)
        {
            textureName += "_Small";
        }
        else if (iSize == BossSizeLWF.Tiny)
        {
            textureName += "_Tiny";
        }

        // Return Texture2D
        Texture2D returnTexture = loadTextureTo;
        if (useCaching && System.IO.File.Exists(path + textureName))
        {
            // Load from Cache
            byte[] texBytes = System.IO.File.ReadAllBytes(path + textureName);

            if (returnTexture != null)
            {
                // A supplied texture is filled and resized from the PNG and returned as it is.
                returnTexture.LoadImage(texBytes);
            }
            else
            {
                // Texture
                if (iSize == BossSizeLWF.Small)
                {
                    returnTexture = new Texture2D(512, 512, TextureFormat.RGBA32, false);
                }
                else if (iSize == BossSizeLWF.Tiny)
                {
                    returnTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
                }
                else
                {
                    returnTexture = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);
                }
                returnTexture.LoadImage(texBytes);
                returnTexture.filterMode = FilterMode.Bilinear;
                returnTexture.anisoLevel = 1;
                returnTexture.Apply();
            }
        }
        else
        {
            // Create a Texture
            returnTexture = SaveCustomLWFSheet(iMap, false, iSize) as Texture2D;
            if (loadTextureTo != null)
            {
                // Set the Colors
                Color32[] colors = returnTexture.GetPixels32();
                loadTextureTo.SetPixels32(colors);

                // Apply
                loadTextureTo.Apply();
            }
        }

        // Return Texture2D
        return returnTexture;
    }

    /// <summary>
    /// Builds the custom slot's sheet and writes it under the same naming rule as
    /// LoadCustomLWFSheet, with the same overwrite and caching conditions as SaveLWFSheet.
    /// </summary>
    public Texture SaveCustomLWFSheet(int iMap, bool iOverWrite = false, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Path to Cache
        string path = Application.persistentDataPath + "/TextureCache/";
        string textureName = "Custom_" + iMap + "_LWFSheet";
        if (iSize == BossSizeLWF.Small)
        {
            textureName += "_Small";
        }
        else if (iSize == BossSizeLWF.Tiny)
        {
            textureName += "_Tiny";
        }

        // Create the Texture
        Texture2D textureToSave = CreateCustomLWFSheet(iMap, iSize) as Texture2D;

        // Save to path
        if (useCaching)
        {
            if (iOverWrite || !System.IO.File.Exists(path + textureName))
            {
                System.IO.Directory.CreateDirectory(path);
                System.IO.FileStream fs = System.IO.File.Open(path + textureName, System.IO.FileMode.Create);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);

                // Create PNG bytes and data
                byte[] textureBytes = textureToSave.EncodeToPNG();

                // Write the bytes to the file
                bw.Write(textureBytes);
                // The stream is closed after the single Write, as in SaveLWFSheet.
                fs.Close();
            }
        }

        return textureToSave;
    }

    /// <summary>
    /// Looks up the preset's BossInfo and builds its sheet. If the model returns null, the result
    /// is a fully transparent sheet.
    /// </summary>
    public Texture CreateLWFSheet(BossID iBoss, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Make the BossInfo
        BossInfo Info = BossModel.instance.GetBossInfo(iBoss);

        // Create a Sheet
        return CreateSheet(Info, iSize);
    }

    /// <summary>
    /// iMap is one-based here: slot 1 reads model index 0. The same number also names the cache
    /// file.
    /// </summary>
    public Texture CreateCustomLWFSheet(int iMap, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // Make the BossInfo
        BossInfo Info = BossModel.instance.GetCustomBoss(iMap - 1);

        // Create a Sheet
        return CreateSheet(Info, iSize);
    }

    /// <summary>
    /// Builds a square RGBA32 sheet, 1024, 512 or 256 pixels for Normal, Small and Tiny. It clears
    /// the sheet to transparent and stamps every part category in a fixed order. Because
    /// SetPixels32 overwrites, a later category wins where pieces overlap: skin after hair and
    /// clothes, and the nose last.
    /// </summary>
    public Texture CreateSheet(BossInfo iInfo, BossSizeLWF iSize = BossSizeLWF.Normal)
    {
        // New texture
        Texture2D newTexture2D;

        // Create Texture depending on Size
        if(iSize == BossSizeLWF.Small)
        {
            newTexture2D = new Texture2D(512, 512, TextureFormat.RGBA32, false);
        }
        else if(iSize == BossSizeLWF.Tiny)
        {
            newTexture2D = new Texture2D(256, 256, TextureFormat.RGBA32, false);
        }
        else
        {
            newTexture2D = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);
        }

        // Set Texture Info
        newTexture2D.filterMode = FilterMode.Bilinear;
        newTexture2D.anisoLevel = 1;

        // Set all Pixels to Clear
        int totalPixels = newTexture2D.width * newTexture2D.height;
        // A new Color32 array defaults every pixel to (0,0,0,0), so unpainted areas stay fully
        // transparent.
        Color32[] clearPixels = new Color32[totalPixels];
        // The clear is written on the CPU side only; the ApplyTexture calls below upload it. A
        // null iInfo returns without any Apply.
        newTexture2D.SetPixels32(clearPixels);

        // Make sure the BossInfo is not null
        if (iInfo == null)
        {
            // Return the blank Texture
            return newTexture2D;
        }

        // Get the Texture for the Specific ID
        // Apply the Beard
        string folderPath = string.Empty;
        // The folder names come from the enum names, the same rule that SwitchCustomization uses.
        folderPath = "Boss/BossSprites/Beard/" + iInfo.beardID;
        ApplyTexture(folderPath, BossCustomizationCategory.Beard, newTexture2D, iSize);

        // Apply the Clothing
        folderPath = "Boss/BossSprites/Clothes/" + iInfo.clothingID;
        ApplyTexture(folderPath, BossCustomizationCategory.Clothes, newTexture2D, iSize);

        // Apply the Eye(s)
        folderPath = "Boss/BossSprites/Eye/" + iInfo.eyeID;
        ApplyTexture(folderPath, BossCustomizationCategory.Eye, newTexture2D, iSize);

        // Apply the Glasses
        folderPath = "Boss/BossSprites/Glasses/" + iInfo.glassesID;
        ApplyTexture(folderPath, BossCustomizationCategory.Glasses, newTexture2D, iSize);

        // Apply the Hair
        folderPath = "Boss/BossSprites/Hair/" + iInfo.hairID;
        ApplyTexture(folderPath, BossCustomizationCategory.Hair, newTexture2D, iSize);

        // Apply the Hat
        folderPath = "Boss/BossSprites/Hat/" + iInfo.hatID;
        ApplyTexture(folderPath, BossCustomizationCategory.Hat, newTexture2D, iSize);

        // Apply the Mouth
        folderPath = "Boss/BossSprites/Mouth/" + iInfo.mouthID;
        ApplyTexture(folderPath, BossCustomizationCategory.Mouth, newTexture2D, iSize);

        // Apply the Shoe(s)
        folderPath = "Boss/BossSprites/Shoe/" + iInfo.shoeID;
        ApplyTexture(folderPath, BossCustomizationCategory.Shoe, newTexture2D, iSize);

        // Apply the Skin
        folderPath = "Boss/BossSprites/Skin/" + iInfo.skinID;
        // Skin is drawn after all other non-nose parts, so its pieces cover them wherever their
        // layouts overlap.
        ApplyTexture(folderPath, BossCustomizationCategory.Skin, newTexture2D, iSize);

        // Apply the Nose
        folderPath = "Boss/BossSprites/Nose/" + iInfo.noseID;
        string fbFolderPath = "Boss/BossSprites/FaceBlemish/" + iInfo.faceBlemishID;
        // The nose and blemish go last, tinted by the info's skin, so they sit on top of the skin.
        ApplyNoseTexture(folderPath, fbFolderPath, newTexture2D, iInfo.skinID, iSize);

        // The sheet comes back already applied by the last layer; the Save methods read it with
        // EncodeToPNG.
        return newTexture2D;
    }
    #endregion
}

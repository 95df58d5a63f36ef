/*
 * Tracks the player's weapons: which are locked, unlocked or upgraded, how many of each weapon
 * part they own, each weapon's customization, and timed assemblies that unlock a weapon when they
 * finish. The weapon and part tables are read from InfoDocs in Awake, and player state comes in
 * through LoadSaveDict and goes out through GetSaveDict under fixed keys. Purchases and assembly
 * charge gold or diamonds through PlayerModel, log to AnalyticsModel and announce the change
 * through delegates and the HUD. Assembly stores an end time per weapon, and UpdateAssemblyTimers
 * finishes due ones and re-schedules itself with Invoke for the next. Changes to part counts
 * adjust per-part need counts and, after a one-second delay, rebuild the cumulative drop table
 * that GetRandomCommonPart samples.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Most methods index the saved collections directly, so they need LoadSaveDict to have set them
/// before they are used.
/// </summary>
public class WeaponModel : Singleton<WeaponModel>, ISavable
{
    /// <summary>
    /// Static weapon data keyed by WeaponID, filled once by InitializeWeaponInfo from the
    /// WeaponInfo doc.
    /// </summary>
    private Dictionary<WeaponID, WeaponInfo> allWeaponInfo;
    /// <summary>
    /// Saved per-weapon state; GetWeaponLevel inserts Locked for a weapon with no entry, so reading
    /// a level can add to this dictionary.
    /// </summary>
    private Dictionary<WeaponID, WeaponLevel> allWeaponLevels;
    /// <summary>
    /// Saved part counts as ObscuredInt; AssembleWeapon and SellWeaponPart subtract from them
    /// without checking the result.
    /// </summary>
    private Dictionary<WeaponPartID, ObscuredInt> ownedWeaponParts;
    private Dictionary<WeaponID, WeaponCustomizationID> allWeaponCustomizations;
    public int totalWeaponPartsCollected;
    public int totalAssembleWeaponCount;

    /// <summary>
    /// Assembly end time per weapon, in GameController's UTC clock; an entry means the weapon is
    /// still assembling and is removed once UpdateAssemblyTimers finishes it.
    /// </summary>
    private Dictionary<WeaponID, DateTime> weaponAssemblyTimers;
    /// <summary>
    /// Weapons whose assembly finished and that have not yet been selected in the main menu; this
    /// list drives the HUD's new-weapon icons.
    /// </summary>
    private List<WeaponID> newAssembledWeapons;
    public delegate void WeaponPartCountChangedDelegate(WeaponPartID iWeaponPartID, int iCount, int iOffset);
    /// <summary>
    /// Static, so any listener hears every part change; it receives the new total and the offset
    /// that produced it.
    /// </summary>
    public static WeaponPartCountChangedDelegate weaponPartCountChangedDelegate;
    public WeaponCustomizationChangedDelegate weaponCustomizationChangedDelegate;
    public GotNewWeaponDelegate gotNewWeaponDelegate;
    /// <summary>
    /// Set before the table is built so that the nested InitializeWeaponInfo call inside
    /// UpdateWeaponCount, and the one in LoadSaveDict, return at once.
    /// </summary>
    private bool initialized = false;
    /// <summary>
    /// For each part, how many more pieces the locked, not-yet-assembling weapons still need beyond
    /// what is owned, floored at 0; Gold is never tracked.
    /// </summary>
    private Dictionary<WeaponPartID, int> weaponPartNeedCount = new Dictionary<WeaponPartID, int>();
    /// <summary>
    /// Indexed by the part ID's integer value; after UpdateDropChanceArray each slot holds the
    /// cumulative probability up to and including that ID.
    /// </summary>
    private float[] dropChanceArray = new float[GHConst.WEAPON_PART_COUNT];

    /// <summary>
    /// Only holds categories with at least one unlocked weapon; GetWeaponCategoryCount returns 0
    /// for the rest.
    /// </summary>
    private Dictionary<WeaponCategory, int> numUnlockedWeaponByCategory = new Dictionary<WeaponCategory, int>();
    public WeaponModel()
    {
    }

    public Dictionary<WeaponPartID, WeaponPartInfo> allWeaponPartInfo { get; private set; }
    public Dictionary<WeaponCategory, List<WeaponID>> orderedWeaponListByCategory { get; private set; }
    public int numWeapon { get; private set; }
    public int numUnlockedWeapon { get; private set; }
    public delegate void WeaponCustomizationChangedDelegate(WeaponID iWeapon, WeaponCustomizationID iCustomization);
    public delegate void GotNewWeaponDelegate(WeaponID iWeapon);
    protected override void Awake()
    {
        base.Awake();

        // InitDropChanceArray reads allWeaponInfo and allWeaponPartInfo, so both tables must be
        // built first; it also reads weaponAssemblyTimers and ownedWeaponParts, which must already
        // be non-null.
        InitializeWeaponInfo();
        InitializeWeaponPartInfo();
        InitDropChanceArray();
    }

    void Start()
    {
        // Runs after every Awake, so the HUD gets the loaded list of new weapons once its own
        // setup is done.
        Singleton<HUD>.instance.UpdateWeaponPanelNewIcons(this.newAssembledWeapons);
    }

    void InitializeWeaponInfo()
    {
        if (initialized)
        {
            return;
        }

        // Setting the flag before any work is what stops the UpdateWeaponCount call at the end of
        // this method from re-entering it.
        initialized = true;
        allWeaponInfo = new Dictionary<WeaponID, WeaponInfo>();
        orderedWeaponListByCategory = new Dictionary<WeaponCategory, List<WeaponID>>();
        // Every category gets an empty list up front, so the Add below never misses a key and
        // categories with no rows still return a list.
        foreach (WeaponCategory category in Enum.GetValues(typeof(WeaponCategory)))
        {
            orderedWeaponListByCategory[category] = new List<WeaponID>();
        }

        InfoDoc doc = InfoDocs.GetInfoDoc("WeaponInfo");
        foreach (InfoDocRow row in doc)
        {
            WeaponID weapon;
            // A row is skipped entirely, with an error, when any single cell fails to parse; later
            // cells are not read.
            if (!row.TryGetCell("WeaponID", out weapon))
            {
                Debug.LogError("WeaponID parsing failed at " + row.GetCell<string>("WeaponID"));
                continue;
            }

            WeaponCategory category;
            if (!row.TryGetCell("WeaponCategory", out category))
            {
                Debug.LogError("WeaponCategory parsing failed at " + weapon);
                continue;
            }

            int unlockCost;
            if (!row.TryGetCell("UnlockCost", out unlockCost))
            {
                Debug.LogError("UnlockCost parsing failed at " + weapon);
                continue;
            }

            int upgradeCost;
            if (!row.TryGetCell("UpgradeCost", out upgradeCost))
            {
                Debug.LogError("UpgradeCost parsing failed at " + weapon);
                continue;
            }

            float assembleTime;
            if (!row.TryGetCell("AssembleTime", out assembleTime))
            {
                Debug.LogError("AssembleTime parsing failed at " + weapon);
                continue;
            }

            bool isRatedR;
            if (!row.TryGetCell("IsRatedR", out isRatedR))
            {
                Debug.LogError("IsRatedR parsing failed at " + weapon);
                continue;
            }

            bool isCustomizable;
            if (!row.TryGetCell("IsCustomizable", out isCustomizable))
            {
                Debug.LogError("IsCustomizable parsing failed at " + weapon);
                continue;
            }

            // Each weapon always has exactly three part slots, read from the columns WeaponPart1
            // to WeaponPart3 and their matching Count columns.
            WeaponPart[] weaponParts = new WeaponPart[3];
            bool isWeaponPartParseSuccess = true;
            for (int i = 1; i <= 3; ++i)
            {
                WeaponPartID weaponPart;
                if (!row.TryGetCell("WeaponPart" + i, out weaponPart))
                {
                    Debug.LogError("WeaponPart" + i + " parsing failed at " + weapon);
                    isWeaponPartParseSuccess = false;
                    break;
                }

                int weaponPartCount;
                if (!row.TryGetCell("WeaponPart" + i + "Count", out weaponPartCount))
                {
                    Debug.LogError("WeaponPart" + i + "Count parsing failed at " + weapon);
                    isWeaponPartParseSuccess = false;
                    break;
                }

                weaponParts[i - 1] = new WeaponPart(weaponPart, weaponPartCount);
            }

            if (!isWeaponPartParseSuccess)
            {
                continue;
            }

            WeaponInfo info = new WeaponInfo(weapon, category, unlockCost, upgradeCost, assembleTime, isRatedR, isCustomizable, weaponParts);
            // Dictionary.Add throws on a repeated WeaponID, so every row must name a different
            // weapon; list order follows the doc's row order.
            allWeaponInfo.Add(weapon, info);
            orderedWeaponListByCategory[category].Add(weapon);
        }

        numWeapon = allWeaponInfo.Count;
        // When this runs from Awake before any save is loaded, allWeaponLevels may still be null
        // and UpdateWeaponCount only logs and returns.
        UpdateWeaponCount();
    }

    void InitializeWeaponPartInfo()
    {
        // Rows with any cell that fails to parse are skipped with an error, so a part can be
        // missing from this table; the indexers further down then throw for it.
        allWeaponPartInfo = new Dictionary<WeaponPartID, WeaponPartInfo>();
        InfoDoc doc = InfoDocs.GetInfoDoc("WeaponPartInfo");
        foreach (InfoDocRow row in doc)
        {
            WeaponPartID id;
            if (!row.TryGetCell("WeaponPartID", out id))
            {
                Debug.LogError("WeaponPartID parsing failed at " + row.GetCell<string>("WeaponPartID"));
                continue;
            }

            int buyDiamonds;
            if (!row.TryGetCell("BuyDiamonds", out buyDiamonds))
            {
                Debug.LogError("buyDiamonds parsing failed at " + id);
                continue;
            }

            int sellCoins;
            if (!row.TryGetCell("SellCoins", out sellCoins))
            {
                Debug.LogError("sellCoins parsing failed at " + id);
                continue;
            }

            int count;
            if (!row.TryGetCell("Count", out count))
            {
                Debug.LogError("count parsing failed at " + id);
                continue;
            }

            // Dictionary.Add throws if two rows share a WeaponPartID.
            allWeaponPartInfo.Add(id, new WeaponPartInfo(id, buyDiamonds, sellCoins, count));
        }
    }

    public SaveDict GetSaveDict()
    {
        SaveDict saveDict = new SaveDict();
        saveDict.Add("allWeaponLevels", allWeaponLevels);
        saveDict.Add("ownedWeaponParts", ownedWeaponParts);
        saveDict.Add("allWeaponCustomizations", allWeaponCustomizations);
        saveDict.Add("weaponAssemblyTimers", weaponAssemblyTimers);
        saveDict.Add("newAssembledWeapons", newAssembledWeapons);
        // The key string must stay exactly as written and match the one in LoadSaveDict, or saved
        // totals stop loading.
        saveDict.Add("totalWaponPartsCollected", totalWeaponPartsCollected);
        saveDict.Add("totalAssembleWeaponCount", totalAssembleWeaponCount);
        return saveDict;
    }

    public void LoadSaveDict(SaveDict saveDict)
    {
        allWeaponLevels = saveDict.GetValueOrEmpty<Dictionary<WeaponID, WeaponLevel>>("allWeaponLevels");
        ownedWeaponParts = saveDict.GetValueOrEmpty<Dictionary<WeaponPartID, ObscuredInt>>("ownedWeaponParts");
        allWeaponCustomizations = saveDict.GetValueOrEmpty<Dictionary<WeaponID, WeaponCustomizationID>>("allWeaponCustomizations");
        weaponAssemblyTimers = saveDict.GetValueOrEmpty<Dictionary<WeaponID, DateTime>>("weaponAssemblyTimers");
        newAssembledWeapons = saveDict.GetValueOrEmpty<List<WeaponID>>("newAssembledWeapons");
        totalWeaponPartsCollected = saveDict.GetValueOrEmpty<int>("totalWaponPartsCollected");
        totalAssembleWeaponCount = saveDict.GetValueOrEmpty<int>("totalAssembleWeaponCount");

        // Finishes any assembly whose end time passed while the game was closed and schedules the
        // next finish; it needs allWeaponLevels, newAssembledWeapons and weaponAssemblyTimers
        // already set above.
        UpdateAssemblyTimers();
        // Returns at once if Awake already built the tables.
        InitializeWeaponInfo();
    }

    void UpdateWeaponCount()
    {
        InitializeWeaponInfo();
        // Without loaded levels the previous counts are kept unchanged.
        if (allWeaponLevels == null)
        {
            Debug.LogError("RERER");
            return;
        }
        numUnlockedWeapon = 0;
        // Counts are rebuilt from scratch on every call, so repeated calls never double-count.
        numUnlockedWeaponByCategory.Clear();
        foreach (var pair in allWeaponLevels)
        {
            // Any level other than Locked counts, so both Unlocked and Upgraded weapons are
            // included.
            if (pair.Value != WeaponLevel.Locked)
            {
                numUnlockedWeapon++;
                WeaponInfo info = GetWeaponInfo(pair.Key);
                // A saved weapon with no info row still counts toward numUnlockedWeapon but toward
                // no category.
                if (info != null)
                {
                    if (numUnlockedWeaponByCategory.ContainsKey(info.weaponCategory))
                    {
                        numUnlockedWeaponByCategory[info.weaponCategory]++;
                    }
                    else
                    {
                        numUnlockedWeaponByCategory[info.weaponCategory] = 1;
                    }
                }
            }
        }
    }

    public int GetWeaponCategoryCount(WeaponCategory category)
    {
        if (numUnlockedWeaponByCategory.ContainsKey(category))
        {
            return numUnlockedWeaponByCategory[category];
        }
        return 0;
    }

    public int GetUpgradedCount()
    {
        int count = 0;
        foreach (var pair in allWeaponLevels)
        {
            if (pair.Value == WeaponLevel.Upgraded)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null for an unknown weapon; the error is logged only in test mode.
    /// </summary>
    public WeaponInfo GetWeaponInfo(WeaponID weapon)
    {
        WeaponInfo ret = null;
        if (!allWeaponInfo.TryGetValue(weapon, out ret))
        {
            if (GameModel.isTestMode)
            {
                Debug.LogError("Weapon info not found: " + weapon);
            }
        }
        return ret;
    }

    /// <summary>
    /// A weapon never seen before is recorded as Locked, and that entry is then saved with the
    /// rest.
    /// </summary>
    public WeaponLevel GetWeaponLevel(WeaponID weapon)
    {
        WeaponLevel level;
        if (!allWeaponLevels.TryGetValue(weapon, out level))
        {
            var newLevel = WeaponLevel.Locked;
            allWeaponLevels[weapon] = newLevel;
            level = newLevel;
        }
        return level;
    }

    /// <summary>
    /// Only a Locked weapon can be bought; returns true only when gold was spent.
    /// </summary>
    public bool BuyWeapon(WeaponPanelItem iWeapon)
    {
        WeaponID weapon = iWeapon.weapon;
        if (GetWeaponLevel(weapon) != WeaponLevel.Locked)
        {
            if (GameModel.isTestMode)
            {
                Debug.LogError(weapon + " cannot be unlocked because it is not in Locked state.");
            }
            return false;
        }

        int unlockCost = allWeaponInfo[weapon].unlockCost;
        // Gold is deducted and the level set before the listeners run, so they see the new state.
        if (Singleton<PlayerModel>.instance.HaveEnoughGold(unlockCost))
        {
            AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
            Singleton<PlayerModel>.instance.AddGold(-unlockCost);
            allWeaponLevels[weapon] = WeaponLevel.Unlocked;
            {
                UpdateWeaponCount();
                if (Singleton<GameController>.instance.WeaponLevelChangedDelegate != null)
                {
                    Singleton<GameController>.instance.WeaponLevelChangedDelegate(weapon, WeaponLevel.Unlocked);
                }
                if (gotNewWeaponDelegate != null)
                {
                    gotNewWeaponDelegate(weapon);
                }

                Singleton<AnalyticsModel>.instance.LogPurchaseItem("Weapon." + weapon, ResourceType.Coin, unlockCost, 1);
            }
            return true;
        }
        else
        {
            // With too little gold a funding panel opens instead and the method returns false;
            // BoughtThoughPanel is the matching unlock path that takes no gold here.
            Singleton<PanelModel>.instance.CreateWeaponFundingPanel(iWeapon);
        }

        return false;
    }

    /// <summary>
    /// Unlocks without checking the current level or charging gold, and logs the purchase with a
    /// cost of 0.
    /// </summary>
    public void BoughtThoughPanel(WeaponPanelItem weapon)
    {
        allWeaponLevels[weapon.weapon] = WeaponLevel.Unlocked;
        {
            UpdateWeaponCount();
            if (Singleton<GameController>.instance.WeaponLevelChangedDelegate != null)
            {
                Singleton<GameController>.instance.WeaponLevelChangedDelegate(weapon.weapon, WeaponLevel.Unlocked);
            }
            if (gotNewWeaponDelegate != null)
            {
                gotNewWeaponDelegate(weapon.weapon);
            }

            Singleton<AnalyticsModel>.instance.LogPurchaseItem("Bought Though Panel Weapon." + weapon.weapon, ResourceType.Coin, 0, 1);

            // Re-initializes the panel item so it shows the new level.
            weapon.Initialize(weapon.weapon);
        }
    }

    /// <summary>
    /// Sets every weapon in the table to the same level; the level-changed delegate fires only when
    /// unlocking, and counts are rebuilt once at the end.
    /// </summary>
    public void DO_NOT_USE_BuyAllWeapon(bool unlock = true)
    {
        foreach (WeaponInfo info in allWeaponInfo.Values)
        {
            WeaponID weapon = info.weaponID;
            Debug.LogError("weapon:" + weapon);
            allWeaponLevels[weapon] = unlock ? WeaponLevel.Unlocked : WeaponLevel.Locked;
            if (unlock && Singleton<GameController>.instance.WeaponLevelChangedDelegate != null)
            {
                Singleton<GameController>.instance.WeaponLevelChangedDelegate(weapon, WeaponLevel.Unlocked);
            }
        }
        UpdateWeaponCount();
    }

    /// <summary>
    /// Only Unlocked can go to Upgraded; a locked or already upgraded weapon returns false with no
    /// charge.
    /// </summary>
    public bool UpgradeWeapon(WeaponID weapon)
    {
        if (GetWeaponLevel(weapon) != WeaponLevel.Unlocked)
        {
            if (GameModel.isTestMode)
            {
                Debug.LogError(weapon + " cannot be upgraded because it is not in Unlocked state.");
            }
            return false;
        }

        int upgradeCost = allWeaponInfo[weapon].upgradeCost;
        if ((int)Singleton<PlayerModel>.instance.gold < upgradeCost)
        {
            if (GameModel.isTestMode)
            {
                Debug.LogError("Not enough gold to upgrade " + weapon);
            }
            return false;
        }

        AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
        Singleton<PlayerModel>.instance.AddGold(-upgradeCost);
        // UpdateWeaponCount is not needed because Upgraded still counts as unlocked, so the totals
        // do not change.
        allWeaponLevels[weapon] = WeaponLevel.Upgraded;
        if (Singleton<GameController>.instance.WeaponLevelChangedDelegate != null)
        {
            Singleton<GameController>.instance.WeaponLevelChangedDelegate(weapon, WeaponLevel.Upgraded);
        }
        return true;
    }

    public int GetNumberOfUpgradedWeapons()
    {
        return allWeaponLevels.Where(d => d.Value == WeaponLevel.Upgraded).Count();
    }

    /// <summary>
    /// Returns default(DateTime) when it refuses, which callers can tell apart from a real end
    /// time.
    /// </summary>
    public DateTime AssembleWeapon(WeaponID weapon, bool skipAssembleTime = false)
    {
        if (!allWeaponInfo[weapon].RequireAssembly)
        {
            Debug.LogError("Weapon does not require assembly: " + weapon);
            return new DateTime();
        }

        // Indexes allWeaponLevels directly, so the weapon must already have an entry, for example
        // from GetWeaponLevel.
        if (allWeaponLevels[weapon] != WeaponLevel.Locked)
        {
            Debug.LogError("Weapon is already unlocked: " + weapon);
            return new DateTime();
        }

        if (weaponAssemblyTimers.ContainsKey(weapon))
        {
            Debug.LogError("Weapon is already assembling: " + weapon);
            return new DateTime();
        }

        var currentTimeUTC = Singleton<GameController>.instance.GetCurrentTimeUTC();
        // assembleTime is in minutes; for example 30 gives an end time 30 minutes after the
        // current UTC time.
        var assemblyEndTime = currentTimeUTC + TimeSpan.FromMinutes(allWeaponInfo[weapon].assembleTime);
        if (skipAssembleTime)
            assemblyEndTime = currentTimeUTC;

        weaponAssemblyTimers.Add(weapon, assemblyEndTime);
        // Re-running the scheduler makes sure the new end time is counted when picking the next
        // Invoke delay.
        UpdateAssemblyTimers();
        totalAssembleWeaponCount++;
        // Fires only when the running total reaches exactly 2, and only on iOS.
        if (totalAssembleWeaponCount == 2 && GameModel.deviceType == DeviceType.iOS)
        {
            Singleton<PanelModel>.instance.CreateNewWeaponNotificationPanel();
        }

        // Gold is charged after the timer is recorded and no balance check is made here.
        int unlockCost = allWeaponInfo[weapon].unlockCost;
        Singleton<PlayerModel>.instance.AddGold(-unlockCost);
        Singleton<AnalyticsModel>.instance.LogPurchaseItem("Weapon." + weapon, ResourceType.Coin, unlockCost, 1);
        foreach (var weaponPart in allWeaponInfo[weapon].weaponParts)
        {
            // Parts are subtracted straight from the stored counts, so
            // weaponPartCountChangedDelegate does not fire and the need counts are not changed
            // here.
            ownedWeaponParts[weaponPart.weaponPartID] -= weaponPart.weaponPartCount;
        }
        return assemblyEndTime;
    }
    public DateTime GetWeaponAssemblyEndTime(WeaponID weapon)
    {
        // Returns default(DateTime) for a weapon that is not assembling.
        if (!weaponAssemblyTimers.ContainsKey(weapon))
        {
            return new DateTime();
        }
        return weaponAssemblyTimers[weapon];
    }
    public bool IsWeaponAssembling(WeaponID weaponID)
    {
        return this.weaponAssemblyTimers.ContainsKey(weaponID);
    }
    public Dictionary<WeaponID, DateTime> GetWeaponAssemblyTimers()
    {
        // Hands back the live dictionary; edits made through it are not re-scheduled until
        // UpdateAssemblyTimers runs again.
        return this.weaponAssemblyTimers;
    }



    void UpdateAssemblyTimers()
    {
        // Drops any pending scheduled call so only one timer is ever queued, no matter how often
        // this is called.
        CancelInvoke("UpdateAssemblyTimers");
        var currentTimeUTC = Singleton<GameController>.instance.GetCurrentTimeUTC();
        var nextFinishTime = DateTime.MaxValue;
        List<WeaponID> toRemove = new List<WeaponID>();
        foreach (var pair in weaponAssemblyTimers)
        {
            // Anything ending within one second, or already past, is finished now rather than
            // scheduled.
            if (pair.Value - currentTimeUTC < TimeSpan.FromSeconds(1))
            {
                AssembleWeaponFinished(pair.Key);
                toRemove.Add(pair.Key);
            }
            else if (pair.Value < nextFinishTime)
            {
                nextFinishTime = pair.Value;
            }
        }

        // Removal waits until after the loop because a dictionary cannot be changed while it is
        // being enumerated.
        foreach (var weapon in toRemove)
        {
            weaponAssemblyTimers.Remove(weapon);
        }

        // MaxValue means nothing is left to wait for, so no call is scheduled.
        if (nextFinishTime < DateTime.MaxValue)
        {
            // For example, an end time 90 seconds away schedules the next check in 90 seconds.
            float delay = Convert.ToSingle(nextFinishTime.Subtract(currentTimeUTC).TotalSeconds);
            Invoke("UpdateAssemblyTimers", delay);
        }
    }

    /// <summary>
    /// A weapon that is already unlocked is left alone, so a finish seen twice has no effect.
    /// </summary>
    void AssembleWeaponFinished(WeaponID weapon)
    {
        if (this.GetWeaponLevel(weapon) != WeaponLevel.Locked)
        {
            if (GameModel.isTestMode)
            {
                Debug.LogError(weapon + " cannot be unlocked because it is not in Locked state.");
            }
            return;
        }
        allWeaponLevels[weapon] = WeaponLevel.Unlocked;
        newAssembledWeapons.Add(weapon);
        // The HUD is given the whole list each time, not just the new weapon.
        Singleton<HUD>.instance.UpdateWeaponPanelNewIcons(newAssembledWeapons);
        UpdateWeaponCount();
        // The narrator message plays only when the main menu is closed.
        if (!Singleton<HUD>.instance.IsMainMenuOpen())
        {
            Singleton<HUD>.instance.narrator.PlayMessage(NarratorMessageID.NotificationWeaponAssembled);
        }

        Debug.Log("weapon " + weapon + " doen assemble");
        if (gotNewWeaponDelegate != null)
        {
            gotNewWeaponDelegate(weapon);
        }
    }

    /// <summary>
    /// The cost grows with the base-10 log of the minutes left. With a multiplier of 10, 100
    /// minutes gives round(2 × 10) = 20 diamonds, and 10 minutes gives 10. At one minute left or
    /// less the cost is 0.
    /// </summary>
    public int GetAssemblySpeedUpDiamondCost(WeaponID iWeaponID)
    {
        if (weaponAssemblyTimers.ContainsKey(iWeaponID))
        {
            var currentTimeUTC = Singleton<GameController>.instance.GetCurrentTimeUTC();
            float minutesLeft = (float)(weaponAssemblyTimers[iWeaponID] - currentTimeUTC).TotalMinutes;
            float rawCost = Mathf.Log10(minutesLeft) * ServerVarsModel.speedUpCostMultiplier;
            int roundedCost = Mathf.Max(0, Mathf.RoundToInt(rawCost));
            return roundedCost;
        }
        return 0;
    }

    public void SpeedUpAssembly(WeaponID weapon)
    {
        int diamondCost = this.GetAssemblySpeedUpDiamondCost(weapon);
        if (Singleton<PlayerModel>.instance.HaveEnoughDiamond(diamondCost, true, PurchaseType.WeaponAssemblySpeedup, weapon + string.Empty))
        {
            AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
            Singleton<PlayerModel>.instance.AddDiamond(-diamondCost);
            Singleton<AnalyticsModel>.instance.LogPurchaseItem(PurchaseType.WeaponAssemblySpeedup + "." + weapon, ResourceType.Diamond, diamondCost, 1);
            // Setting the end time to now makes the scheduler finish the weapon on the call that
            // follows.
            weaponAssemblyTimers[weapon] = Singleton<GameController>.instance.GetCurrentTimeUTC();
            UpdateAssemblyTimers();
        }
    }

    public bool WeaponIsNew(WeaponID weapon)
    {
        // True until WeaponSelected removes the weapon from the list.
        return newAssembledWeapons.Contains(weapon);
    }

    public void WeaponSelected(WeaponID weapon)
    {
        // Outside the main menu a selection leaves the new flag in place.
        if (Singleton<GameController>.instance.currentGameState != GameState.mainMenu)
        {
            return;
        }

        newAssembledWeapons.Remove(weapon);
        Singleton<HUD>.instance.UpdateWeaponPanelNewIcons(newAssembledWeapons);
    }


    public int GetWeaponPartBuyPrice(WeaponPartID weaponPartID)
    {
        // Throws KeyNotFoundException for a part that has no row in the part table.
        return allWeaponPartInfo[weaponPartID].GetWeaponPartDiamondCost();
    }
    public int GetWeaponPartSellPrice(WeaponPartID weaponPartID)
    {
        return allWeaponPartInfo[weaponPartID].sellPrice;
    }

    /// <summary>
    /// The count is raised before diamonds are deducted, so listeners of the part change run while
    /// the old diamond total still stands.
    /// </summary>
    public void BuyWeaponPart(WeaponPartID weaponPartID)
    {
        var diamondCost = GetWeaponPartBuyPrice(weaponPartID);
        if (Singleton<PlayerModel>.instance.HaveEnoughDiamond(diamondCost, true, PurchaseType.WeaponPart, weaponPartID + string.Empty))
        {
            UpdateWeaponPartCountByOffset(weaponPartID, 1);
            Singleton<PlayerModel>.instance.AddDiamond(-diamondCost);
            Singleton<AnalyticsModel>.instance.LogPurchaseItem(PurchaseType.WeaponPart + "." + weaponPartID, ResourceType.Diamond, diamondCost, 1);
        }
    }
    public void SellWeaponPart(WeaponPartID weaponPartID)
    {
        var goldValue = GetWeaponPartSellPrice(weaponPartID);
        // The count is lowered and gold paid without checking that any part is owned, so the count
        // can go below zero.
        UpdateWeaponPartCountByOffset(weaponPartID, -1);
        Singleton<PlayerModel>.instance.AddGold(goldValue);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a weapon not in the table.
    /// </summary>
    public bool IsCustomizable(WeaponID iWeapon)
    {
        return allWeaponInfo[iWeapon].isCustomizable;
    }

    /// <summary>
    /// Like GetWeaponLevel, this records None for a weapon with no entry, so reading it adds to the
    /// saved dictionary.
    /// </summary>
    public WeaponCustomizationID GetCustomization(WeaponID iWeapon)
    {
        WeaponCustomizationID weaponCustomizationID;
        if (!allWeaponCustomizations.TryGetValue(iWeapon, out weaponCustomizationID))
        {
            var newID = WeaponCustomizationID.None;
            allWeaponCustomizations[iWeapon] = newID;
            weaponCustomizationID = newID;
        }
        return weaponCustomizationID;
    }

    public void SetCustomization(WeaponID iWeapon, WeaponCustomizationID iCustomization)
    {
        // The new value is stored before the delegate runs, so listeners reading GetCustomization
        // see it.
        allWeaponCustomizations[iWeapon] = iCustomization;
        if (weaponCustomizationChangedDelegate != null)
        {
            weaponCustomizationChangedDelegate(iWeapon, iCustomization);
        }
    }

    private void PrintAllCustomizations()
    {
        foreach (var pair in allWeaponCustomizations)
        {
            Debug.LogError(pair.Key + ": " + pair.Value);
        }
    }

    /// <summary>
    /// Creates a zero entry if needed, applies the offset and notifies listeners with the new
    /// total.
    /// </summary>
    public void UpdateWeaponPartCountByOffset(WeaponPartID weaponPartID, int iOffset)
    {
        if (!ownedWeaponParts.ContainsKey(weaponPartID))
        {
            ownedWeaponParts.Add(weaponPartID, 0);
        }
        int count = ownedWeaponParts[weaponPartID];
        count += iOffset;
        ownedWeaponParts[weaponPartID] = count;
        if (weaponPartCountChangedDelegate != null)
        {
            weaponPartCountChangedDelegate(weaponPartID, count, iOffset);
        }
        // Only gains count toward the total collected and lower the need count; losses leave both
        // alone.
        if (iOffset > 0)
        {
            totalWeaponPartsCollected += iOffset;
            IncrementWeaponPartNeedCount(weaponPartID, -1 * iOffset);
        }
        // Rebuilding is pushed back a second, so a burst of changes results in one rebuild.
        UpdateDropChanceArraySoon();
    }

    public int GetWeaponPartCount(WeaponPartID weaponPartID)
    {
        // Asking about an unseen part adds a zero entry for it.
        if (!ownedWeaponParts.ContainsKey(weaponPartID))
        {
            ownedWeaponParts.Add(weaponPartID, 0);
        }
        return ownedWeaponParts[weaponPartID];
    }

    public float GetWeaponPartDropChance()
    {
        // Parts never drop below the workshop unlock level.
        if ((int)Singleton<PlayerModel>.instance.level < GHConst.LEVEL_UNLOCK_WORKSHOP) return 0;
        float chance = ServerVarsModel.weaponPartDropChanceBase;
        // For example, with base 0.1, slope -0.002 and minimum 0.05, level 20 gives 0.1 - 0.04 =
        // 0.06, which is above the minimum and is returned.
        chance += (int)Singleton<PlayerModel>.instance.level * ServerVarsModel.weaponPartDropChanceLevelSlope;
        chance = Mathf.Max(chance, ServerVarsModel.weaponPartDropChanceMin);
        return chance;
    }

    /// <summary>
    /// Adds the offset and clamps at 0; for example, a need of 3 followed by an offset of -5
    /// becomes 0, not -2.
    /// </summary>
    public void IncrementWeaponPartNeedCount(WeaponPartID iWeaponPartID, int iOffset)
    {
        if (iWeaponPartID == WeaponPartID.Gold)
        {
            return;
        }
        if (weaponPartNeedCount.ContainsKey(iWeaponPartID))
        {
            weaponPartNeedCount[iWeaponPartID] += iOffset;
        }
        else
        {
            weaponPartNeedCount[iWeaponPartID] = iOffset;
        }
        if (weaponPartNeedCount[iWeaponPartID] < 0)
        {
            weaponPartNeedCount[iWeaponPartID] = 0;
        }
    }

    /// <summary>
    /// Part IDs whose integer value is above 11 count as common; all others do not.
    /// </summary>
    public static bool IsCommonWeaponPart(WeaponPartID iWeaponPartID)
    {
        bool isCommon = false;
        if ((int)iWeaponPartID > 11)
        {
            isCommon = true;
        }
        return isCommon;
    }

    /// <summary>
    /// Builds the cumulative table GetRandomCommonPart samples; weights favour parts that are still
    /// needed and cost fewer diamonds.
    /// </summary>
    void UpdateDropChanceArray()
    {
        float chanceTotal = 0;
        Array.Clear(dropChanceArray, 0, dropChanceArray.Length);
        foreach (WeaponPartID weaponPartID in weaponPartNeedCount.Keys)
        {
            // Only common parts are weighted on the first pass, so map parts and Gold keep a
            // weight of 0.
            if (weaponPartID == WeaponPartID.Gold || !IsCommonWeaponPart(weaponPartID))
            {
                continue;
            }

            // A need of 0 is raised to 1, so a part that is not needed still keeps a small chance
            // to drop.
            int needCount = weaponPartNeedCount[weaponPartID];
            if (needCount < 1)
            {
                needCount = 1;
            }
            // For example, part A with need 4 and cost 2 weighs 2, and part B with need 1 and cost
            // 1 weighs 1, for a total of 3.
            float weight = needCount / ((float)allWeaponPartInfo[weaponPartID].GetWeaponPartDiamondCost());
            dropChanceArray[(int)weaponPartID] = weight;
            chanceTotal += dropChanceArray[(int)weaponPartID];
        }
        // If no common part got any weight, every tracked non-Gold part gets a weight of 1 divided
        // by its cost instead.
        if (chanceTotal <= 0.0f)
        {
            foreach (WeaponPartID weaponPartID in weaponPartNeedCount.Keys)
            {
                if (weaponPartID == WeaponPartID.Gold)
                {
                    continue;
                }
                
                dropChanceArray[(int)weaponPartID] = 1.0f / ((float)allWeaponPartInfo[weaponPartID].GetWeaponPartDiamondCost());
                chanceTotal += dropChanceArray[(int)weaponPartID];
            }
        }
        // Turns the weights into running totals; in the example above A's slot becomes 0.667 and
        // B's becomes 1.0, and slots with no weight repeat the total before them.
        float skipAmount = 0;
        for (int i = 0; i < dropChanceArray.Length; ++i)
        {
            float normalizedChance = dropChanceArray[i] / chanceTotal;
            dropChanceArray[i] = skipAmount + normalizedChance;
            skipAmount = dropChanceArray[i];
        }
    }

    void UpdateDropChanceArraySoon()
    {
        // Restarting the coroutine throws away any earlier pending rebuild.
        StopCoroutine("UpdateDropChanceArraySoonAction");
        StartCoroutine("UpdateDropChanceArraySoonAction");
    }

    IEnumerator UpdateDropChanceArraySoonAction()
    {
        yield return new WaitForSeconds(1.0f);
        UpdateDropChanceArray();
    }

    /// <summary>
    /// One random roll is compared with running thresholds; for example, with joeBadgeChance 0.05
    /// and mapPartChance 0.15, a roll of 0.12 gives a map part and 0.3 gives a common part.
    /// </summary>
    public WeaponPartID GetRandomDroppedWeaponPart(int partFromMapID = -1)
    {
        WeaponPartID id = WeaponPartID.Wood;
        float r = UnityEngine.Random.Range(0.0f, 1.0f);
        if (r < ServerVarsModel.joeBadgeChance)
        {
            id = WeaponPartID.JoeBadge;
        }
        else if (r < (ServerVarsModel.joeBadgeChance + ServerVarsModel.mapPartChance))
        {
            if (partFromMapID < 0)
            {
                id = GetRandomMapPart();
            }
            else
            {
                // A map ID of 0 or more is cast straight to a part ID without further checks.
                id = (WeaponPartID)partFromMapID;
            }
        }
        else
        {
            id = GetRandomCommonPart();
        }

        return id;
    }

    public WeaponPartID GetRandomMapPart()
    {
        // Unity's integer Range leaves out the upper bound, so this returns IDs 1 to 10.
        return (WeaponPartID)UnityEngine.Random.Range(1, 11);
    }

    public WeaponPartID GetRandomCommonPart()
    {
        WeaponPartID id = WeaponPartID.Gold;
        float r = UnityEngine.Random.Range(0.0f, 1.0f);
        // Picks the first slot from 1 upward whose running total is above the roll; if none is,
        // Gold is returned.
        for (int pieceIndex = 1; pieceIndex < dropChanceArray.Length; ++pieceIndex)
        {
            if (r < dropChanceArray[pieceIndex])
            {
                id = (WeaponPartID)pieceIndex;
                break;
            }
        }
        return id;
    }

    void InitDropChanceArray()
    {
        InitWeaponPartNeedCount();
        UpdateDropChanceArray();
    }

    void InitWeaponPartNeedCount()
    {
        // Every non-Gold part in the table starts at 0, so the += below always finds a key for
        // parts listed there.
        foreach (WeaponPartID weaponPartID in allWeaponPartInfo.Keys)
        {
            if (weaponPartID == WeaponPartID.Gold)
            {
                continue;
            }
            weaponPartNeedCount[weaponPartID] = 0;
        }
        foreach (WeaponInfo info in allWeaponInfo.Values)
        {
            // Only locked weapons that need assembly and are not already assembling add their
            // three part counts.
            if (info.RequireAssembly && info.WeaponLevel == WeaponLevel.Locked && !weaponAssemblyTimers.ContainsKey(info.weaponID))
            {
                var weaponParts = info.weaponParts;
                for (int i = 0; i < weaponParts.Length; ++i)
                {
                    var weaponPartID = weaponParts[i].weaponPartID;
                    weaponPartNeedCount[weaponPartID] += weaponParts[i].weaponPartCount;
                }
            }
        }
        foreach (WeaponPartID weaponPartID in ownedWeaponParts.Keys)
        {
            // Owned pieces are taken off the need, clamped at 0 by IncrementWeaponPartNeedCount.
            IncrementWeaponPartNeedCount(weaponPartID, -1 * (int)ownedWeaponParts[weaponPartID]);
        }
    }

    /// <summary>
    /// Logs only parts that still have a positive need, as name(count) pairs.
    /// </summary>
    public void TestShowWeaponPartNeedCount()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (WeaponPartID weaponPartID in weaponPartNeedCount.Keys)
        {
            if (weaponPartNeedCount[weaponPartID] > 0)
            {
                builder.Append(weaponPartID + "(" + weaponPartNeedCount[weaponPartID] + "),");
            }
        }
        Debug.LogError("Parts needed:" + builder.ToString());
    }

    public void TestShowDropChanceArray()
    {
        string text = string.Empty;
        // Slot None is printed as its stored running total.
        text += WeaponPartID.None + string.Format(":{0:P2}", dropChanceArray[(int)WeaponPartID.None]) + ", ";
        for (int i = 0; i < dropChanceArray.Length; ++i)
        {
            // Later slots print the difference from the slot before, which is that part's own drop
            // chance; slots with no chance are left out.
            if (i > 0 && dropChanceArray[i] != dropChanceArray[i - 1])
            {
                text += ((WeaponPartID)(i)) + string.Format(":{0:P2}", dropChanceArray[i] - dropChanceArray[i - 1]) + ", ";
            }
        }
        Debug.Log("Drop Chance Array (incremental):" + text);
    }
}

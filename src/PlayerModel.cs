/*
 * Singleton holding the player's saved economy and progress: currencies, level and XP, tickets and
 * purchase counters, kept in anti-cheat Obscured types and saved and restored through ISavable.
 * Most mutators change a value and then raise the matching GameController delegate with the new
 * total and the change, so UI listens there. Level rewards come from the LevelInfo table loaded in
 * Awake, and the bonus earn rate and beginner bonus are derived from level. LevelUpXP indexes
 * allLevelInfo[level - 1], so it needs a level of at least 1, which LoadSaveDict ensures.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class PlayerModel : Singleton<PlayerModel>, ISavable {

	public ObscuredInt gold { get; private set; }
	public ObscuredInt diamonds { get; private set; }
	public ObscuredInt hearts { get; private set; }
	public ObscuredInt level { get; private set; }
	public ObscuredInt bossTrophies { get; private set; }
	public ObscuredInt xp { get; private set; }
	public ObscuredInt gameTicket { get; private set; }

	public ObscuredFloat bonusEarnRate { get; private set; }

	public ObscuredInt timePurchasedHeart { get; private set; }
	public ObscuredFloat beginnerBonus { get; private set; }

	public ObscuredInt goldRewards { get; private set; }
	public ObscuredInt diamondRewards { get; private set; }

	public ObscuredInt birdGamePlayCount {get; private set;}

	public DateTime starterPackExpireTime{get; private set;}

	/// <summary>
	/// Kept as ticks in an ObscuredLong and turned back into a DateTime by GetNextTicketTime.
	/// </summary>
	private ObscuredLong nextTicketTimeTicks;
	private LevelInfo[] allLevelInfo;

	/// <summary>
	/// Running total of play time. lastTimeElaspsedSyncTime marks the moment last added to it.
	/// </summary>
	private TimeSpan timeElapsed;
	private DateTime lastTimeElaspsedSyncTime = DateTime.UtcNow;

	private string lastAdID;

	public bool shownAccountCreationPrompt = false;

	/// <summary>
	/// Beginner bonus is 2.5 - 0.15 × level with a floor of 1. Level 1 gives 2.35, and level 10 or
	/// higher gives 1.
	/// </summary>
	float maxMultiplier = 2.5f;
	float multiplierStep = 0.15f;

	// Fractional Gold
	ObscuredFloat fractionalGold = 0;

	public bool optionPushNotifications = true;
	
	protected override void Awake() {
		base.Awake();

		// Needs the GameController singleton to exist during this Awake. Only upgrades change the
		// earn rate, so other level changes are ignored.
		Singleton<GameController>.instance.WeaponLevelChangedDelegate += (WeaponID weaponID, WeaponLevel weaponLevel) => {
			if(weaponLevel == WeaponLevel.Upgraded)
			{
				UpdateBonusEarnRate();
			}
		};

		InitializeLevelInfo();
	}

	void Start() {
		Singleton<BossController>.instance.bossDeathDelegate += HandleBossDeath;
		UpdateBonusEarnRate();
	}

	void OnApplicationPause(bool iPause)
	{
		if(iPause)
		{
		}
		else
		{
			// Resetting the sync time on resume means the interval since the last sync, including
			// the pause itself, is never added to timeElapsed.
			lastTimeElaspsedSyncTime = DateTime.UtcNow;
		}
	}

	void InitializeLevelInfo() {
		InfoDoc infoDoc = InfoDocs.GetInfoDoc("LevelInfo");
		// Each row is stored at index Level-1, so the Level column must run from 1 to the row
		// count. A value outside that range throws IndexOutOfRangeException.
		allLevelInfo = new LevelInfo[infoDoc.GetRowCount()];
		foreach (InfoDocRow infoDocRow in infoDoc) {
			allLevelInfo[infoDocRow.GetCell<int>("Level") - 1] = new LevelInfo() {
				xp = infoDocRow.GetCell<int>("XP"),
				diamondReward = infoDocRow.GetCell<int>("DiamondReward"),
				heartReward = infoDocRow.GetCell<int>("HeartReward")
			};
		}
	}

	public void HandleBossDeath(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown) {
		// 15 × nerf amount, truncated, with a minimum of 1. A nerf of 0.5 gives 7.5 → 7, and 0.05
		// gives 0.75 → 0 → 1.
		int xpGain = (int)(0.25f * 60.0f * MultiplayerController.instance.GetMultiplayerNerfAmount());
		if(xpGain < 1)
		{
			xpGain = 1;
		}
		AddXP(xpGain);
	}

	#region ISavable implementation

	public SaveDict GetSaveDict() {
		SaveDict saveDict = new SaveDict();

		saveDict.Add("level", (int)level);
		saveDict.Add("xp", (int)xp);
		saveDict.Add("gold", (int)gold);
		saveDict.Add("diamonds", (int)diamonds);
		saveDict.Add("hearts", (int)hearts);
		saveDict.Add("bossTrophies", (int)bossTrophies);
		saveDict.Add("gameTicket", (int)gameTicket);
		saveDict.Add("nextTicketTimeTicks", (long)nextTicketTimeTicks);
		saveDict.Add("timePurchasedHeart", (int)timePurchasedHeart);
		// Synced right before saving so time since the last sync is included. It is stored as
		// whole seconds, dropping the fraction.
		SyncTimeElapsed();
		saveDict.Add("timeElapsed", (int)timeElapsed.TotalSeconds);
		// Saves the current advertising ID. LoadSaveDict later compares it with the device's ID.
		saveDict.Add("lastAdID", AccountModel.GetAdvertisingID());
		saveDict.Add("shownAccountCreationPrompt", shownAccountCreationPrompt);

		saveDict.Add("goldRewards", (int)goldRewards);
		saveDict.Add("diamondRewards", (int)diamondRewards);

		saveDict.Add("birdGamePlayCount", (int)birdGamePlayCount);

		saveDict.Add("starterPackExpireTime", (DateTime)starterPackExpireTime);

		saveDict.Add("optionPushNotifications", (bool)optionPushNotifications);
		saveDict.Add("optionBloodID", Singleton<GameModel>.instance.optionBloodID);

		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict) {
		// Clamped to at least 1 so LevelUpXP's level-1 index stays valid.
		level = Mathf.Max(1, saveDict.GetValueOrDefault<int>("level", 1));
		xp = saveDict.GetValueOrDefault<int>("xp", 0);
		gold = saveDict.GetValueOrDefault<int>("gold", ServerVarsModel.startingCoin);
		diamonds = saveDict.GetValueOrDefault<int>("diamonds", ServerVarsModel.startingDiamond);
		hearts = saveDict.GetValueOrDefault<int>("hearts", ServerVarsModel.startingHeart);
		bossTrophies = saveDict.GetValueOrDefault<int>("bossTrophies", ServerVarsModel.startingTrophyCount);
		gameTicket = saveDict.GetValueOrDefault<int>("gameTicket", 0);
		nextTicketTimeTicks = saveDict.GetValueOrDefault<long>("nextTicketTimeTicks", 0);
		timePurchasedHeart = saveDict.GetValueOrDefault<int>("timePurchasedHeart", 0);
		timeElapsed = TimeSpan.FromSeconds(saveDict.GetValueOrDefault<int>("timeElapsed", 0));
		string tempLastAdID = saveDict.GetValueOrDefault<string>("lastAdID", string.Empty);
		shownAccountCreationPrompt = saveDict.GetValueOrDefault<bool>("shownAccountCreationPrompt", false);

		goldRewards = saveDict.GetValueOrDefault<int>("goldRewards", 0);
		diamondRewards = saveDict.GetValueOrDefault<int>("diamondRewards", 0);

		birdGamePlayCount = saveDict.GetValueOrDefault<int>("birdGamePlayCount", 0);

		// With no saved expiry, the starter pack window starts from the moment of this load.
		starterPackExpireTime = saveDict.GetValueOrDefault("starterPackExpireTime", DateTime.UtcNow + TimeSpan.FromHours(GHConst.STARTER_PACK_AVAILABLE_HOURS));
		if(Singleton<ServerVarsModel>.instance.needToLockPlayerOutForChangingAdID)
		{
			// Locks out only when the server flag is on and a non-empty saved ID differs from the
			// current one. An empty or missing saved ID never locks.
			if(tempLastAdID != null && tempLastAdID.Length > 0 && tempLastAdID != AccountModel.GetAdvertisingID())
			{
				Singleton<SecurityModel>.instance.LockPlayerOut();
			}
		}

		optionPushNotifications = saveDict.GetValueOrDefault<bool>("optionPushNotifications", true);
		Singleton<GameModel>.instance.optionBloodID = saveDict.GetValueOrDefault<BloodID>("optionBloodID", BloodID.Rainbow);

		// Recomputed from the loaded level. The bonus earn rate is left as it was.
		SetBeginnerBonus();
	}

	#endregion

	public void IncrementBirdGamePlayCount()
	{
		birdGamePlayCount++;
	}

	public void ClaimGoldReward(int rewardAmount)
	{
		goldRewards += rewardAmount;
		AddGold(rewardAmount);
	}

	public void ClaimDiamondReward(int rewardAmount)
	{
		diamondRewards += rewardAmount;
		AddDiamond(rewardAmount);
	}

	#region Gold
	/// <summary>
	/// Adds the carried fraction, passes the whole part to AddGold(int) and keeps the rest.
	/// Positive sums round down and others round up, so the remainder keeps the sum's sign. With a
	/// carry of 0.4 and f = 2.3, the sum is 2.7: 2 gold is added and 0.7 is kept. f = -1.5 adds -1
	/// and keeps -0.5. A carry above 1 is discarded first.
	/// </summary>
	public void AddGold(float f) {
		if(fractionalGold>1)
		{
			fractionalGold = 0;
		}

		f += fractionalGold;

		if(f > 0)
		{
			float v = Mathf.Floor(f);
			float fractionRemainder = f - v;
			fractionalGold = fractionRemainder;
			AddGold((int)v);
		}
		else
		{
			float v = Mathf.Ceil(f);
			float fractionRemainder = f - v;
			fractionalGold = fractionRemainder;
			AddGold((int)v);
		}
	}

	public void AddGold(int i) {
		gold += i;

		if (Singleton<GameController>.instance.GoldUpdatedDelegate != null) {
			Singleton<GameController>.instance.GoldUpdatedDelegate((int)gold, i);
		}
	}

	//Return true or false depends on if you have enough gold
	public bool HaveEnoughGold(int i) {
		if((int)gold >= i) {
			return true;
		}

		return false;
	}

	#endregion

	#region Diamonds

	public void AddDiamond(int i) {
		diamonds += i;
		if (Singleton<GameController>.instance.DiamondUpdatedDelegate != null) {
			Singleton<GameController>.instance.DiamondUpdatedDelegate((int)diamonds, i);
		}
	}

	//Return true or false depends on if you have enough diamonds
	//Shows the diamond funding panel if false
	public bool HaveEnoughDiamond(int diamondNeeded, bool needToShowFundingPanel, PurchaseType iPurchaseType, string itemName) {
		// On a shortfall it can open a funding panel for the gap. Needing 30 while holding 12 asks
		// for 18.
		if((int)diamonds >= diamondNeeded) {
			return true;
		}

		if(needToShowFundingPanel) {
			Singleton<PanelModel>.instance.CreateDiamondFundingPanel(diamondNeeded - (int)diamonds, iPurchaseType, itemName);
		}

		return false;
	}

	public int GetDiamondCostForCoin(int coin) {
		// Mathf.RoundToInt rounds halves to even. With a ratio of 100, 250 coins gives 2.5 → 2 and
		// 350 gives 3.5 → 4.
		return Mathf.RoundToInt((float)coin / (float)ServerVarsModel.coinDiamondRatio);
	}

	#endregion

	#region Heart
	public void AddHeart(int i) {
		hearts += i;
		if (Singleton<GameController>.instance.HeartUpdatedDelegate != null) {
			Singleton<GameController>.instance.HeartUpdatedDelegate((int)hearts, i);
		}
	}

	public bool TryUseHeart() {
		// At zero or below it returns false and raises no delegate.
		if(hearts <= 0) {
			return false;
		}

		hearts--;

		if (Singleton<GameController>.instance.HeartUpdatedDelegate != null) {
			Singleton<GameController>.instance.HeartUpdatedDelegate((int)(hearts), -1);
		}

		return true;
	}

	public int GetCoinCostForHearts() {
		// Price grows linearly with past purchases. With a base of 100 and an increment of 50,
		// after 2 purchases it is 200. The int cast drops any fraction.
		return (int)(ServerVarsModel.heartPriceBase + timePurchasedHeart * ServerVarsModel.heartPriceIncrement);
	}

	public void BuyHearts() {
		int coinCost = GetCoinCostForHearts();

		// Success charges gold, grants 5 hearts and raises the next price. Failure opens the heart
		// funding panel with the full cost and changes nothing.
		if(HaveEnoughGold(coinCost)) {
			AddGold(-coinCost);
			AddHeart(5);
			timePurchasedHeart++;
		}
		else {
			Singleton<PanelModel>.instance.CreateHeartFundingPanel(coinCost);
		}
	}

	/// <summary>
	/// Same grant as BuyHearts without charging gold. The store's price label is refreshed so it
	/// shows the higher next price.
	/// </summary>
	public void BoughtHeartsThoughPanel() {
		AddHeart(5);
		timePurchasedHeart++;

		Singleton<HUD>.instance.storePanel.GetComponent<StorePanel>().heartsPriceText.text = Singleton<PlayerModel>.instance.GetCoinCostForHearts().ToString();
	}

	#endregion

	#region Level/XP

	/// <summary>
	/// Loops, so one large gain can level several times. Rewards come from allLevelInfo[level], the
	/// row for the level being reached, so the table needs a row past the current level. Up to
	/// MAX_DROPPED_* of each reward is held back as dropped pickups for the panel, and only the
	/// rest is added directly. With a heart reward of 5 and a max of 3, 2 are added and 3 are
	/// dropped. A reward of 2 adds 0 and drops 2. These grants raise no heart or diamond delegates.
	/// </summary>
	public void AddXP(int i) {
		xp += i;

		int levelUpXP = LevelUpXP;
		bool didLevelUp = false;
		while(xp >= levelUpXP) {
			didLevelUp = true;
			xp -= levelUpXP;

			int numOfHeartReward = allLevelInfo[(int)level].heartReward;
			int numOfDiamondReward = allLevelInfo[(int)level].diamondReward;

			int numOfDroppedHeart = GHConst.MAX_DROPPED_HEART_COUNT;
			int numOfDroppedDiamond = GHConst.MAX_DROPPED_DIAMOND_COUNT;
			if (numOfHeartReward >= numOfDroppedHeart) {
				numOfHeartReward -= numOfDroppedHeart;
			}
			else {
				numOfDroppedHeart = numOfHeartReward;
				numOfHeartReward = 0;
			}
			if (numOfDiamondReward >= numOfDroppedDiamond) {
				numOfDiamondReward -= numOfDroppedDiamond;
			}
			else {
				numOfDroppedDiamond = numOfDiamondReward;
				numOfDiamondReward = 0;
			}

			hearts += numOfHeartReward;
			diamonds += numOfDiamondReward;

			// Captured before the level rises so the panel can show the old and new rates.
			float prevBonusEarnRate = bonusEarnRate;
			level = level + 1;
			levelUpXP = LevelUpXP;
			SetBeginnerBonus();
			UpdateBonusEarnRate();

			Singleton<PanelModel>.instance.CreateLevelUpPanel((int)level, prevBonusEarnRate, bonusEarnRate, numOfDiamondReward + numOfDroppedDiamond, numOfHeartReward + numOfDroppedHeart, numOfDroppedDiamond, numOfDroppedHeart);
		}

		// Raised once after all level-ups, with the XP left over toward the next level.
		if (Singleton<GameController>.instance.XPUpdatedDelegate != null) {
			Singleton<GameController>.instance.XPUpdatedDelegate((int)level, (int)xp, LevelUpXP, didLevelUp);
		}

	}

	public int LevelUpXP {
		// XP needed to leave the current level, taken from the row at index level-1.
		get { return allLevelInfo[(int)level-1].xp; }
	}

	#endregion

	#region Ticket

	public void AddGameTicket(int i) {
		gameTicket += i;
		if (Singleton<GameController>.instance.GameTicketUpdatedDelegate != null) {
			Singleton<GameController>.instance.GameTicketUpdatedDelegate((int)gameTicket);
		}
	}

	public bool HaveGameTicket() {
		if(gameTicket <= 0) {
			return false;
		}

		return true;
	}

	public void ClaimFreeTicket() {
		// Uses SecurityModel's time, not the device clock. A successful claim pushes the next
		// ticket to now + hoursPerTicket.
		if(GetNextTicketTime() > Singleton<SecurityModel>.instance.GetCurrentTimeUTC()) {
			Debug.LogError("Tried to claim ticket when time's not up.");
			return;
		}

		if(!Singleton<SecurityModel>.instance.IsSyncedToServer()) {
			Singleton<PanelModel>.instance.CreateAlertPanel("Please connect to internet to claim free ticket.", AlertPanelSize.Normal);
			return;
		}

		nextTicketTimeTicks = (Singleton<SecurityModel>.instance.GetCurrentTimeUTC() + TimeSpan.FromHours(ServerVarsModel.hoursPerTicket)).Ticks;
		AddGameTicket(1);
	}

	public DateTime GetNextTicketTime() {
		// A stored 0 gives DateTime.MinValue, so a fresh save can claim at once.
		return new DateTime(nextTicketTimeTicks);
	}

	#endregion

	#region BonusEarnRate
	void UpdateBonusEarnRate() {
		// One percent per level plus one per upgraded weapon. Level 4 with 3 upgrades gives 0.07.
		bonusEarnRate = ((int)level + Singleton<WeaponModel>.instance.GetNumberOfUpgradedWeapons()) * 0.01f;
	}
	#endregion

	#region BossTrophy
	public void AddBossTrophy() {
		bossTrophies += 1;
		if (Singleton<GameController>.instance.BossTrophyUpdatedDelegate != null) {
			Singleton<GameController>.instance.BossTrophyUpdatedDelegate((int)bossTrophies, 1);
		}
	}
	#endregion

	#region TimeElapsed
	void SyncTimeElapsed() {
		// Uses the device clock, not SecurityModel's time.
		timeElapsed += (DateTime.UtcNow - lastTimeElaspsedSyncTime);
		lastTimeElaspsedSyncTime = DateTime.UtcNow;
	}

	public TimeSpan GetTimeElapsed() {
		SyncTimeElapsed();
		return timeElapsed;
	}
	#endregion

	#region BeginnerBonus

	void SetBeginnerBonus()
	{
		beginnerBonus = maxMultiplier - multiplierStep * (int)level;
		if(beginnerBonus < 1)
		{
			beginnerBonus = 1;
		}
	}

	#endregion
}

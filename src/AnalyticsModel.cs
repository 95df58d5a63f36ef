/*
 * Sends gameplay and purchase analytics to GameAnalytics and, for a sampled share of players, to
 * Swrve. The Swrve choice is made once per save: LoadSaveDict rolls it on the first load,
 * GetSaveDict persists it, and TryInitSwrve starts the SDK only when allowed. Every Swrve call
 * checks both canDoSwr and swrveInitialized, so events logged before initialization reach
 * GameAnalytics only. Start subscribes to resource and weapon events from GameController and
 * WeaponModel and pushes player attributes every minute.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsModel : Singleton<AnalyticsModel>, ISavable
{
	/// <summary>
	/// Whether this player is in the Swrve sample; persisted along with canDoSwrIsSet.
	/// </summary>
	private bool canDoSwr = false;
	/// <summary>
	/// Records that the sample roll has happened, so it is made only once per save.
	/// </summary>
	private bool canDoSwrIsSet = false;
	/// <summary>
	/// Runtime only and not saved, so Swrve is started again on each launch.
	/// </summary>
	private bool swrveInitialized = false;

	// Use this for initialization
	void Start ()
	{
		// LoadSaveDict may also start Swrve; the swrveInitialized check in TryInitSwrve keeps this
		// delayed call from starting it twice.
		Invoke("TryInitSwrve",2f);
		// Attributes are first sent after 3 seconds, then every 60 seconds.
		InvokeRepeating("UpdatePlayerAttribute",3,60);
		GameController.instance.GoldUpdatedDelegate += GoldUpdatedHandler;
		GameController.instance.DiamondUpdatedDelegate += DiamondUpdatedHandler;
		GameController.instance.HeartUpdatedDelegate += HeartUpdatedHandler;
		GameController.instance.BossTrophyUpdatedDelegate += BossTrophyUpdatedHandler;
		WeaponModel.instance.gotNewWeaponDelegate += GotNewWeaponHandler;
		WeaponModel.weaponPartCountChangedDelegate += WeaponPartCountChangedHandler;
        if(GameModel.isTestMode){
            Invoke("TestGASoon",2);
        }

	}

	// Update is called once per frame
	void Update ()
	{
    }

    public SaveDict GetSaveDict()
    {
        SaveDict saveDict = new SaveDict();
        saveDict.Add("canDoSwr", canDoSwr);
        saveDict.Add("canDoSwrIsSet", canDoSwrIsSet);
        return saveDict;
    }

    public void LoadSaveDict(SaveDict saveDict)
    {
        // On the first load the key is missing and defaults to false, which triggers the roll.
        canDoSwrIsSet = saveDict.GetValueOrDefault<bool>("canDoSwrIsSet",false);

        if (!canDoSwrIsSet)
        {
            Debug.Log("GH: Never set canDoSwrve. Setting...");

            var randomValue = UnityEngine.Random.value;
            // Dev builds always join the sample; others join with probability swrvePercentage,
            // e.g. 0.1 means one player in ten. A failed roll is also final, because canDoSwrIsSet
            // is set either way.
            if (GameModel.instance.isDev || randomValue < ServerVarsModel.swrvePercentage)
            {
                canDoSwr = true;
                TryInitSwrve();
            }
            canDoSwrIsSet = true;
            Debug.Log("GH: canDoSwr:" + canDoSwr + ". randNum:" + randomValue);
        }else{
            canDoSwr = saveDict.GetValueOrDefault<bool>("canDoSwr",false);
        }
    }

    public bool CanDoSwrve(){
        return canDoSwr;
    }
		
	public void UpdatePlayerAttribute ()
	{
		PlayerModel player = PlayerModel.instance;
		if (player == null)
		{
			return;
		}
		IAPModel iapModel = IAPModel.instance;
		if (canDoSwr && swrveInitialized)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			// Swrve attributes are strings, so each number is converted by concatenating it with
			// string.Empty.
			attributes.Add("gold", player.gold + string.Empty);
			attributes.Add("diamonds", player.diamonds + string.Empty);
			attributes.Add("hearts", player.hearts + string.Empty);
			attributes.Add("level", player.level + string.Empty);
			attributes.Add("bossTrophies", player.bossTrophies + string.Empty);
			attributes.Add("xp", player.xp + string.Empty);
			attributes.Add("gameTicket", player.gameTicket + string.Empty);
			attributes.Add("bonusEarnRate", player.bonusEarnRate + string.Empty);
			attributes.Add("bossKills", BossModel.instance.bossKills + string.Empty);
			attributes.Add("minutesPlayed", GetMinutesPlayed());
			attributes.Add("weaponCount", WeaponModel.instance.numUnlockedWeapon + string.Empty);
			attributes.Add("iapPurchaseCount", iapModel.iapPurchaseCount + string.Empty);
			attributes.Add("iapSpendingInUSD", iapModel.iapSpendingInUSD + string.Empty);
            attributes.Add("appVersion", GameModel.appVersion);
            attributes.Add("isDev", GameModel.instance.isDev+string.Empty);
			SwrveComponent.Instance.SDK.UserUpdate(attributes);
		}
	}
	
	public void LogIAP (IAPItem iIapItem, string receipt, string signature, PurchaseType purchaseType, string itemName) {
        if (canDoSwr && swrveInitialized)
        {

            // Swrve receives one unit of the item at its default USD price, with the diamond
            // amount as the reward.
            IapRewards rewards = new IapRewards(ResourceType.Diamond + string.Empty, IAPModel.GetIAPAmount(iIapItem));
			SwrveComponent.Instance.SDK.Iap(1, iIapItem + string.Empty, (double)IAPModel.GetDefaultIAPPriceInUSD(iIapItem), "USD", rewards);
		}
        // GameAnalytics takes the amount in cents, so 2.50 becomes 250; any fraction of a cent is
        // cut off by the int cast.
        GameAnalytics.NewBusinessEvent ("USD", (int)(IAPModel.GetDefaultIAPPriceInUSD (iIapItem) * 100), "Diamonds", iIapItem + string.Empty, "Bank");
        // Builds names such as IAP.Conversion.<purchaseType>.<itemName>, leaving out the item part
        // when itemName is null or empty.
        string eventString = "IAP.Conversion" + "." + purchaseType;
        if (itemName != null && itemName.Length > 0) {
            eventString = eventString +  "." + itemName;
        }
        LogEvent (eventString);
	}

	string GetMinutesPlayed()
	{
		return (int)PlayerModel.instance.GetTimeElapsed().TotalMinutes+string.Empty;
	}
	public void LogTutorialStart () {
        Dictionary<string, string> eventArgs = new Dictionary<string, string>();
		eventArgs.Add("Time", "" + GetMinutesPlayed());
		LogEvent ("Tutorial.Start", eventArgs);
	}
	public void LogTutorialFinished (string tutorialID) {
        Dictionary<string, string> eventArgs = new Dictionary<string, string>();
		eventArgs.Add("Time", "" + GetMinutesPlayed());
		LogEvent ("Tutorial.Finished." + tutorialID, eventArgs);
	}
	void GoldUpdatedHandler (int total, int increment)
    {
        // Only the increment is logged, not the total; LogResourceGain forwards it to
        // GameAnalytics only when it is positive.
        LogResourceGain(ResourceType.Coin, increment);
    }
    void DiamondUpdatedHandler (int total, int increment)
    {
        LogResourceGain(ResourceType.Diamond, increment);
    }
    void HeartUpdatedHandler (int total, int increment)
    {
        LogResourceGain(ResourceType.Heart, increment);
    }
	void BossTrophyUpdatedHandler (int total, int increment)
    {
		// The trophy total, not the increment, names both events: a total of 3 logs
		// BossTrophy.Received.3 and progression step boss3.
		LogEvent ("BossTrophy.Received." + total);
        GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "boss" + total);

    }
	void GotNewWeaponHandler(WeaponID weaponID) {
		if (WeaponModel.instance.GetWeaponInfo (weaponID).RequireAssembly) {
			LogEvent ("Weapon.Unique.Unlocked");
		} else {
			LogEvent ("Weapon.Coin.Unlocked");
		}
	LogEvent ("Weapon.Received." + weaponID);
	}
	void WeaponPartCountChangedHandler(WeaponPartID iWeaponPartID, int iCount, int iOffset) {
        // The sign of the offset chooses received or spent; an offset of zero logs nothing.
        if (iOffset > 0)
        {
			LogEvent ("WeaponPart.Received");
			LogEvent ("WeaponPart.Received."+ iWeaponPartID);
        }
        else if (iOffset < 0)
        {
			LogEvent ("WeaponPart.Spent");
			LogEvent ("WeaponPart.Spent." + iWeaponPartID);

        }
	}
	
	public void LogResourceGain (ResourceType currency, double amount) {
        if (canDoSwr && swrveInitialized)
        {
            SwrveComponent.Instance.SDK.CurrencyGiven(currency + string.Empty, (double)amount);
		}
        if (amount > 0) {
            GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, currency + string.Empty, (float) amount, string.Empty, string.Empty);
        }
	}
	public void LogPurchaseItem (string itemName, ResourceType currency, int cost, int quantity = 1)
	{
		if (canDoSwr && swrveInitialized)
        {
			SwrveComponent.Instance.SDK.Purchase(itemName, currency+string.Empty, cost, quantity);
		}
		// Spending is logged to GameAnalytics as a sink with item type MISC; the quantity goes
		// only to Swrve.
		GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, currency + string.Empty, cost, "MISC", itemName);
	}

    public void LogFairyShown() {
        LogEvent("Fairy.Shown");
    }

    public void LogFairyClicked() {
        LogEvent("Fairy.Clicked");
    }

	public void LogFairyVideoShown() {
		LogEvent("FairyVideo.Shown");
	}
	
	public void LogFairyVideoAccepted() {
		LogEvent("FairyVideo.Accepted");
	}

    public void LogEvent(string iEvent, Dictionary<string, string> iPayLoad = null)
    {
        if (canDoSwr && swrveInitialized)
        {
            if (iPayLoad == null)
            {
                SwrveComponent.Instance.SDK.NamedEvent(iEvent, null);
            }
            else
            {
                SwrveComponent.Instance.SDK.NamedEvent(iEvent, iPayLoad);
            }
        }
		// GameAnalytics uses colons to separate event hierarchy levels, so Fairy.Shown becomes
		// Fairy:Shown. The payload is sent only to Swrve.
		string GAEvent = iEvent.Replace( ".", ":" );
		GameAnalytics.NewDesignEvent (GAEvent);
    }
    #region Get Sdk keys
    /// <summary>
    /// Guarded by swrveInitialized so the Start timer and LoadSaveDict cannot both initialize
    /// Swrve.
    /// </summary>
    void TryInitSwrve()
    {
        if (canDoSwr)
        {
            if (!swrveInitialized)
            {
                Debug.Log("GH: initing swrve:" + GetSwrveGameID());
                SwrveComponent.Instance.Init();
                swrveInitialized = true;
            }
        }
        else
        {
            Debug.Log("GH: not initing swrve because canDoSwr == false");
        }
    }

    public int GetSwrveGameID()
    {
        int gameId = 0;
        if(!GameModel.instance.isDev){
            gameId = 0;
        }
        return gameId;
    }

    public string GetSwrveApiKey()
    {
        // Dev builds get the dev key, others the release key; the GameAnalytics key and secret
        // getters below choose the same way.
        string swrveKey = "YOUR_SWRVE_DEV_API_KEY";
        if(!GameModel.instance.isDev){
            swrveKey = "YOUR_SWRVE_API_KEY";
        }
        return swrveKey;
    }

    public string GetGameAnalyticsKey()
    {
        var gameAnalyticsKey = "YOUR_GAMEANALYTICS_DEV_KEY";
        if (!GameModel.instance.isDev)
        {
            gameAnalyticsKey = "YOUR_GAMEANALYTICS_KEY";
        }
        return gameAnalyticsKey;
    }

    public string GetGameAnalyticsSecret()
    {
        var gameAnalyticsSecret = "YOUR_GAMEANALYTICS_DEV_SECRET";
        if (!GameModel.instance.isDev)
        {
            gameAnalyticsSecret = "YOUR_GAMEANALYTICS_SECRET";
        }
        return gameAnalyticsSecret;
    }
    void TestGASoon()
    {
        var analyticEvent = "TestEvent.";
        const bool isAndroidDevice = true;
        if (isAndroidDevice)
        {
            analyticEvent += "ANDROID_DEVICE";
        }
        else
        {
            analyticEvent += "ANDROID_EDITOR";
        }
        GameAnalytics.NewDesignEvent(analyticEvent);
    }
    #endregion
}

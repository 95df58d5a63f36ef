/*
 * Runs the game's ad and reward integrations: Heyzap rewarded videos and interstitials, Kiip
 * rewards, a Tapjoy offerwall, Fiksu attribution logging and opening the store page for rating.
 * Start initializes Heyzap with automatic fetching turned off, so ads are fetched by this class's
 * explicit Fetch calls. A show requested before an ad is ready is remembered in a flag, and the
 * display listener shows the ad once it reports "available". Boss kills reported by GameController
 * may trigger an interstitial or a Kiip moment, rate-limited by lastAdsShownTime. Tapjoy balances
 * are checked five seconds after resuming or after a Tapjoy view closes, and any positive balance
 * is spent and turned into diamonds.
 */
using UnityEngine;
using System.Collections;
using System;
using GameAnalyticsSDK;
using System.Collections.Generic;
using TapjoyUnity;

public class AdsModel : Singleton<AdsModel>, ISavable
{

    #region Heyzap properties
    string TAG_FAIRY = "fairy";
    string TAG_DEFAULT = "default";
    string currentTag = "default"; 

    /// <summary>
    /// Pending-show flags. Each is set when a show is requested while no ad is cached, and cleared
    /// by the matching listener when the fetched ad reports "available", so each request shows at
    /// most one ad.
    /// </summary>
    bool showVideoAfterFetched = false;
    bool showIntAfterFetched = false;
    #endregion

    /// <summary>
    /// Called by the video listener when a rewarded video reports a complete result. Assigning it
    /// with = replaces any handler set before.
    /// </summary>
    public Action VideoWatchedDelegate;
    /// <summary>
    /// Time of the last boss-kill ad or Kiip moment. It starts at DateTime.MinValue so the first
    /// gap check passes, and it is not saved, so the gap restarts on every launch.
    /// </summary>
    DateTime lastAdsShownTime;
	// Use this for initialization
	void Start ()
    {
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
		// Registers the SDK and game callbacks; OnDestroy removes the Kiip, boss and Tapjoy ones
		// again.
		AddDelegates();
        if (GameModel.isTestMode)
        {
            Debug.Log("ad id:"+ GHPlugin.GetAdvertisingID());
        }
        // Kiip's reward UI starts in landscape-left with auto-rotation allowed.
        Kiip.instance.interfaceOrientation = DeviceOrientation.LandscapeLeft;
        Kiip.instance.shouldAutoRotate = true;
        lastAdsShownTime = DateTime.MinValue;
	}
	
	void Update ()
    {
	}

	void OnApplicationPause(bool pause)
    {
        //attempt to get tapjoy balance whenever we enter the app
		if (pause)
        {
		}
        else
        {
			// Waits five seconds before querying the Tapjoy balance on resume. Invoke finds the
			// method by its name string, so renaming CheckTapjoyBalance would stop this call
			// without a compile error.
			Invoke("CheckTapjoyBalance",5);
		}
	}
		
	void OnDestroy()
    {
        RemoveDelegates();
	}
		
	/// <summary>
	/// Nothing from this class is persisted: the dictionary is returned empty and LoadSaveDict
	/// ignores its input.
	/// </summary>
	public SaveDict GetSaveDict ()
	{
		SaveDict saveDict = new SaveDict();
        return saveDict;
    }

    public void LoadSaveDict(SaveDict saveDict)
    {
    }

		
	
	void AddDelegates()
    {
        // Heyzap reports each state change as a string; in this listener only "available" and
        // "incentivized_result_complete" lead to any action.
        Heyzap.HZIncentivizedAd.AdDisplayListener videoListener = delegate(string adState, string adTag) {

            if (GameModel.isTestMode)
            {
                Debug.Log("GH: HeyZap:" + adTag + "-" + adState);
            }
            if (adState.Equals("show")) { }
            if (adState.Equals("hide")) { }
            if (adState.Equals("click")) { }
            if (adState.Equals("failed")) { }
            if (adState.Equals("available"))
            {
                if (showVideoAfterFetched)
                {
                    // Cleared before Show so a second "available" event cannot show the same
                    // request twice.
                    showVideoAfterFetched = false;
                    Heyzap.HZIncentivizedAd.Show();
                }
            }
            if (adState.Equals("fetch_failed"))
            {

            }
            if (adState.Equals("incentivized_result_complete"))
            {
                // Runs once per completed rewarded video; if no handler is assigned, the
                // completion has no effect.
                if (VideoWatchedDelegate != null)
                {
                    VideoWatchedDelegate();
                }
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {

            }

        };

        // Interstitial listener; only "available" acts here, showing an interstitial if one was
        // requested before it was ready.
        Heyzap.HZInterstitialAd.AdDisplayListener intListener = delegate(string adState, string adTag) {

            if (GameModel.isTestMode)
            {
                Debug.Log("GH: HeyZap:" + adTag + "-" + adState);
            }
            if (adState.Equals("show")) { }
            if (adState.Equals("hide")) { }
            if (adState.Equals("click")) { }
            if (adState.Equals("failed")) { }
            if (adState.Equals("available"))
            {
                if (showIntAfterFetched)
                {
                    showIntAfterFetched = false;
                    Heyzap.HZInterstitialAd.Show();
                }
            }
            if (adState.Equals("fetch_failed"))
            {

            }
            if (adState.Equals("incentivized_result_complete"))
            {
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {

            }

        };
        Heyzap.HZIncentivizedAd.SetDisplayListener(videoListener);
        Heyzap.HZInterstitialAd.SetDisplayListener(intListener);


        //kiip delegates
        Kiip.onContentEvent += new Action<Kiip.Content>(onKiipContentEvent);

        //bossModel delegates
        GameController.instance.BossKilledDelegate += BossKilledHandler;

        //tapjoy delegates
        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnViewDidClose += HandleViewDidClose;

    }

	/// <summary>
	/// Unsubscribes the Kiip, boss-kill and Tapjoy handlers. Removing the new Kiip Action works
	/// because delegates wrapping the same instance method compare equal.
	/// </summary>
	void RemoveDelegates()
    {
        //kiip delegates
        Kiip.onContentEvent -= new Action<Kiip.Content>(onKiipContentEvent);

        //bossModel delegates
        GameController.instance.BossKilledDelegate -= BossKilledHandler;

        //tapjoy delegates
        Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnViewDidClose -= HandleViewDidClose;
	}
        

    /// <summary>
    /// Fetches a rewarded video without showing it, so a later ShowFairyVideo can show it at once.
    /// </summary>
    public void FetchFairyVideo()
    {
        currentTag = TAG_FAIRY;
        Heyzap.HZIncentivizedAd.Fetch();
    }


    public void ShowFairyVideo()
    {
        // If no video is cached, the request is remembered and a fetch started; the video then
        // appears from the listener when "available" fires, which can be well after this call
        // returns.
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.Show();
        }
        else
        {
            showVideoAfterFetched = true;
            currentTag = TAG_FAIRY;
            Heyzap.HZIncentivizedAd.Fetch();
        }
    }

    public void ShowInterstitial()
    {
        if (Heyzap.HZInterstitialAd.IsAvailable())
        {
            Heyzap.HZInterstitialAd.Show();
        }
        else
        {
            showIntAfterFetched = true;
            Heyzap.HZInterstitialAd.Fetch();
        }
    }

    public void ShowRateGamePage()
    {
        string RATE_URL = GetRateGameURL();
        if (GameModel.isTestMode) { Debug.Log("Opening Rate game page:" + RATE_URL); }
        Application.OpenURL(RATE_URL);
    }

    string GetRateGameURL()
    {
        string rateGameUrl = string.Empty;
        var appID = GetAppID();
        if (!GameModel.isAmazonAppStore)
        {
            rateGameUrl = "market://details?id=" + appID;
        }
        else
        {
            rateGameUrl = "amzn://apps/android?p=" + appID;
        }
        return rateGameUrl;
    }
    string GetAppID()
    {
        string appID = "YOUR_APP_STORE_ID";
        if (GameModel.isAmazonAppStore)
        {
            appID = "com.gartatro.taptitans";
        }
        else
        {
            appID = "com.gartatro.taptitans";
        }
        return appID;
    }

    /// <summary>
    /// Diamonds are added at once; the alert only reports them. With quantity 5 the text is the
    /// localized DIAMOND_REWARD prefix, a space, the localized DIAMOND word and " x 5".
    /// </summary>
    public void RewardDiamonds(int quantity, bool showPanel)
    {
        PlayerModel.instance.AddDiamond(quantity);
        if (showPanel)
        {

            string reward = LocalizationModel.instance.GetLocalizedString("DIAMOND_REWARD");
            string prefix = reward;
            reward = prefix + " " + LocalizationModel.instance.GetLocalizedString("DIAMOND") + " x " + quantity;
            PanelModel.instance.CreateAlertPanel(reward, AlertPanelSize.Normal);
        }


    }


    #region bossModel handlers
    /// <summary>
    /// Decides whether a boss kill shows an ad. It returns early during battle or finisher
    /// sequences, acts only for players IAPModel reports as cheap, and requires more than
    /// minAdShownGapMinutes since the last ad.
    /// </summary>
    void BossKilledHandler(BossID bossID)
    {
        if (BossBattleController.instance.isDoingBattleSequence || FinisherController.instance.isDoingFinisherSequence)
        {
            return;
        }

        if (IAPModel.instance.IsPlayerCheap())
        {

            if (FinisherController.instance.isDoingFinisherSequence)
            {
                return;
            }

            //only show if its passing the gap time
            if ((GameController.instance.GetCurrentTimeUTC() - lastAdsShownTime).TotalMinutes > ServerVarsModel.minAdShownGapMinutes)
            {
                // Two separate random draws. The interstitial wins with probability
                // bossDeathAdsChance, and only if that draw fails does Kiip get its chance, so
                // Kiip's overall rate is (1 - bossDeathAdsChance) * kiipChance; 0.3 and 0.5 give
                // 0.35. The timestamp moves only when something is chosen.
                if (UnityEngine.Random.value < ServerVarsModel.bossDeathAdsChance)
                {
                    lastAdsShownTime = GameController.instance.GetCurrentTimeUTC();
                    ShowInterstitial();
                }
                else if (UnityEngine.Random.value < ServerVarsModel.kiipChance)
                {
                    lastAdsShownTime = GameController.instance.GetCurrentTimeUTC();
                    SubmitKiipMoment();
                }
            }
        }


    }
    #endregion

    #region kiip stuff
    public void SubmitKiipMoment()
    {
        Kiip.saveMoment("boss_kill");
    }

    /// <summary>
    /// Only non-null Kiip content with a positive quantity pays out diamonds.
    /// </summary>
    void onKiipContentEvent(Kiip.Content content)
    {
        if (content != null && content.quantity > 0)
        {
            StartCoroutine(RewardKiipDiamondsSoon(content.quantity));
        }
    }
    /// <summary>
    /// Waits three seconds of scaled game time before granting. The coroutine runs on this object,
    /// so destroying or disabling it before then drops the reward.
    /// </summary>
    IEnumerator RewardKiipDiamondsSoon(int quantity)
    {
        yield return new WaitForSeconds(3f);
        RewardDiamonds(quantity, true);
    }
    #endregion

    #region Tapjoy stuff
    /// <summary>
    /// When Tapjoy is not connected, this call only starts connecting and shows nothing, so the
    /// offerwall needs another call after the connection is made.
    /// </summary>
    public void ShowTapjoyOfferwall()
    {
        if (!Tapjoy.IsConnected)
            Tapjoy.Connect();
        else
            Tapjoy.ShowOffers();
    }

    public void CheckTapjoyBalance()
    {
        if (!Tapjoy.IsConnected)
            Tapjoy.Connect();
        else
            Tapjoy.GetCurrencyBalance();
    }
    
    /// <summary>
    /// After a Tapjoy view closes, the balance is checked again five seconds later to pick up
    /// currency earned there.
    /// </summary>
    public void HandleViewDidClose(int viewType)
    {
        Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
        Invoke("CheckTapjoyBalance",5);
    }
    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("GH: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
    }
    /// <summary>
    /// Turns the whole Tapjoy balance into diamonds one for one: it asks Tapjoy to spend the full
    /// balance and credits the same count locally, so a balance of 40 gives 40 diamonds. A zero or
    /// negative balance does nothing.
    /// </summary>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("GH: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        var currencyToReward = balance;
        if (currencyToReward > 0)
        {
            Tapjoy.SpendCurrency(balance);
            RewardAdsDiamonds(currencyToReward);
        }
    }

    void RewardAdsDiamonds(int count)
    {
        PlayerModel.instance.AddDiamond(count);
        string message = LocalizationModel.instance.GetLocalizedString("REWARD_MESSAGE_DIAMONDS");
        // The localized message holds a [XXX] placeholder that is replaced with the diamond count.
        message = GHTool.ReplaceStringInString(message, "[XXX]", "" + count);
        PanelModel.instance.CreateAlertPanel(message, AlertPanelSize.Normal);
    }
    #endregion

    #region Fiksu Stuff
    public void LogAccountRegistered(string clientID)
    {
        // Registration is reported as the first Fiksu registration event, and then the client id
        // is set.
        Fiksu.UploadRegistration(Fiksu.FiksuRegistrationEvent.EVENT1);
        Fiksu.SetClientID(clientID);

    }

    public void LogIAPPurchased(double price)
    {
        // Purchase prices are reported in USD.
        Fiksu.UploadPurchase(Fiksu.FiksuPurchaseEvent.EVENT1, price, "USD");

    }
    #endregion

}

/*
 * Spawns fairies at random intervals and turns a reward roll into either an instant payout or a
 * timed bonus. ActivateRandomFairyPowerUp makes a weighted pick from the FairyModel table. Instant
 * rewards are dropped on the stage. Timed ones set the public bonus properties and record an
 * expiry in activePowerUps, which Update sweeps every half second to restore neutral values.
 * Bonuses flagged as video go through an ad panel, where ConfirmedViewAd, CancelViewAd and
 * FairyAdsPanelVideoButtonPressed decide when the pending reward is granted or dropped. Ad
 * callbacks and the server time-sync event decide whether video bonuses may be offered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FairyController : Singleton<FairyController>
{
	public GameObject fairyPrefab;
	public float increseDamageBonus { get; private set; }
	public float decreaseCooldownBonus { get; private set; }
	public float increseDamageCategoryBonus { get; private set; }
	public float decreaseReviveTimeBonus { get; private set; }
	public float coinBossHitBonus { get; private set; }
	/// <summary>
	/// Maps each timed bonus ID to the UTC time it expires. An ID present here counts as active, so
	/// the random pick skips it and GetFairyBonusMagnitudeByCategory depends on it. Instant rewards
	/// are never stored.
	/// </summary>
	private Dictionary<FairyBonusID, System.DateTime> activePowerUps = new Dictionary<FairyBonusID, System.DateTime>(GHComparers.FairyBonusIDComparer);
	/// <summary>
	/// Set from the server time-sync callback and cleared by HandleNoMoreVideo; while false, video
	/// bonuses are left out of the random pick.
	/// </summary>
	public bool canShowVideos;
	
	/// <summary>
	/// Weapon category boosted by the IncreaseDamageCategory bonus, chosen again at random each
	/// time that bonus activates.
	/// </summary>
	private WeaponCategory bonusCategory = WeaponCategory.Animal;
	/// <summary>
	/// Video bonus waiting on the ad panel. It is set to null once granted or cancelled, so the
	/// reward is given at most once.
	/// </summary>
	private FairyBonusInfo videoFairyPowerUp;
	private FairyVideoPanel currentFairyAdPanelScript;
	private float updateTimer = 0.0f;
	/// <summary>
	/// Expiry is polled on this interval rather than every frame, so a bonus can stay in force up
	/// to about half a second past its expiry time.
	/// </summary>
	private float updateTime = 0.5f;
	/// <summary>
	/// Makes sure FetchFairyVideo is requested only the first time a video bonus is offered.
	/// </summary>
	private bool videosFetched = false;
	/// <summary>
	/// Keeps CancelViewAd from closing the ad panel until SetCanCloseFairyPanelSoon sets it, 1.5
	/// seconds after the panel opens.
	/// </summary>
	private bool canCloseFairyPanel;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(FairyMoveManager());
		Singleton<SecurityModel>.instance.syncedServerTimeDelegate += ServerSyncedHandler;
		
		// Multiplier bonuses start at the neutral value 1 and the additive coin bonus at 0.
		// DeactivateFairyPowerUp restores these same values.
		increseDamageBonus = 1.0f;
		decreaseCooldownBonus = 1.0f;
		increseDamageCategoryBonus = 1.0f;
		decreaseReviveTimeBonus = 1.0f;
		coinBossHitBonus = 0f;		
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateTimer += Time.deltaTime;
		if (updateTimer > updateTime)
		{
			CheckActivePowerUps();
			updateTimer = 0;
		}
	}
	
	/// <summary>
	/// Runs for the object's lifetime. Each pass waits a random interval between the
	/// server-provided bounds, then spawns a fairy only if a game is in progress and the player has
	/// reached the unlock level; otherwise that interval passes with no fairy.
	/// </summary>
	IEnumerator FairyMoveManager()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(ServerVarsModel.minFairySeconds, ServerVarsModel.maxFairySeconds));
			
			if (Singleton<GameController>.instance.currentGameState == GameState.PlayingGame && Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_UNLOCK_FAIRY)
			{
				CreateAndMoveFairy(FairyType.Normal);
			}
		}
	}

	/// <summary>
	/// Places the fairy just above a top corner of the orthographic camera view, with equal odds
	/// for either side; e.g. size 5 and aspect 1.6 give (8, 7) or (-8, 7). FairyScript.MoveInFairy
	/// reads this position to choose its side and hover height.
	/// </summary>
	void CreateAndMoveFairy(FairyType fairyType)
	{
		GameObject newFairy = (GameObject)Instantiate(fairyPrefab);
		if (newFairy != null)
		{
			FairyScript fairyScript = newFairy.GetComponent<FairyScript>();
			if (fairyScript != null)
			{
				float cameraHeight = Camera.main.orthographicSize;
				float cameraWidth = Camera.main.aspect * cameraHeight;

				Vector3 fairyStartPosition = new Vector3(cameraWidth, cameraHeight+2);
				if (Random.value > 0.5f)
				{
					fairyStartPosition.x *= -1f;
				}
				
				newFairy.transform.position = fairyStartPosition;
				
				fairyScript.MoveInFairy(fairyType);
			}
		}
		
		Singleton<AnalyticsModel>.instance.LogFairyShown();
	}
	
	public void TestFairy()
	{
		CreateAndMoveFairy(FairyType.Normal);
	}
	
	/// <summary>
	/// Weighted random pick. Each eligible entry's chance is added to a running total, and the
	/// first entry whose total exceeds the roll wins, provided it is not already active. Example
	/// with videos on and chances Coins 0.5, IncreaseDamage 0.3 and a video bonus 0.2, enumerated
	/// in that order: a roll of 0.6 passes Coins (0.5) and stops at IncreaseDamage (0.8). If
	/// IncreaseDamage were active, the walk would continue and the video bonus (1.0) would win.
	/// Video bonuses open an ad panel instead of applying at once. The position is where instant
	/// rewards drop.
	/// </summary>
	public void ActivateRandomFairyPowerUp(Vector3 position, bool goldDiamondFairy = false)
	{
		Dictionary<FairyBonusID, FairyBonusInfo> allFairyPowerInfo = Singleton<FairyModel>.instance.allFairyInfo;
		if (allFairyPowerInfo == null)
		{
			return;
		}
		
		FairyBonusInfo randomFairyPowerUp = null;
		
		double randomFairyPercent = Random.Range(0f, 1f);
		
		// Fairy Movie is from level 8 and up - make sure there are no videos options for lower levels
		bool videosOff = Singleton<GameModel>.instance.showVideoAdds == false || canShowVideos == false || Singleton<PlayerModel>.instance.level < 8;
		if (videosOff)
		{
			// Caclulate the total chance without the Fairy Video
			double chanceForPowerUpWithoutVideo = 0;
			foreach(KeyValuePair<FairyBonusID, FairyBonusInfo> entry in allFairyPowerInfo)
			{
				if (entry.Value != null && entry.Value.movie == false)
				{
					chanceForPowerUpWithoutVideo += entry.Value.chance;
				}
			}
			// When videos are off, the roll is scaled to the non-video total, and the walk below
			// skips video entries.
			randomFairyPercent = Random.Range(0f, (float)chanceForPowerUpWithoutVideo);
		}
		
		double lowBoundry = 0;
		foreach(KeyValuePair<FairyBonusID, FairyBonusInfo> entry in allFairyPowerInfo)
		{ 
			if (entry.Value != null && (videosOff == false || entry.Value.movie == false))
			{
				lowBoundry += entry.Value.chance;
				if (lowBoundry > randomFairyPercent && activePowerUps.ContainsKey(entry.Key) == false)
				{
					randomFairyPowerUp = entry.Value;
					break;
				}
			}
		}
		
		// Reached when the roll lands beyond the eligible total or every hit was already active.
		// Coins works as the fallback because it is never stored as active.
		if (randomFairyPowerUp == null && allFairyPowerInfo.ContainsKey(FairyBonusID.Coins))
		{
			randomFairyPowerUp = allFairyPowerInfo[FairyBonusID.Coins];
		}
		
		if (randomFairyPowerUp != null)
		{
			if (randomFairyPowerUp.movie == true)
			{
				videoFairyPowerUp = randomFairyPowerUp;
				
				// Destroy existing fairy ad panel
				if (currentFairyAdPanelScript != null)
				{
					currentFairyAdPanelScript.Destroy();
				}
				
				if (videosFetched == false)
				{
					Singleton<AdsModel>.instance.FetchFairyVideo();
					videosFetched = true;
				}
				currentFairyAdPanelScript = Singleton<PanelModel>.instance.CreateFairyVideoPanel(randomFairyPowerUp);
				// The panel stays open after button presses; ConfirmedViewAd, CancelViewAd and
				// FairyAdsPanelVideoButtonPressed decide when to close it.
				currentFairyAdPanelScript.pressButtonDestroyPanel = false;
				currentFairyAdPanelScript.bigCloseButtonNeedToDestroyPanel = false;
				currentFairyAdPanelScript.yesButtonDelegate += ConfirmedViewAd;
				currentFairyAdPanelScript.closeButtonDelegate += CancelViewAd;
				Singleton<AnalyticsModel>.instance.LogFairyVideoShown();
				
				// The close button stays inert for 1.5 seconds after the panel appears; see
				// CancelViewAd.
				canCloseFairyPanel = false;
				StartCoroutine(SetCanCloseFairyPanelSoon());
			}
			else
			{
				ActivateFairyPowerUp(randomFairyPowerUp, position);
			}
		}
	}
	
	/// <summary>
	/// Coins, diamonds, hearts and the pirate ship ticket pay out immediately. Every other ID
	/// records an expiry and sets its bonus property to the table magnitude, which stays in force
	/// until CheckActivePowerUps sees the expiry pass.
	/// </summary>
	private void ActivateFairyPowerUp(FairyBonusInfo fairyPowerUp, Vector3 position)
	{
		Singleton<NotificationModel>.instance.CreateFairyNotification(fairyPowerUp);
		
		// Coins and Diamonds don't have a time limit, so we're not going to add it to the active power up list, we'll just reward the player here
		if (fairyPowerUp.fairyBonusID == FairyBonusID.Coins)
		{
			Singleton<StageController>.instance.DropCoins((int)fairyPowerUp.magnitude, position);
		}
		else if (fairyPowerUp.fairyBonusID == FairyBonusID.Diamonds || fairyPowerUp.fairyBonusID == FairyBonusID.DiamondsPlus)
		{
			Singleton<StageController>.instance.DropDiamonds((int)fairyPowerUp.magnitude, position, false);
		}
		else if (fairyPowerUp.fairyBonusID == FairyBonusID.Hearts)
		{
			Singleton<StageController>.instance.DropHearts((int)fairyPowerUp.magnitude, position, false);
		}
		else if(fairyPowerUp.fairyBonusID == FairyBonusID.PirateShip)
		{
			Singleton<PlayerModel>.instance.AddGameTicket(1);
		}
		else
		{
			// Expiry is the current UTC time plus duration seconds; e.g. duration 30 at 12:00:00
			// gives 12:00:30. The indexer overwrites any earlier expiry for the same ID.
			activePowerUps[fairyPowerUp.fairyBonusID] = Singleton<GameController>.instance.GetCurrentTimeUTC() + new System.TimeSpan(0, 0, fairyPowerUp.duration);
			
			if (fairyPowerUp.fairyBonusID == FairyBonusID.IncreaseDamage)
			{
				increseDamageBonus = fairyPowerUp.magnitude;
			}
			else if (fairyPowerUp.fairyBonusID == FairyBonusID.DecreaseCooldown)
			{
				decreaseCooldownBonus = fairyPowerUp.magnitude;
			}
			else if (fairyPowerUp.fairyBonusID == FairyBonusID.DecreaseReviveTime)
			{
				decreaseReviveTimeBonus = fairyPowerUp.magnitude;
			}
			else if (fairyPowerUp.fairyBonusID == FairyBonusID.CoinBossHit)
			{
				coinBossHitBonus = fairyPowerUp.magnitude;
			}
			else if (fairyPowerUp.fairyBonusID == FairyBonusID.IncreaseDamageCategory)
			{
				// Picks uniformly from the declared WeaponCategory values. The integer
				// Random.Range excludes its upper bound, so the index stays inside the array.
				WeaponCategory[] arrayOfCategories = (WeaponCategory[])System.Enum.GetValues(typeof(WeaponCategory));
				bonusCategory = arrayOfCategories[Random.Range(0, arrayOfCategories.Length)];
				increseDamageCategoryBonus = fairyPowerUp.magnitude;
			}
		}
	}
	
	/// <summary>
	/// Resets the matching bonus to its neutral value and drops the ID from the active set. For an
	/// ID that is not in the active set, it only resets that property.
	/// </summary>
	private void DeactivateFairyPowerUp(FairyBonusID fairyBonusID)
	{
		if (fairyBonusID == FairyBonusID.IncreaseDamage)
		{
			increseDamageBonus = 1f;
		}
		else if (fairyBonusID == FairyBonusID.DecreaseCooldown)
		{
			decreaseCooldownBonus = 1f;
		}
		else if (fairyBonusID == FairyBonusID.DecreaseReviveTime)
		{
			decreaseReviveTimeBonus = 1f;
		}
		else if (fairyBonusID == FairyBonusID.CoinBossHit)
		{
			coinBossHitBonus = 0f;
		}
		else if (fairyBonusID == FairyBonusID.IncreaseDamageCategory)
		{
			increseDamageCategoryBonus = 1f;
		}
			
		if (activePowerUps.ContainsKey(fairyBonusID))
		{
			activePowerUps.Remove(fairyBonusID);
		}
	}
	
	/// <summary>
	/// Returns the category multiplier only while that bonus is active and the weapon's category
	/// equals bonusCategory; otherwise it returns 1, so callers can multiply without checking.
	/// </summary>
	public float GetFairyBonusMagnitudeByCategory(WeaponID currentWeapon)
	{
		if (activePowerUps.ContainsKey(FairyBonusID.IncreaseDamageCategory) && bonusCategory == Singleton<WeaponModel>.instance.GetWeaponInfo(currentWeapon).weaponCategory)
		{
			return increseDamageCategoryBonus;
		}
		else
		{
			return 1f;
		}
	}
	
	private void CheckActivePowerUps()
	{
		if (activePowerUps.Count > 0)
		{
			// The keys are copied first because DeactivateFairyPowerUp removes entries, and
			// removing from a Dictionary while enumerating it throws.
			List<FairyBonusID> keysList = new List<FairyBonusID>(activePowerUps.Keys);
			foreach(FairyBonusID powerUp in keysList)
			{
				if (activePowerUps[powerUp] <= Singleton<GameController>.instance.GetCurrentTimeUTC())
				{
					DeactivateFairyPowerUp(powerUp);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the time left until expiry. It returns zero if the ID is not active, or if its
	/// expiry has passed but CheckActivePowerUps has not yet swept it. The notification scripts
	/// poll this to drive their countdowns.
	/// </summary>
	public System.TimeSpan GetActivePowerUpTime(FairyBonusID powerUpID)
	{
		if (activePowerUps.ContainsKey(powerUpID))
		{
			if (activePowerUps[powerUpID] > Singleton<GameController>.instance.GetCurrentTimeUTC())
			{
				System.TimeSpan remainingTime = activePowerUps[powerUpID] - Singleton<GameController>.instance.GetCurrentTimeUTC();
				return remainingTime;
			}
		}
		return System.TimeSpan.Zero;
	}
	
	IEnumerator SetCanCloseFairyPanelSoon()
	{
		yield return new WaitForSeconds(1.5f);
		canCloseFairyPanel = true;
	}
	
	// Callback when confirm button is pressed
    void ConfirmedViewAd(PanelScript iPanelScript)
	{
		if (currentFairyAdPanelScript != null)
		{
			if (currentFairyAdPanelScript.CanCollectReward())
			{
				if (videoFairyPowerUp != null)
				{
					ActivateFairyPowerUp(videoFairyPowerUp, GetChestPosition());
					videoFairyPowerUp = null;
				}
				currentFairyAdPanelScript.Destroy();
				Singleton<AnalyticsModel>.instance.LogFairyVideoAccepted();
			}
			else
			{
				currentFairyAdPanelScript.ForceRewardSoon();
				currentFairyAdPanelScript.smallCloseButton.gameObject.SetActive(false);
				
				Singleton<AdsModel>.instance.ShowFairyVideo();
			}
		}
	}
	
	/// <summary>
	/// Ignores presses during the first 1.5 seconds the panel is shown. After that it closes the
	/// panel and discards the pending video bonus.
	/// </summary>
	void CancelViewAd(PanelScript iPanelScript)
	{
		if (this.canCloseFairyPanel)
		{
			iPanelScript.Destroy();
			videoFairyPowerUp = null;
		}
	}
	
    private void ServerSyncedHandler(bool iSynced)
	{
		canShowVideos = iSynced;
	}
	
	/// <summary>
	/// Turns off video bonuses until the next server time sync sets canShowVideos again, and marks
	/// the open panel's video as watched.
	/// </summary>
	public void HandleNoMoreVideo()
	{
		canShowVideos = false;
		if (currentFairyAdPanelScript != null)
		{
			currentFairyAdPanelScript.SetVideoWatched();
		}

		if (GameModel.isTestMode)
		{
			Debug.Log("no more video to be watched, disable fairy trying to do ads until syncedServerTimeDelegate is called");
		}
	}
	
	public void HandleShowingInterstitial()
	{
		if (currentFairyAdPanelScript != null)
		{
			currentFairyAdPanelScript.HandleShowingInterstitial();
		}
		
		if (GameModel.isTestMode)
		{
			Debug.Log("no more video to be watched, chaning button to click ads");
		}
	}
	
	public void HandleFinishedWatchingVideo()
	{
		if (currentFairyAdPanelScript != null)
		{
			currentFairyAdPanelScript.SetVideoWatched();
		}
		
		if (GameModel.isTestMode)
		{
			Debug.Log("GH: Finished watching video, reward player!");
		}
	}
	
	/// <summary>
	/// Grants the pending video bonus at most once, since the field is cleared afterwards, then
	/// closes the panel.
	/// </summary>
	public void FairyAdsPanelVideoButtonPressed()
	{
		if (videoFairyPowerUp != null)
		{
			ActivateFairyPowerUp(videoFairyPowerUp, GetChestPosition());
			videoFairyPowerUp = null;
		}
		
		if (currentFairyAdPanelScript != null)
		{
			currentFairyAdPanelScript.Destroy();
		}
	}
	
	/// <summary>
	/// Builds the notification text from the magnitude and a localized label. DecreaseCooldown
	/// shows the reciprocal, so magnitude 2 gives "50% ". Damage and revive bonuses show magnitude
	/// times 100, so 1.5 gives "150% ". The category bonus substitutes the localized name of the
	/// current bonusCategory for [XXX]. Null input or an unhandled ID yields an empty string.
	/// </summary>
	public string GetFairyBonusString(FairyBonusInfo fairyInfo)
	{
		string fairyBonusString = string.Empty;
		
		if (fairyInfo != null)
		{
			FairyBonusID fairyID = fairyInfo.fairyBonusID;
			LocalizationModel localModel = Singleton<LocalizationModel>.instance;
			if (fairyID == FairyBonusID.CoinBossHit)
			{
				fairyBonusString = "+" + fairyInfo.magnitude.ToString() + " " + localModel.GetLocalizedString("FAIRY_ID_" + fairyID.ToString());
			}
			else if (fairyID == FairyBonusID.DecreaseCooldown)
			{
				fairyBonusString = ((1 / fairyInfo.magnitude) * 100).ToString() + "% " + localModel.GetLocalizedString("FAIRY_ID_" + fairyID.ToString());
			}
			else if (fairyID == FairyBonusID.DecreaseReviveTime)
			{
				fairyBonusString = (fairyInfo.magnitude * 100).ToString() + "% " + localModel.GetLocalizedString("FAIRY_ID_" + fairyID.ToString());
			}
			else if (fairyID == FairyBonusID.IncreaseDamage)
			{
				fairyBonusString = (fairyInfo.magnitude * 100).ToString() + "% " + localModel.GetLocalizedString("FAIRY_ID_" + fairyID.ToString());
			}
			else if (fairyID == FairyBonusID.IncreaseDamageCategory)
			{
				fairyBonusString = (fairyInfo.magnitude * 100).ToString() + "% " + GHTool.ReplaceStringInString(localModel.GetLocalizedString("FAIRY_ID_" + fairyID.ToString()), "[XXX]", localModel.GetLocalizedString(bonusCategory.ToString()));
			}
			else if (fairyID == FairyBonusID.Coins)
			{
				fairyBonusString = "+" + fairyInfo.magnitude.ToString() + " " + localModel.GetLocalizedString("COINS");
			}
			else if (fairyID == FairyBonusID.Diamonds || fairyID == FairyBonusID.DiamondsPlus)
			{
				fairyBonusString = "+" + fairyInfo.magnitude.ToString() + " " + localModel.GetLocalizedString("DIAMONDS");
			}
			else if (fairyID == FairyBonusID.PirateShip)
			{
				fairyBonusString = "+1 " + localModel.GetLocalizedString("FREE_BIRD_GAME");
			}
			else if (fairyID == FairyBonusID.Hearts)
			{
				fairyBonusString = "+" + fairyInfo.magnitude.ToString() + " " + localModel.GetLocalizedString("HEARTS");
			}
		}
		
		return fairyBonusString;
	}
	
	/// <summary>
	/// Returns a point at the top face of the stage's bottom wall collider; e.g. a wall at y -5
	/// with collider size 2 gives (0, -4, 0). It falls back to the origin when there is no stage or
	/// no BoxCollider.
	/// </summary>
	Vector3 GetChestPosition() {
		if (Singleton<StageController>.instance.currentStage != null) {
			BoxCollider bottomWallBoxCollider = Singleton<StageController>.instance.currentStage.bottomWallGO.GetComponent<BoxCollider>();
			if (bottomWallBoxCollider != null) {
				float chestHeight = bottomWallBoxCollider.transform.position.y + bottomWallBoxCollider.size.y/2;
				return new Vector3(0f, chestHeight, 0f);
			}
		}
		return Vector3.zero;
	}
}

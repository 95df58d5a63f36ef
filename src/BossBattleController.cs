/*
 * Runs one timed boss battle at a time, from setup through the fight to the result.
 * StartBossBattle sets isDoingBattleSequence and starts StartBossBattleEnum, which waits for a
 * stage, works out boss HP, builds the HUD and red border, then chains into DoBossBattle.
 * DoBossBattle ticks once per frame until the boss dies, the timer runs out or the game leaves
 * GameState.Game, and passes the outcome to EndBossBattle. On failure, a retry/cancel panel calls
 * back using the stored failed boss; on success, an optional finisher runs before rewards.
 * CleanUpBossBattle clears the flag and removes the HUD and border.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossBattleController : Singleton<BossBattleController> 
{
	private BossBattleHUD bossBattleHUD;
	private GameObject bossBattleRedBorder;

    /// <summary>
    /// Length in seconds of each damage-rate sample window in DoBossBattle.
    /// </summary>
    public float defenceTestTime = 10.0f;
    /// <summary>
    /// HP lost per second above which the boss is sent into a defend or run-around state.
    /// </summary>
    public float thresholdHPPerSecond = 7.0f;

	/// <summary>
	/// Kept on failure so the retry panel callback can restart the same fight; cleared after a
	/// retry starts.
	/// </summary>
	protected BossScript failedBossScript = null;
	protected BossID failedBossID = BossID.None;

	/// <summary>
	/// Blocks overlapping battles: StartBossBattle ignores calls while it is true, and
	/// CleanUpBossBattle, RetryBossBattle and the already-defeated exit clear it.
	/// </summary>
	private bool _isDoingBattleSequence;
	public bool isDoingBattleSequence
	{
		get {
			return _isDoingBattleSequence;
		}
        private set
        {
            _isDoingBattleSequence = value;
        }
	}
	
	void Start()
	{
		isDoingBattleSequence = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// The flag is set here, before the coroutine's first yield, so a second call in the same frame
	/// is already rejected.
	/// </summary>
	public void StartBossBattle(BossScript bossToBattle, BossID battleBossID)
	{
		if (!isDoingBattleSequence)
		{
			isDoingBattleSequence = true;
			StartCoroutine(StartBossBattleEnum(bossToBattle, battleBossID));
		}	
	}
	
	private IEnumerator StartBossBattleEnum(BossScript bossToBattle, BossID battleBossID)
	{
		MultiplayerController.instance.SetRandomMatching(false);
		
		// Polls every 0.1 s because HP, the HUD and the stage checks below all need a current
		// stage.
		while (Singleton<StageController>.instance.currentStage == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// This exit clears isDoingBattleSequence, so later StartBossBattle calls are still
		// accepted.
		if (Singleton<BossModel>.instance.GetBossInfo(battleBossID).bossState == BossState.Defeated)
		{
			Debug.LogError("Boss " + battleBossID.ToString() + " already defeated");
			isDoingBattleSequence = false;
			yield break;
		}
		
		isDoingBattleSequence = true;
		
		// HP grows with map progress and is then capped. For example, with a base of 100, an
		// increment of 10 and last map 3, HP is 130 unless the cap is lower.
		float battleTime = ServerVarsModel.battleTime;
		int lastMapID = (int) Singleton<MapController>.instance.GetLastMap();
		float extraHP = lastMapID > 0 ? lastMapID * ServerVarsModel.bossBattleHPIncrements : 0;
		float bossHP = ServerVarsModel.bossBattleHP + extraHP;
		if (bossHP > ServerVarsModel.bossMaxCapHP)
		{
			bossHP = ServerVarsModel.bossMaxCapHP;
		}
		
		if (battleBossID == BossID.JasonGameshop)
		{
			// 50% usual HP
			bossHP = bossHP * 0.5f; 
		}
		
		bossToBattle.bossActionMachine.ChangeDefaultActionState(BossActionStateID.BossBattle);
		
		// The boss gets its HP here, and DoBossBattle later reads it back through currentHP.
		bossToBattle.SetHPFromBossBattleController(bossHP, this);
		
		// The HUD and border are built on first use and reused. After CleanUpBossBattle destroys
		// them, Unity's null comparison makes these checks rebuild them.
		if (bossBattleHUD == null)
		{
			GameObject bossBattleHUDGO = Instantiate(Resources.Load("Prefabs/HUD/BossBattleHUD") as GameObject, Singleton<HUD>.instance.topLeftGO.transform.position, Quaternion.identity) as GameObject;
			bossBattleHUDGO.transform.SetParent(Singleton<HUD>.instance.topLeftGO.transform, true);
			bossBattleHUD = bossBattleHUDGO.GetComponent<BossBattleHUD>();
		}
		
		if (bossBattleRedBorder == null)
		{
			bossBattleRedBorder = Instantiate(Resources.Load("Prefabs/BossBattleRedBorder") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
			if (GameModel.IsIPad())
			{
				bossBattleRedBorder.transform.localScale = new Vector3(1, 1.2f, 1);
				bossBattleRedBorder.transform.position = 0.65f * Vector3.down;
			}
			else
			{
				// Scales the border width to the camera aspect relative to 16:9, so a 4:3 screen
				// (aspect 1.333) gives a width of 0.75.
				bossBattleRedBorder.transform.localScale = new Vector3(Singleton<HUD>.instance.hudCamera.aspect / 1.7777778f, 1, 1);
			}
		}
		
		bossBattleHUD.InitializeBattleHUD(Singleton<LocalizationModel>.instance.GetLocalizedString(Singleton<BossModel>.instance.GetBossInfo(battleBossID).bossName), bossHP, battleTime);
		
		AudioController.instance.PlaySound(SoundEnum.BossBattleStart);
		
		// A stage with unlockedFeatures of 2 turns the killing blow into a finisher; EndBossBattle
		// checks the same value on success.
		if (Singleton<StageModel>.instance.GetStageInfo(Singleton<StageController>.instance.currentStage.stageID).unlockedFeatures == 2)
		{
        	bossToBattle.SetNextKillIsFinisher(true);
		}
		
		StartCoroutine(DoBossBattle(bossToBattle, battleBossID, battleTime, bossHP));
	}
    
    private void UpdateBorderColor(float f)
    {
    
    }
    
    /// <summary>
    /// Tracks the countdown and the boss's damage rate. The loop ends on zero HP, on timeout or
    /// when the game state leaves Game; each of these reaches EndBossBattle.
    /// </summary>
    private IEnumerator DoBossBattle(BossScript bossToBattle, BossID battleBossID, float battleTime, float bossHP)
    {
        float battleTimer = battleTime;

        float sampleTime = defenceTestTime;
        float threshold = thresholdHPPerSecond;
        float sampleTimer = 0.0f;
        // sampledDamageStart is the HP at the start of the current sample window, while
        // lastRecordedHP restores HP if the boss object is replaced.
        float sampledDamageStart = bossToBattle.currentHP;
        float lastRecordedHP = bossToBattle.currentHP;

        while (battleTimer > 0.0f && Singleton<GameController>.instance.currentGameState == GameState.Game)
        {
            yield return null;

            // If the boss object disappears, a local boss takes over with the last HP seen. If
            // there is none, the battle is cleaned up without reaching EndBossBattle. The timer
            // does not advance on this frame.
            if (bossToBattle == null)
            {
                Debug.Log ("Boss has been set null, get new boss");
                bossToBattle = Singleton<BossController>.instance.GetLocalBoss();
                if (bossToBattle == null)
                {
                    CleanUpBossBattle(false);
                    yield break;
                }
                else
                {
                    bossToBattle.SetHP(lastRecordedHP);
                }
            }
            else
            {
                lastRecordedHP = bossToBattle.currentHP;

                // Sampling runs only while the boss is not already defending or running, and those
                // states reset the window.
                if (bossToBattle.bossActionMachine.CurrentStateID != BossActionStateID.BossDefend && bossToBattle.bossActionMachine.CurrentStateID != BossActionStateID.RunAroundScreen)
                {
                    sampleTimer += Time.deltaTime;
                    if (sampleTimer >= sampleTime)
                    {
                        // For example, losing 80 HP over a 10.02 s window gives a rate of about
                        // 7.98, above the default threshold of 7, so one of the two evasive states
                        // is picked at even odds.
                        float hpDiff = sampledDamageStart - bossToBattle.currentHP;
                        float rate = (hpDiff/sampleTimer);
                        Debug.Log ("HP rate is: " + rate + " vs threshold: " + threshold);
                        if (rate > threshold)
                        {
                            if (Random.value < 0.5f)
                            {
                                bossToBattle.bossActionMachine.PlayState(BossActionStateID.BossDefend);
                            }
                            else
                            {
                                bossToBattle.bossActionMachine.PlayState(BossActionStateID.RunAroundScreen);
                            }
                        }
                        sampleTimer = 0.0f;
                        sampledDamageStart = bossToBattle.currentHP;
                    }
                }
                else
                {
                    sampleTimer = 0.0f;
                    sampledDamageStart = bossToBattle.currentHP;
                }

                if (bossToBattle.currentHP <= 0)
                {
                    break;
                }

                // The timer is decremented after the HP check, so a kill on the last frame still
                // counts as a win.
                battleTimer -= Time.deltaTime;
                
                bossBattleHUD.UpdateBossBattleUI(bossToBattle.currentHP, battleTimer);
            }
		}
		
		// When the last frame overshoots below zero, the HUD shows 0 instead of a negative time.
		if (battleTimer < 0)
		{
			bossBattleHUD.UpdateBossBattleUI(bossToBattle.currentHP, 0f);
		}
		
		// Any remaining HP counts as failure, including when the loop ended because the game state
		// changed.
		EndBossBattle(bossToBattle, battleBossID, bossToBattle.currentHP > 0);
    }
	
	void EndBossBattle(BossScript battledBoss, BossID battledBossID, bool failed)
	{
		battledBoss.bossActionMachine.ResetDefaultActionState(); 
		
		if (failed)
		{
			failedBossScript = battledBoss;
			failedBossID = battledBossID;
			
			// The retry prompt appears only while still in GameState.Game; otherwise the battle is
			// cleaned up at once.
			if (Singleton<GameController>.instance.currentGameState == GameState.Game)
			{
				Singleton<PanelModel>.instance.CreateConfirmationPanel(RetryBossBattle, CancelBossBattle, CancelBossBattle, 
					Singleton<LocalizationModel>.instance.GetLocalizedString("Retry boss battle?"),
					Singleton<LocalizationModel>.instance.GetLocalizedString("Failed"), false);
			}
			else
			{
				CleanUpBossBattle(false);
			}
		}
		else 
		{
			if (Singleton<StageModel>.instance.GetStageInfo(Singleton<StageController>.instance.currentStage.stageID).unlockedFeatures == 2)
			{
				// Perform FINISHER FIRST
				StartCoroutine(PerformFirstTimeFinisher(battledBoss, battledBossID));
			}
			else
			{
				RewardBossBattle(battledBossID);
				CleanUpBossBattle(true);
			}
		}
	}
	
	/// <summary>
	/// Removes the HUD, waits until FinisherController reports the finisher done, then runs the
	/// normal reward and cleanup.
	/// </summary>
	private IEnumerator PerformFirstTimeFinisher(BossScript battledBoss, BossID battledBossID)
	{
		if (bossBattleHUD != null)
		{
			Destroy(bossBattleHUD.gameObject);
		}
		
		Singleton<FinisherController>.instance.PerformFinisherSequence(battledBoss, false);
		
		while (Singleton<FinisherController>.instance.isDoingFinisherSequence)
		{
			yield return null;	
		}
		
		RewardBossBattle(battledBossID);
		CleanUpBossBattle(true);
	}
	
	
	/// <summary>
	/// Clears the busy flag first so StartBossBattle accepts the call, and resets a defeated boss
	/// to undefeated so the start coroutine does not reject it.
	/// </summary>
	void RetryBossBattle(PanelScript iPanelScript)
	{
		isDoingBattleSequence = false;
		
		if (Singleton<BossModel>.instance.GetBossInfo(failedBossID).bossState == BossState.Defeated)
		{
			Singleton<BossModel>.instance.GetBossInfo(failedBossID).SetBossStateUndefeated();
		}
		
		// The arguments are passed before the fields are cleared, so the restarted battle keeps
		// the boss and ID.
		StartBossBattle(failedBossScript, failedBossID);
		failedBossScript = null;
		failedBossID = BossID.None;
	}
	
	void CancelBossBattle(PanelScript iPanelScript)
	{
		CleanUpBossBattle(false);
		
		Singleton<MapController>.instance.LoadLastMap(false);
	}
	
	/// <summary>
	/// Marks the boss defeated and drops its three reward slots. A WeaponPart slot drops a part at
	/// the boss's head; any other slot goes to DropRewardCurrency. Then it shows the banner and
	/// unlock text and may add a custom boss.
	/// </summary>
	void RewardBossBattle(BossID defeatedBoss)
	{
		Singleton<PlayerModel>.instance.AddBossTrophy();
		Singleton<StageController>.instance.DropBossTrophy(Vector2.zero);
		
		BossInfo bossInfo = Singleton<BossModel>.instance.GetBossInfo(defeatedBoss);
		bossInfo.SetBossStateDefeated();
		
		BossRewardType type = bossInfo.rewardType1;
		if (type == BossRewardType.WeaponPart)
		{
			DropRewardWeaponPart(bossInfo.rewardID1);
		}
		else
		{
			DropRewardCurrency(type, bossInfo.rewardCount1);
		}
		
		type = bossInfo.rewardType2;
		if (type == BossRewardType.WeaponPart)
		{
			DropRewardWeaponPart(bossInfo.rewardID2);
		}
		else
		{
			DropRewardCurrency(type, bossInfo.rewardCount2);
		}		
		
		type = bossInfo.rewardType3;
		if (type == BossRewardType.WeaponPart)
		{
			DropRewardWeaponPart(bossInfo.rewardID3);
		}
		else
		{
			DropRewardCurrency(type, bossInfo.rewardCount3);
		}

		BossBattleBannerScript bossBattleBanner = ((GameObject) Instantiate(Resources.Load("LWFSprites/Gui/BossBattleBanner/BossBattleBanner"),
			new Vector3(0f, 99f, -22f), Quaternion.identity)).GetComponent<BossBattleBannerScript>();
	
		bossBattleBanner.congratulationsText.text = Singleton<LocalizationModel>.instance.GetLocalizedString("CONGRATULATIONS");

		AudioController.instance.PlaySound(SoundEnum.BossBattleWon);
		
		// The stage feature unlock is deferred until the banner object is destroyed.
		StartCoroutine(WaitAndUnlockStageFeature(bossBattleBanner, defeatedBoss));
		
		int stageID = (int) Singleton<StageController>.instance.currentStage.stageID;
		// Stage IDs above 30 are in reloaded mode, but actually refer back to the original stages
		if (stageID > 30)
		{
			stageID -= 30;
		}
		int unlockedFeature = Singleton<StageModel>.instance.GetStageInfo((StageID) stageID).unlockedFeatures;
		
		// The text reflects the feature about to unlock. A value of 3 is the finisher; above 3 the
		// key is one lower, so a stored 3 becomes 4 and then uses the FEATURE_3 key.
		unlockedFeature++;
		string rewardString = " - " + Singleton<LocalizationModel>.instance.GetLocalizedString("UNLOCKED") + " - ";
		
		if (unlockedFeature == 3)
		{
			rewardString += "\n" + Singleton<LocalizationModel>.instance.GetLocalizedString("STAGE") + " " + stageID + " " + Singleton<LocalizationModel>.instance.GetLocalizedString("FINISHER");
		}
		else
		{
			if (unlockedFeature > 3)
			{
				unlockedFeature -= 1;
			}
			rewardString += "\n" + Singleton<LocalizationModel>.instance.GetLocalizedString("STAGE_" + stageID + "_FEATURE_" + unlockedFeature);
		}
		bossBattleBanner.rewardText = rewardString;
		
		MapInfo nextMap = Singleton<MapModel>.instance.GetMapInfo(Singleton<MapController>.instance.GetLastMap());
		// If we just unlocked a map - 1, and if we lastMap is last non-battle map, we createCustomBoss
		if ((int) Singleton<PlayerModel>.instance.bossTrophies >= nextMap.badgesRequired &&
			(Singleton<MapModel>.instance.UnlockedMapsCount - 1) > Singleton<BossModel>.instance.GetCustomBossCount())
		{
			Singleton<BossController>.instance.AddNewCustomBoss();
		}
	}
	
	
	private IEnumerator WaitAndUnlockStageFeature(BossBattleBannerScript bbbs, BossID defeatedBoss)
	{
		while (bbbs != null)
		{
			yield return null;
		}
		
		Singleton<StageController>.instance.DefeatBattleBoss(defeatedBoss);
	}
	
	private void DropRewardWeaponPart(WeaponPartID weaponPartID)
	{
		BossScript boss = Singleton<BossController>.instance.GetLocalBoss();
		Vector2 position = Vector2.zero;
		if (boss != null)
		{
			position = boss.head.transform.position;
		}
		Singleton<StageController>.instance.DropGotchaBall(position, weaponPartID);
	}
	
	/// <summary>
	/// Handles Coins, Diamonds and Hearts; other types drop nothing.
	/// </summary>
	private void DropRewardCurrency(BossRewardType type, int amount)
	{
		if (type == BossRewardType.Coins)
		{
			Singleton<StageController>.instance.DropCoins(amount, Vector2.zero);
		}
		else if(type == BossRewardType.Diamonds)
		{
			Singleton<StageController>.instance.DropDiamonds(amount, Vector2.zero);
		}
		else if (type == BossRewardType.Hearts)
		{
			Singleton<StageController>.instance.DropHearts(amount, Vector2.zero);
		}
	}

	/// <summary>
	/// With fadeOutBorder, the border is handed to FadeOutBorder and the field is cleared, so a new
	/// battle builds a fresh border while the old one fades. Otherwise the border is destroyed at
	/// once.
	/// </summary>
	void CleanUpBossBattle(bool fadeOutBorder = false)
	{
		isDoingBattleSequence = false;
		if (bossBattleHUD != null)
		{
			Destroy(bossBattleHUD.gameObject);
		}
		
		if (fadeOutBorder)
		{
			StartCoroutine(FadeOutBorder(bossBattleRedBorder));
			bossBattleRedBorder = null;
		}
		else
		{
			Destroy(bossBattleRedBorder);
		}
	}
	
	IEnumerator FadeOutBorder(GameObject borderGO)
	{
		if (borderGO == null || borderGO.GetComponentsInChildren<AutoSineFadeSprite>() == null)
		{
			yield break;
		}
		
		// Turns off the looping fades so they do not overwrite the alpha set below.
		foreach (AutoSineFadeSprite asfs in borderGO.GetComponentsInChildren<AutoSineFadeSprite>())
		{
			asfs.enabled = false;
		}
		
		float time = 0.75f;
		float timer = time;
		
		tk2dSprite[] sprites = borderGO.GetComponentsInChildren<tk2dSprite>();
		
		float[] startA = new float[sprites.Length];
		for (int i = 0 ; i < sprites.Length ; i++)
		{
			startA[i] = sprites[i].color.a;
		}
		
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			for (int i = 0 ; i < sprites.Length ; i++)
			{
				Color col = sprites[i].color;
				// Fades linearly from each sprite's starting alpha over 0.75 s, so at 0.375 s left
				// the alpha is half its start.
				col.a = startA[i] * (timer / time);
				sprites[i].color = col;
			}
			yield return null;
		}

		Destroy(borderGO);
	}

	/// <summary>
	/// Alerts for the first map, in MapID order, whose badge requirement exactly equals the current
	/// trophy count, and skips maps with no info.
	/// </summary>
	public void TrophyCollectedTestNeedToNotify()
	{
		foreach(MapID mapId in System.Enum.GetValues(typeof(MapID)))
		{
			MapInfo info = Singleton<MapModel>.instance.GetMapInfo(mapId);

			if (info == null)
			{
				continue;	
			}

			if (info.badgesRequired == (int) Singleton<PlayerModel>.instance.bossTrophies)
			{
				string notification = Singleton<LocalizationModel>.instance.GetLocalizedString("Notification_NewMapAvailable") + " " + ((int) mapId).ToString();
				Singleton<PanelModel>.instance.CreateAlertPanel(notification, AlertPanelSize.Normal);
				break;
			}
		}
	}

	public void DisplayBossHud(bool isDisplayed)
	{
		if (bossBattleHUD != null)
		{
			bossBattleHUD.DisplayBar(isDisplayed);
		}
	}
}

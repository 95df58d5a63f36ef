/*
 * Runs a boss finisher as a chain of timed input groups, with a pair of sprite animations played
 * between groups. LoadFinisher or LoadFinisherLWFs must run first. They build the two animation
 * sprites and read each group's actions, sound and sound delay from the "FinisherQTEDesign" info
 * doc. PerformFinisherSequence then starts group 1, and each completed action dequeues the next.
 * An emptied queue plays the group's sound and scene animation, and when that animation completes
 * on the boss sprite, the next group starts or the sequence ends. A mash group finishes through
 * the Mash animation instead, and both ending and timing out kill the boss.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class FinisherController : Singleton<FinisherController> {
	#region Fields
	
	public bool isDoingFinisherSequence { get; private set; }													// Are there any finisher actions currently active?
    /// <summary>
    /// Plays the boss side of each finisher scene. Only this sprite's completion events drive the
    /// sequence, through AnimationCompleteHandler.
    /// </summary>
    public FinisherLWFSprite bossLWF { get; private set; }
    /// <summary>
    /// Played in step with bossLWF. Its completion events are not subscribed here.
    /// </summary>
    public FinisherLWFSprite finisherLWF { get; private set; }
    /// <summary>
    /// Becomes true at the first completed action of a sequence, which is when the boss finisher
    /// heal runs. It is reset in Awake and for each new sequence.
    /// </summary>
    public bool hasPerformedFirstAction { get; private set; }
    /// <summary>
    /// Cached in Start, so LoadBossFinisherCustomization depends on Start having run.
    /// </summary>
    private BossController bc;

    /// <summary>
    /// Instantiated twice by LoadFinisherLWFs, once for each sprite. It must carry a
    /// FinisherLWFSprite component.
    /// </summary>
    public GameObject finisherLWFGOPrefab;
    /// <summary>
    /// Spawned for each rewarding action. It must carry a FinisherCoinUI component.
    /// </summary>
    public GameObject coinsUIPrefab;
    /// <summary>
    /// Holds one input object per type. Each is created on first use and reused for later actions
    /// of that type, including in later sequences.
    /// </summary>
    protected Dictionary<FinisherActionType, FinisherActionInput> allActionInputs =
        new Dictionary<FinisherActionType, FinisherActionInput>(GHComparers.FinisherActionTypeComparer);	// Dictionary that keeps track of all finisher actions keyed by type
    /// <summary>
    /// Emptied at the start of each group and on timeout. Its count at the time of a completion is
    /// passed to the coin popup and to the GameController callback.
    /// </summary>
    protected Queue<FinisherActionInputInfo> activeActionQueue = new Queue<FinisherActionInputInfo>();		// Queue that keeps track of the current group of actions
    /// <summary>
    /// Built by LoadFinisherLWFs from the info doc's ActionGroupNumber values. Group N reads key N
    /// - 1, so group 1 needs key 0.
    /// </summary>
    protected FinisherSequenceActionInput finisherSequenceActionInputInfo;										// Object that has all the actions for each group in a dictionary
    /// <summary>
    /// Stays 0 between sequences. ActivateNextActionGroup raises it before reading, so during play
    /// it counts from 1.
    /// </summary>
    protected int currentActionGroup = 0;																		// The number of the current group
	protected BossScript activeBoss;																			// A reference for the current finisher boss
    /// <summary>
    /// Set from bossLWF.Initialize. Once currentActionGroup reaches it, the next scene animation
    /// completion ends the sequence instead of loading another group.
    /// </summary>
    protected int scenesInFinisher = 0;
    protected bool mashTraversed = false;
    /// <summary>
    /// Set when the next group starts with a MultiTap action. The scene's completion then plays
    /// Mash and starts that group instead of the normal hand-off.
    /// </summary>
    protected bool mashNext = false;
    /// <summary>
    /// When false, FinisherActionTimedOut does nothing. PerformFinisherSequence overwrites it from
    /// its own argument.
    /// </summary>
    protected bool failable = true;
    /// <summary>
    /// Spawned at the start of each sequence and destroyed when the sequence ends or times out.
    /// </summary>
    protected GameObject blockerGO;

    /// <summary>
    /// Base position of both sprites, chosen per device in LoadFinisherLWFs. The first-action heal
    /// appears at this point plus bossLwfOffset.
    /// </summary>
    protected Vector3 lwfPosition = Vector3.zero;
    protected Vector3 bossLwfOffset = new Vector3(0f, 1.3f, 0f);
    /// <summary>
    /// Only z is used: 0.5 for stages listed in stagesWithLWFzOffset, otherwise 0. It is added to
    /// finisherLWF's position.
    /// </summary>
    protected Vector3 zOffset = Vector3.zero;
    private StageID[] stagesWithLWFzOffset = {StageID.Stage29};

    /// <summary>
    /// Seconds EndSequence waits before dropping the reward coins and reviving the boss.
    /// </summary>
    protected float FINISIHER_REVIVE_TIME = 3.0f;

    	
	#endregion
	
	#region Public methods
	
	/// <summary>
	/// Flags start cleared, so no sequence counts as active before PerformFinisherSequence.
	/// </summary>
	protected override void Awake()
    {
        hasPerformedFirstAction = false;
        base.Awake();
        
        isDoingFinisherSequence = false;

    }

    protected void Start()
    {
        bc = Singleton<BossController>.instance;
    }


    /// <summary>
    /// Acts only in play mode. Stage IDs above 30 fold down by 30 before assets are chosen, so ID
    /// 35 loads the same finisher as ID 5. Tutorial uses the "Test" assets.
    /// </summary>
    public void LoadFinisher(StageID stageID)
    {
        if (Application.isPlaying)
        {
            int stageIDNum = (int)stageID;
            if (stageIDNum > 30)
            {
                stageID = (StageID)(stageIDNum - 30);
            }
            if (stageID == StageID.Tutorial)
            {
                LoadFinisherLWFs("Test");
            }
            else
            {
                LoadFinisherLWFs(stageID.ToString());
            }
            // The flag resets zOffset to 0 for unlisted stages, so a previous stage's 0.5 does not
            // carry over.
            bool found = false;
            foreach (StageID stagesWithzOffset in stagesWithLWFzOffset)
            {
                if (stagesWithzOffset == stageID)
                {
                    zOffset.z = 0.5f;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                zOffset.z = 0;
            }
        }

    }
    /// <summary>
    /// PerformFinisherSequence overwrites this from its own argument, so the value set here only
    /// matters for a sequence already running.
    /// </summary>
    public void SetFinisherFailable(bool failable)
    {
        this.failable = failable;
    }
	// Used to start off a finisher sequence
	public void PerformFinisherSequence(BossScript boss, bool failable = true)
    {

        // Both sprites must already exist from LoadFinisherLWFs. They are shown here but stay at
        // their parked position until the first group's animation moves them into view.
        bossLWF.gameObject.SetActive(true);
        finisherLWF.gameObject.SetActive(true);
        Singleton<WeaponController>.instance.ResetWeapons();
		Singleton<HUD>.instance.CloseMainMenu();											// Turn off menubar
        Singleton<HUD>.instance.HideHUD();													// Get rid of the HUD
        isDoingFinisherSequence = true;
        Singleton<HUD>.instance.narrator.DoFinisherTutorial();
        mashTraversed = false;
        mashNext = false;
        blockerGO = (GameObject)Instantiate(Resources.Load("Prefabs/Finisher/Blocker"), Singleton<HUD>.instance.transform.position, Quaternion.identity);
        // These resets let a new sequence run after an earlier one has ended or timed out.
        hasPerformedFirstAction = false;
		currentActionGroup = 0;																// Reset action group number
		activeBoss = boss;																	// Set the finisher boss, will be the one that your sword hit
        this.failable = failable;
        // With currentActionGroup at 0, this call moves to group 1 and reads key 0 of the sequence
        // data.
        ActivateNextActionGroup();																// Make sure we start by playing the first action group
        if (Singleton<GameController>.instance.BossFinisherStarted != null)
        {
            Singleton<GameController>.instance.BossFinisherStarted(); // Notify the GameController to initiate finisher callbacks
        }
    }
	
	// Pulls the next action group from the queue and begins the first action in it
	protected void ActivateNextActionGroup()
    {
        // Group numbers are one-based, while sequence keys are read as group - 1. For example,
        // group 2 loads key 1.
        currentActionGroup++;														// Increment the action group number
        activeActionQueue.Clear();
        Debug.Log("Current action group is " + currentActionGroup);
        // This check only logs. A missing key still reaches the indexer below, which throws
        // KeyNotFoundException.
        if (finisherSequenceActionInputInfo.sequenceActionInputInfo.ContainsKey(currentActionGroup - 1))
        {
            Debug.Log("Current action group is " + currentActionGroup + " in info");
        }
        else
        {
            Debug.Log("Current action group is " + currentActionGroup + " NOT in info");
        }
        
        List<FinisherActionInputInfo> nextActionGroup = finisherSequenceActionInputInfo.sequenceActionInputInfo[currentActionGroup - 1];
        for (int i = 0; i < nextActionGroup.Count; i++)
        {
            activeActionQueue.Enqueue(nextActionGroup[i]);							// Load the next group's actions into our queue of current actions
        }
        // An empty list goes straight to the sound and animation step in ActivateNextAction.
        ActivateNextAction();														// Begin the first action in the queue
    }

	// Called by a finisher action right before it deactivates itself
	public void FinisherActionCompleted(FinisherActionInput completedAction, Vector3 endTouchPosition, int coinsEarned)
    {
        Debug.Log("Compelted " + completedAction.gameObject.name);
        // Only the first completion in a sequence triggers the heal, placed at the sprite position
        // plus bossLwfOffset.
        if (!hasPerformedFirstAction)
        {
            activeBoss.PerformBossFinisherHeal(lwfPosition + bossLwfOffset, 1);
            hasPerformedFirstAction = true;
        }
        if (coinsEarned > 0)
        {
            // The popup spawns 100 units above where the touch ended and 10 units nearer on z. The
            // number of actions still queued is passed to Initialize.
            FinisherCoinUI coinUI = ((GameObject)Instantiate(coinsUIPrefab, endTouchPosition + new Vector3(0f, 100f, -10f), Quaternion.identity)).GetComponent<FinisherCoinUI>();
            coinUI.Initialize(coinsEarned, activeActionQueue.Count);
        }
		// Parks the input far off-screen at 999 on every axis.
		completedAction.DeactivateActionInput(999f * Vector3.one);				// Deactivate the action
            // A MultiTap completion does not advance the queue. Its group finishes when the Mash
            // animation completes in AnimationCompleteHandler.
            if (completedAction.finisherActionType != FinisherActionType.MultiTap)
            {
                ActivateNextAction();
            }
    }

	// Called by a finisher action if it times out before the player completes it
	public void FinisherActionTimedOut(FinisherActionInput timedOutAction)
    {
        // A non-failable sequence ignores timeouts here and leaves the action as it is.
        if (failable)
        {
            // Tears down at once instead of through EndSequence. There are no reward coins and no
            // revive, and the sprites are parked at 900 and stopped right away rather than on boss
            // wake-up.
            timedOutAction.FailActionInput(999f * Vector3.one, FinisherInputAnimations.None);						// Fail the current action with no special animation

            activeBoss.KillBoss(false);																// Kill the boss
            activeBoss.SetNextKillIsFinisher(false);												// Reset kill is finisher
            activeActionQueue.Clear();																// Clear all active actions (won't be needed after the boss death)
            Singleton<HUD>.instance.ShowHUD();																	// Show the finisher ui
            isDoingFinisherSequence = false;														// Stop the sequence
            Singleton<HUD>.instance.ShowHUD();																	// Show the hud again
            if (blockerGO != null)
            {
                Destroy(blockerGO);
            }
            if (Singleton<GameController>.instance.BossFinisherDone != null)
            {
                Singleton<GameController>.instance.BossFinisherDone(); // Notify the GameController to stop callbacks
            }
            activeBoss.PerformFinisherCleanUp();
            bossLWF.transform.position = Vector3.one * 900;
            finisherLWF.transform.position = Vector3.one * 900;
            bossLWF.Stop();
            finisherLWF.Stop();
        }
	}
	#endregion
	
	#region Protected methods
	
	// Begins the next action in by calling the current action's ActivateActionInput method
	protected void ActivateNextAction()
    {
        // The callback gets the group number and the number of actions still queued before this
        // dequeue. A count of 0 means the group's actions are done.
        if (Singleton<GameController>.instance.BossFinisherActionCompleted != null )
        {
            Singleton<GameController>.instance.BossFinisherActionCompleted(currentActionGroup, activeActionQueue.Count);
        }
		if (activeActionQueue.Count > 0) {															// Only proceed if there is an action loaded in the queue
            FinisherActionInputInfo nextInputInfo = activeActionQueue.Dequeue();					// Dequeue the next action from the queue

            FinisherActionType nextActionType = nextInputInfo.finisherActionType;					// First determine the type of action to do
            if (allActionInputs.ContainsKey(nextActionType))										// If an action with the same type already exists:
            {		
				// Activate it
                allActionInputs[nextActionType].ActivateActionInput(Singleton<HUD>.instance.transform.position, nextInputInfo.actionTime, nextInputInfo.actionReward, nextInputInfo.parameters);	
            }
    		else																					// Otherwise, create a new one
            {
				allActionInputs.Add(nextActionType, CreateFinisherActionInput(nextActionType));		// Add to the dict of input actions
				allActionInputs[nextActionType].ActivateActionInput(Singleton<HUD>.instance.transform.position, nextInputInfo.actionTime, nextInputInfo.actionReward, nextInputInfo.parameters);	// Activate it
			}	
		} else {
            // An empty queue means the group is finished. It plays the group's sound from key
            // group - 1, then starts the scene animation whose completion moves the sequence on.
            PlayInputSound(finisherSequenceActionInputInfo.soundEnum[currentActionGroup - 1], finisherSequenceActionInputInfo.soundDelay[currentActionGroup - 1]);
            ActivateNextAnimation();
        }
	}

    /// <summary>
    /// A positive delay defers playback through a coroutine, which calls back here with a delay of
    /// 0. A zero or negative delay plays at once at Vector3.zero.
    /// </summary>
    protected void PlayInputSound(SoundEnum soundEnum, float soundDelay)
    {
        if (soundDelay > 0f)
        {
            StartCoroutine(WaitAndPlayInputSound(soundEnum, soundDelay));
        }
        else
        {
            AudioController.instance.PlaySound(soundEnum, Vector3.zero, 1f);
        }
    }

    protected IEnumerator WaitAndPlayInputSound(SoundEnum soundEnum, float soundDelay)
    {
        yield return new WaitForSeconds(soundDelay);
        PlayInputSound(soundEnum, 0);
    }

    /// <summary>
    /// The prefab path is built from the enum name; for example, Swipe loads
    /// "Prefabs/Finisher/SwipeFinisherActionInput". The prefab must carry a FinisherActionInput
    /// component and spawns off-screen.
    /// </summary>
    protected FinisherActionInput CreateFinisherActionInput(FinisherActionType type)
    {
		// Create a new input action based on the enum
        GameObject newActionGO = (GameObject)Instantiate(Resources.Load("Prefabs/Finisher/" + type.ToString() + "FinisherActionInput"), 
			999f * Vector3.one, Quaternion.identity);
		// Return its script
		FinisherActionInput newActionInput = newActionGO.GetComponent<FinisherActionInput>();
		newActionInput.Initialize(this, type);			// Init the new action (will call Deactivate in the init)
		return newActionInput;
	}

    /// <summary>
    /// Plays the scene animation numbered after the group that just finished. It then checks
    /// whether the next group begins with a MultiTap action.
    /// </summary>
    protected void ActivateNextAnimation()
    {
        // After group 1 finishes, the sprites move from their parked position into view and the
        // boss hides. The boss sprite's z is 0.01, or -0.01 on Stages 8, 11 and 14, while
        // finisherLWF uses lwfPosition plus zOffset.
        if (currentActionGroup == 1)
        {
            float zPos = 0.01f;
            StageID stageID = Singleton<StageController>.instance.currentStage.stageID;
            if (stageID == StageID.Stage8 || stageID == StageID.Stage11 || stageID == StageID.Stage14)
            {
                zPos = -0.01f;
            }
            bossLWF.gameObject.transform.position = new Vector3(lwfPosition.x, lwfPosition.y, zPos);
            finisherLWF.gameObject.transform.position = lwfPosition + zOffset;
            activeBoss.PerformFinisherBossDissapear();
        }
        // Key currentActionGroup holds the next group's data, since group N reads key N - 1.
        if (finisherSequenceActionInputInfo.sequenceActionInputInfo.ContainsKey(currentActionGroup))
        {
            FinisherActionInputInfo nextInputInfo = finisherSequenceActionInputInfo.sequenceActionInputInfo[currentActionGroup][0];							// First figure out if mash is next
            FinisherActionType nextActionType = nextInputInfo.finisherActionType;					// First determine the type of action to do
            // No idle loop is queued before a mash group, because AnimationCompleteHandler chains
            // Mash after this scene.
            if (nextActionType == FinisherActionType.MultiTap)
            {
                Debug.Log("queing aniamtions next input is mutitap");
                mashNext = true;
                FinisherAnimations nextAnimation = (FinisherAnimations)currentActionGroup;
                bossLWF.PlayAnimation(nextAnimation, LWFAnimationClipType.PlayOnce, 0);
                finisherLWF.PlayAnimation(nextAnimation, LWFAnimationClipType.PlayOnce, 0);

            }
            else
            {
                // Scene N plays once, then the idle loop N + 10 holds until the next group. For
                // example, after group 2, animation 2 plays and then loop 12 repeats.
                FinisherAnimations actionAnimation = (FinisherAnimations)currentActionGroup;
                FinisherAnimations idleAnimation = (FinisherAnimations)(currentActionGroup + 10);
                bossLWF.PlayAnimation(actionAnimation, LWFAnimationClipType.PlayOnce, 0);
                bossLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);
                finisherLWF.PlayAnimation(actionAnimation, LWFAnimationClipType.PlayOnce, 0);
                finisherLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);
            }

        }
        else
        {
            // The last group has no next entry and takes the same scene-then-idle path.
            FinisherAnimations actionAnimation = (FinisherAnimations)currentActionGroup;
            FinisherAnimations idleAnimation = (FinisherAnimations)(currentActionGroup + 10);
            bossLWF.PlayAnimation(actionAnimation, LWFAnimationClipType.PlayOnce, 0);
            bossLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);
            finisherLWF.PlayAnimation(actionAnimation, LWFAnimationClipType.PlayOnce, 0);
            finisherLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);

        }
    }


    /// <summary>
    /// Runs for each animation completion on bossLWF. Values up to 10 are scenes: after one, a
    /// pending mash starts, the next group loads, or the sequence ends. Other completions, such as
    /// idle loops, have no effect unless they are Mash.
    /// </summary>
    protected void AnimationCompleteHandler(FinisherAnimations lastAnimation)
    {
        Debug.Log("jsut compelted anim " + lastAnimation);
        if ((int)lastAnimation <= 10)
        {
            // Mash plays once with the current group's idle queued behind it. The MultiTap group
            // is activated alongside, so taps count while Mash plays.
            if (mashNext)
            {
                Debug.Log("scene compelte mash begin! Time: ");
                mashNext = false;
                FinisherAnimations nextAnimation = FinisherAnimations.Mash;
                bossLWF.PlayAnimation(nextAnimation, LWFAnimationClipType.PlayOnce, 0);
                finisherLWF.PlayAnimation(nextAnimation, LWFAnimationClipType.PlayOnce, 0);
                FinisherAnimations idleAnimation = (FinisherAnimations)(currentActionGroup + 10);
                bossLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);
                finisherLWF.QueueAnimation(idleAnimation, LWFAnimationClipType.Loop, 0);
                ActivateNextActionGroup();
            }
            else if (currentActionGroup < scenesInFinisher)
            {
                ActivateNextActionGroup();
            }
            else
            {
                EndSequence();
            }
        }
        else if (lastAnimation == FinisherAnimations.Mash)
        {
            Debug.Log("mash anim ended");
            Debug.Log("Mash Time: " + allActionInputs[FinisherActionType.MultiTap].actionTime);
            if (allActionInputs[FinisherActionType.MultiTap].isActive)
            {
                Debug.LogError("Mash animation finished before input!");
            }

            // The mash group's sound plays here, because its MultiTap completion never reaches the
            // empty-queue branch of ActivateNextAction.
            PlayInputSound(finisherSequenceActionInputInfo.soundEnum[currentActionGroup - 1], finisherSequenceActionInputInfo.soundDelay[currentActionGroup - 1]);

            EndSequence();
        }
    }

    /// <summary>
    /// Final step of a completed sequence. The sprites keep looping the last idle, and their
    /// cleanup waits for BossAwakeHandler. That handler is subscribed before the boss is killed, so
    /// the wake-up after the revive is caught.
    /// </summary>
    protected void EndSequence()
    {
        isDoingFinisherSequence = false;							// End the finisher sequence		
        
        Singleton<HUD>.instance.ShowHUD();							// Show the hud
        Destroy(blockerGO);
        if (Singleton<GameController>.instance.BossFinisherDone != null)
        {
            Singleton<GameController>.instance.BossFinisherDone(); // Notify the GameController to stop callbacks
        }
        Singleton<BossController>.instance.bossWokeUpDelegate += BossAwakeHandler;
            activeBoss.KillBoss(false);                                     // Kills the boss
            activeBoss.SetNextKillIsFinisher(false);                        // Reset is finisher kill
            // After FINISIHER_REVIVE_TIME seconds, the coins drop and the boss is revived.
            StartCoroutine(WaitAndHealBoss(FINISIHER_REVIVE_TIME));

    }
    protected IEnumerator WaitAndHealBoss(float finalLoopTime)
    {
        yield return new WaitForSeconds(finalLoopTime);                 // Waits to give finisher comic a chance to play full loop
        // The reward amount is read from ServerVarsModel at payout time, not when the sequence
        // starts.
        int rewardCoins = ServerVarsModel.finisherRewardCoins;
        Singleton<StageController>.instance.DropCoins(rewardCoins, activeBoss.head.transform.position);                 // Awards the player the coins
        // Only a boss that is still dead is revived.
        if (activeBoss.bossDead) {
            activeBoss.ReviveBoss();            // Revives the boss to finish out loop during death to avoid TREASURE POP-UP
        }
    }

    protected void BossAwakeHandler(string iOwnerID, bool isRevived)
    {
        // Ignores wake-ups of bosses owned by other players. The first matching wake-up
        // unsubscribes, so cleanup runs once per ending.
        if (activeBoss.ownerPlayerID != iOwnerID)
        {
            return;
        }
        Debug.Log("Finsiher detects boss wake up");
        Singleton<BossController>.instance.bossWokeUpDelegate -= BossAwakeHandler;
        activeBoss.PerformFinisherCleanUp();
        bossLWF.transform.position = Vector3.one * 900;
        finisherLWF.transform.position = Vector3.one * 900;
        bossLWF.Stop();
        finisherLWF.Stop();
    }

    /// <summary>
    /// Replaces any previous sprites, so it can be called again for each stage. Sprite assets and
    /// sequence data are both rebuilt from finisherName, which must match the info doc's StageID
    /// column.
    /// </summary>
    public void LoadFinisherLWFs(string finisherName)
    {
        if (bossLWF != null)
        {
            Destroy(bossLWF.gameObject);
        }
        if (finisherLWF != null)
        {
            Destroy(finisherLWF.gameObject);
        }
        GameObject newLwfSprite = (GameObject)Instantiate(finisherLWFGOPrefab, Vector3.one * 900, Quaternion.identity);
        
        bossLWF = (FinisherLWFSprite)newLwfSprite.GetComponent<FinisherLWFSprite>();
        newLwfSprite = (GameObject)Instantiate(finisherLWFGOPrefab, Vector3.one * 900, Quaternion.identity);
        finisherLWF = (FinisherLWFSprite)newLwfSprite.GetComponent<FinisherLWFSprite>();


        // The boss sprite uses the shared boss texture folder. Both sprites read the flags file in
        // the FinisherLWF folder.
        bossLWF.animationBytesPath = "LWFSprites/Finisher/" + finisherName + "/BossLWF/BossLWF";
        bossLWF.animationTextureFolder = "LWFSprites/Boss/";
        bossLWF.animationFlagsPath = "LWFSprites/Finisher/" + finisherName + "/FinisherLWF/AnimationFlags";
        
        finisherLWF.animationBytesPath = "LWFSprites/Finisher/" + finisherName + "/FinisherLWF/FinisherLWF";
        finisherLWF.animationTextureFolder = "LWFSprites/Finisher/" + finisherName + "/FinisherLWF/";
        finisherLWF.animationFlagsPath = "LWFSprites/Finisher/" + finisherName + "/FinisherLWF/AnimationFlags";
        
        bossLWF.Initialize();
        finisherLWF.Initialize();
        // Only the boss sprite's completions are handled, so it alone drives the sequence.
        bossLWF.animationCompleteDelegate += AnimationCompleteHandler;
        scenesInFinisher = bossLWF.scenesInFinisher;
        if (GameModel.IsIPad())
        {
            lwfPosition = new Vector3(0, -4.7f, 0);
        }
        else
        {
            lwfPosition = new Vector3(0, -3.02f, 0);

        }
        Dictionary<int, List<FinisherActionInputInfo>> sequenceActionInputInfo = new Dictionary<int, List<FinisherActionInputInfo>>();
        Dictionary<int, SoundEnum> soundEnums = new Dictionary<int, SoundEnum>();
        Dictionary<int, float> soundDelays = new Dictionary<int, float>();
        // Each matching row describes one action group of this finisher.
        InfoDoc infoDoc = InfoDocs.GetInfoDoc("FinisherQTEDesign");

        foreach (InfoDocRow row in infoDoc)
        {
            if (row.GetCell<string>("StageID") != finisherName)
            {
                continue;
            }
            
            // Duplicate group numbers within one finisher make Dictionary.Add throw
            // ArgumentException.
            int group = row.GetCell<int>("ActionGroupNumber");
            
            SoundEnum soundEnum = row.GetCell<SoundEnum>("SoundEnum");
            soundEnums.Add(group, soundEnum);
            float soundDelay = row.GetCell<float>("SoundDelay");
            soundDelays.Add(group, soundDelay);

            List<FinisherActionInputInfo> actionInputInfoList = new List<FinisherActionInputInfo>(4);
            // These four lists are parallel and indexed by action position. The other three must
            // be at least as long as ActionsInGroup.
            object[] actionsInGroupArray = row.GetCell<List<object>>("ActionsInGroup").ToArray();
            object[] timeForActionArray = row.GetCell<List<object>>("TimeForAction").ToArray();
            object[] rewardForActionArray = row.GetCell<List<object>>("RewardForAction").ToArray();
            object[] paramArray = row.GetCell<List<object>>("Parameters").ToArray();
            for (int i = 0; i < actionsInGroupArray.Length; i++)
            {
                // The action name must match a FinisherActionType member, or Enum.Parse throws.
                // Times and rewards are converted from whatever type the cell holds.
                FinisherActionType action = (FinisherActionType)Enum.Parse(typeof(FinisherActionType), (string)actionsInGroupArray[i]);
                
                float actionTime = (float)Convert.ChangeType(timeForActionArray[i], typeof(float));
                int rewardCoins = (int)Convert.ChangeType(rewardForActionArray[i], typeof(int));
                object paramObject = paramArray[i];
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                
                
                // A Tap parameter is an "x,y" string stored under "pos", and a Swipe stores its
                // direction under "dir". MultiTap and any other type get an empty dictionary.
                if (action == FinisherActionType.Tap)
                {
                    parameters.Add("pos", ParseVector3((string)Convert.ChangeType(paramObject, typeof(string))));
                }
                else if (action == FinisherActionType.MultiTap)
                {
                    Debug.Log(" Read action " + group + " as a mash!!!");
                }
                else if (action == FinisherActionType.Swipe)
                {
                    parameters.Add("dir", ParseFinisherSwipeDirection((string)Convert.ChangeType(paramObject, typeof(string))));
                }
                actionInputInfoList.Add(new FinisherActionInputInfo(action, actionTime, rewardCoins, parameters));

            }
            sequenceActionInputInfo.Add(group, actionInputInfoList);

        }
        finisherSequenceActionInputInfo = new FinisherSequenceActionInput(sequenceActionInputInfo, soundEnums, soundDelays);
    }

    /// <summary>
    /// Splits at the first comma and parses with invariant culture, leaving z at 0. For example,
    /// "1.5,-2" gives (1.5, -2, 0). A string without a comma makes Substring throw.
    /// </summary>
    protected Vector3 ParseVector3(string vectorString)
    {
        Vector3 vector = Vector3.zero;
        int commaIndex = vectorString.IndexOf(",");
        float x = float.Parse(vectorString.Substring(0, commaIndex), CultureInfo.InvariantCulture);
        float y = float.Parse(vectorString.Substring(commaIndex+1), CultureInfo.InvariantCulture);
        vector.x = x;
        vector.y = y;
        return vector;
    }

    protected int ParseInt(string intString)
    {
        return 5;
    }
    protected FinisherSwipeDirection ParseFinisherSwipeDirection(string enumString)
    {
        return (FinisherSwipeDirection)GHTool.GetEnum(typeof(FinisherSwipeDirection), enumString);
    }

    /// <summary>
    /// For a new boss, the parts are applied after 0.5 seconds through LoadBossCustomizationSoon;
    /// otherwise they are applied at once. Both paths set the same nine categories plus the nose on
    /// bossLWF's MeshRenderer.
    /// </summary>
    public void LoadBossFinisherCustomization(BossInfo bossInfo, bool newBoss = true)
    {
        if (newBoss)
        {
            StartCoroutine(LoadBossCustomizationSoon(bossInfo));
        }
        else
        {
            MeshRenderer mr = bossLWF.GetComponent<MeshRenderer>();
            bc.SwitchCustomization(mr, BossCustomizationCategory.Beard, (int)bossInfo.beardID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Clothes, (int)bossInfo.clothingID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Eye, (int)bossInfo.eyeID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Glasses, (int)bossInfo.glassesID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Hair, (int)bossInfo.hairID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Hat, (int)bossInfo.hatID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Mouth, (int)bossInfo.mouthID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Shoe, (int)bossInfo.shoeID);
            bc.SwitchCustomization(mr, BossCustomizationCategory.Skin, (int)bossInfo.skinID);
            bc.SwitchNoseCustomization(mr, (int)bossInfo.noseID, (int)bossInfo.faceBlemishID, bossInfo.skinID);
        }
        
    }
    public IEnumerator LoadBossCustomizationSoon(BossInfo bossInfo)
    {
        yield return new WaitForSeconds(0.5f);
        MeshRenderer mr = bossLWF.GetComponent<MeshRenderer>();
        bc.SwitchCustomization(mr, BossCustomizationCategory.Beard, (int)bossInfo.beardID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Clothes, (int)bossInfo.clothingID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Eye, (int)bossInfo.eyeID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Glasses, (int)bossInfo.glassesID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Hair, (int)bossInfo.hairID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Hat, (int)bossInfo.hatID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Mouth, (int)bossInfo.mouthID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Shoe, (int)bossInfo.shoeID);
        bc.SwitchCustomization(mr, BossCustomizationCategory.Skin, (int)bossInfo.skinID);
        bc.SwitchNoseCustomization(mr, (int)bossInfo.noseID, (int)bossInfo.faceBlemishID, bossInfo.skinID);
    }

	#endregion
	
}

/*
 * Drives one boss marker on the world map. A tap makes it stare at the player and opens either the
 * building info panel or, for a custom boss, the map's selector. Movement follows a chain of
 * MapBossPositionScript nodes: the boss holds at a node while a countdown runs, then walks to
 * walkTo, and arriving plays the walk-end clip, whose completion event advances to the next node.
 * A coroutine rerolls idle clips every 4 to 10 seconds, and space bosses bob on a sine wave.
 * SetUpMapBoss must run before SetUpBossLWF or SetUpCustomBossLWF, since those read buttonBoss and
 * start the coroutine that reads bossPosition.
 */
using UnityEngine;
using System.Collections;

public class MapBossScript : MonoBehaviour 
{
	public tk2dUIItem mapBossButton;
	public BossLWFSprite mapBossLWF;
	
	public ParticleSystem mapBossAppearPS;	// will be played when boss appears/moves
	
	// the boss to load when button is pressed
	private BossID buttonBoss;
	private StageID buttonStage;
	
	// holder for position data
	private MapBossPositionScript bossPosition;
	
	// variables used for when map boss walk
	private Vector3 fromPosition;
	private Vector3 toPosition;
	
	/// <summary>
	/// Besides UpdateBossMovement, AnimationStartHelper sets this when the walk-start clip begins,
	/// so movement after a hold waits for that clip to start.
	/// </summary>
	private bool isWalking = false;		// if true: boss will move from current spot to 'bossPosition.walkTo' spot
	private bool isSpaceBoss = false;	// if true - boss will aimlessly move around in space
	private float walkTimer = 0f;
	private float walkTotalTime = 0f;
	
	/// <summary>
	/// Negative values never count down, so the boss stays put until UpdateBossMovement or the tap
	/// handler changes it.
	/// </summary>
	private float holdTimer = 0f;	// if greater than 0, the boss will be idle until the timer is over
	
	private string animDirection = string.Empty; // should either say Up or Down or be empty
	
	// time range between random animation clips
	private float minAnimTime = 4f;
	private float maxAnimTime = 10f;
	
	/// <summary>
	/// Space-boss bob: localPosition.y = initY + yOffsetAmount * sin(yOffsetTimer * sinMultiplier).
	/// </summary>
	private float yOffsetTimer;
	private float initY;
	private float sinMultiplier = 5f;
	private float yOffsetAmount = 0.1f;
	
	/// <summary>
	/// True for the first 5 seconds after SetUpCustomBossLWF; taps are ignored meanwhile.
	/// </summary>
	private bool isCustomBossDelay;
	
	// Use this for initialization
	void Start () 
	{
		mapBossButton.OnClick += MapBossButtonHandler;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// walking back and forth on map
		if(isWalking)
		{
			walkTimer += Time.deltaTime;
			// walkTotalTime holds the reciprocal of 1.5 times the distance, so a walk lasts 1.5 s
			// per unit. For a 2-unit walk it is 1/3 and lerpVal reaches 1 after 3 s. Lerp clamps
			// any value past 1.
			float lerpVal = walkTimer * walkTotalTime;
			gameObject.transform.position = Vector3.Lerp(fromPosition, toPosition, lerpVal);
			if(lerpVal >= 1f)
			{
				// Playing the end clip is what advances the chain: AnimationCompleteHelper sees it
				// finish and loads the next node.
				mapBossLWF.PlayAnimation("TownWalkEnd" + animDirection, LWFAnimationClipType.PlayOnce);
				isWalking = false;
			}
		}
		else if(holdTimer > 0f)
		{
			// waiting at a spot for an amount of time
			holdTimer -= Time.deltaTime;
			if(holdTimer <= 0f)
			{
				EndHoldTime();
			}
		}
		else if(isSpaceBoss)
		{
			Vector3 localPos = gameObject.transform.localPosition;
			yOffsetTimer += Time.deltaTime;
			// With sinMultiplier 4 the bob repeats about every 1.57 s and swings 0.1 above and
			// below initY.
			float newY = Mathf.Sin(yOffsetTimer * sinMultiplier);
			localPos.y = yOffsetAmount*newY + initY;
			gameObject.transform.localPosition = localPos;
		}
	}
	
	private void MapBossButtonHandler()
	{
		if(!isCustomBossDelay)
		{
			BossStareAtScreen();
			// Clearing isWalking and setting holdTimer to -1 leaves the boss where it is. Only a
			// space boss keeps bobbing, since Update still reaches that branch.
			isWalking = false;
			holdTimer = -1f;
			if(buttonBoss == BossID.Custom)
			{
				if(MapController.instance.currentMap != null)
				{
					MapController.instance.currentMap.AddSelector(gameObject);
				}
			}
			else
			{
				Singleton<PanelModel>.instance.CreateMapBuildingInfoPanel(transform.position, buttonStage, buttonBoss);
			}
		}
	}


	// NEW MAP
	// get sprite for button boss and play the waiting around animation
	public void SetUpBossLWF(int iBuldingNum, int iBossNum)
	{
		if(mapBossLWF != null)
		{
			// The folder gains a per-building, per-boss suffix; building 2 and boss 3 give
			// "/MapBoss23/".
			mapBossLWF.animationTextureFolder += "/MapBoss" + iBuldingNum.ToString() + iBossNum.ToString() + "/";
			mapBossLWF.Initialize();
			// This uses buttonBoss, so SetUpMapBoss must already have run.
			mapBossLWF.SetSetBossSheet(buttonBoss);
			
			StartCoroutine(PlayBossRandomBossAnimation());
			
			LWFSprite lwfSprite = mapBossLWF.GetComponent<LWFSprite>();
			// These handlers attach to the LWFSprite on mapBossLWF's object and carry the walk
			// chain. The start event begins movement, and the complete event advances to the next
			// node.
			lwfSprite.animationCompleteDelegate += AnimationCompleteHelper;
			lwfSprite.animationStartDelegate += AnimationStartHelper;
		}
	}
	
	public void SetUpCustomBossLWF(int iMap)
	{
		if(mapBossLWF != null)
		{
			mapBossLWF.animationTextureFolder += "Custom/";
			mapBossLWF.Initialize();
			mapBossLWF.SetCustomBossSheet(iMap);
			
			StartCoroutine(PlayBossRandomBossAnimation());
			
			LWFSprite lwfSprite = mapBossLWF.GetComponent<LWFSprite>();
			lwfSprite.animationCompleteDelegate += AnimationCompleteHelper;
			lwfSprite.animationStartDelegate += AnimationStartHelper;

			isCustomBossDelay = true;
			// Invoke calls CustomBossDelay by name after 5 s, lifting the tap lock.
			Invoke("CustomBossDelay", 5f);
		}
	}
	
	private void CustomBossDelay()
	{
		isCustomBossDelay = false;
	}
	
	public void SetUpMapBoss(BossID buttonBoss, StageID buttonStage, MapBossPositionScript bossPosition)
	{
		this.buttonBoss = buttonBoss;
		this.buttonStage = buttonStage;
		
		// Captured once, as the centre line for the space bob.
		initY = gameObject.transform.localPosition.y;
		
		// set up default boss position and behavior
		UpdateBossMovement(bossPosition);
	}
	
	private void UpdateBossMovement(MapBossPositionScript bossPosition)
	{
		this.bossPosition = bossPosition;
		
		// update direction
		Vector3 localScale = mapBossLWF.gameObject.transform.localScale;
		// Right faces right by negating the x scale, and Either picks right half the time. Left
		// and Space keep a positive x.
		if(bossPosition.direction == MapBossPositionScript.FaceDirection.Right ||
			(bossPosition.direction == MapBossPositionScript.FaceDirection.Either &&
			UnityEngine.Random.value < .5f))
		{
			// face right
			mapBossLWF.gameObject.transform.localScale = new Vector3(-1*Mathf.Abs(localScale.x), localScale.y, localScale.z);
		}
		else
		{
			// face left
			mapBossLWF.gameObject.transform.localScale = new Vector3(Mathf.Abs(localScale.x), localScale.y, localScale.z);
		}
		
		// update hold time
		holdTimer = this.bossPosition.holdTime;
		// Without a next node the boss never leaves, whatever holdTime says.
		if(this.bossPosition.walkTo == null)
		{
			holdTimer = -1f;
		}
		
		// update walking
		isWalking = this.bossPosition.walkTo != null && this.bossPosition.holdTime <= 0f;
		// A zero or negative holdTime with a next node starts the walk at once. A positive one
		// idles until Update's countdown calls EndHoldTime.
		if(isWalking)
		{
			StartWalking(true);
		}
		else
		{
			// NEW MAP
			// stand
			mapBossLWF.PlayAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
		}
	}
	
	public void EndHoldTime()
	{
		// Reaching here implies walkTo is set, since holdTimer only stays positive when a next
		// node exists. The return value says whether the walk-start clip can play now or must wait
		// behind an end clip.
		bool playAnimation = InterruptBoss();
		
		// start walking to next location
		StartWalking(playAnimation);
	}
	
	public void AnimationCompleteHelper(string animationName)
	{
		if(animationName == "TownWalkEnd" + animDirection)
		{
			if(bossPosition.walkTo != null)
			{
				UpdateBossMovement(bossPosition.walkTo);
			}
			else
			{
				mapBossLWF.PlayAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
			}
		}
	}
	
	public void AnimationStartHelper(string animationName)
	{
		if(animationName == "TownWalkStart" + animDirection)
		{
			isWalking = true;
		}
	}
	
	public void StartWalking(bool playAnimation)
	{
		// set up variables
		walkTimer = 0f;
		// Assumes walkTo is set. If both nodes share a position, the distance is zero, the value
		// is infinite, and the first Update ends the walk.
		walkTotalTime = 1f / ((bossPosition.walkTo.transform.position - bossPosition.transform.position).magnitude * 1.5f);
		
		fromPosition = bossPosition.transform.position;
		toPosition = bossPosition.walkTo.transform.position;
		// Matching z keeps the boss's depth constant during the Lerp.
		fromPosition.z = toPosition.z;
		
		// set walking animation
		if(playAnimation)
		{
			mapBossLWF.PlayAnimation("TownWalkStart" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		else
		{
			// Queued behind whatever end clip InterruptBoss left playing; isWalking turns true
			// only when this clip starts.
			mapBossLWF.QueueAnimation("TownWalkStart" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		mapBossLWF.QueueAnimation("TownWalk" + animDirection, LWFAnimationClipType.Loop);
	}

	// on boss's random animation gameobject. cycle through random boss animations
	IEnumerator PlayBossRandomBossAnimation()
	{
		// delay a bit first
		yield return new WaitForSeconds(Random.Range(0f, 3f));
		
		BossInfo info = Singleton<BossModel>.instance.GetBossInfo(buttonBoss);
		
		// pick a random animation to play

		if(bossPosition.direction == MapBossPositionScript.FaceDirection.Space)
		{
			// Integer Range excludes its max, so sinMultiplier is 3 or 4 and the loop clip suffix
			// is 1 or 2.
			sinMultiplier = Random.Range(3, 5);
			mapBossLWF.PlayAnimation("TownSpaceLoop" + Random.Range(1, 3).ToString(), LWFAnimationClipType.Loop);
			isSpaceBoss = true;
		}
		else if(info != null && info.bossState == BossState.Unlocked)
		{
			// if the boss is unlocked, play jumping animation
			mapBossLWF.PlayAnimation("TownJumpStart" + animDirection, LWFAnimationClipType.PlayOnce);
			// Unlocked bosses loop the jump. Later ticks leave it alone, since only stand and sit
			// clips are rerolled.
			mapBossLWF.QueueAnimation("TownJump" + animDirection, LWFAnimationClipType.Loop);			
		}
		else if(!isWalking)
		{
			// 80% stand, 20% sit.
			if(Random.value < 0.8f)
			{
				mapBossLWF.PlayAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
			}
			else
			{
				mapBossLWF.PlayAnimation("TownSitStart" + animDirection, LWFAnimationClipType.PlayOnce);
				mapBossLWF.QueueAnimation("TownSit" + animDirection, LWFAnimationClipType.Loop);
			}
		}		
		
		// wait for next one
		float delayTime = Random.Range(minAnimTime, maxAnimTime);
		yield return new WaitForSeconds(delayTime);
		
		while(true)
		{
			// 4 to 10 s between rerolls.
			delayTime = Random.Range(minAnimTime, maxAnimTime);

			// pick random animation
			if(mapBossLWF.currentAnimationClip != null)
			{
				if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownStand" + animDirection)
				{
					float animVal = Random.value;
					// From standing, below 0.4 the boss keeps standing. Then there are 10% each
					// for wave (3-5 loops), balance (1-2), stare (5-9) and jump (1-2), each
					// queueing a return to standing, and the last 20% sits down.
					if(animVal < 0.4f)
					{
						// continue standing
					}
					else if(animVal < 0.5f)
					{
						int balanceCount = Random.Range(3, 6);
						mapBossLWF.PlayAnimation("TownWaveStart" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownWaveLoop" + animDirection, LWFAnimationClipType.Loop, balanceCount);
						mapBossLWF.QueueAnimation("TownWaveEnd" + animDirection, LWFAnimationClipType.PlayOnce);		
						mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
					}
					else if(animVal < 0.6f)
					{
						int balanceCount = Random.Range(1, 3);
						mapBossLWF.PlayAnimation("TownBalanceStart" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownBalanceLoop" + animDirection, LWFAnimationClipType.Loop, balanceCount);
						mapBossLWF.QueueAnimation("TownBalanceEnd" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
					}
					else if(animVal < 0.7f)
					{
						int stareCount = Random.Range(5, 10);
						mapBossLWF.PlayAnimation("TownStareAtScreen" + animDirection, LWFAnimationClipType.Loop, stareCount);
						mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);												
					}
					else if(animVal < 0.8f)
					{
						int jumpCount = Random.Range(1, 3);
						mapBossLWF.PlayAnimation("TownJumpStart" + animDirection, LWFAnimationClipType.PlayOnce);			
						mapBossLWF.QueueAnimation("TownJump" + animDirection, LWFAnimationClipType.Loop, jumpCount);
						mapBossLWF.QueueAnimation("TownJumpEnd" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
					}
					else
					{
						mapBossLWF.PlayAnimation("TownSitStart" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownSit" + animDirection, LWFAnimationClipType.Loop);
					}
				}
				else if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownSit" + animDirection)
				{
					// From sitting, half keep sitting, 15% stare for 5-9 loops, 15% shuffle for
					// 5-9 loops, and 20% stand up.
					float randVal = Random.value;
					if(randVal < .5f)
					{
						// continue sitting
					}
					else if(randVal < 0.65f)
					{
						int stareCount = Random.Range(5, 10);
						mapBossLWF.PlayAnimation("TownSitStareAtScreen" + animDirection, LWFAnimationClipType.Loop, stareCount);
						mapBossLWF.QueueAnimation("TownSit" + animDirection, LWFAnimationClipType.Loop);												
					}
					else if(randVal < 0.8f)
					{
						int shuffleCount = Random.Range(5, 10);
						mapBossLWF.PlayAnimation("TownSitShuffleStart" + animDirection, LWFAnimationClipType.PlayOnce);			
						mapBossLWF.QueueAnimation("TownSitShuffleLoop" + animDirection, LWFAnimationClipType.Loop, shuffleCount);			
						mapBossLWF.QueueAnimation("TownSitShuffleEnd" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownSit" + animDirection, LWFAnimationClipType.Loop);
					}
					else
					{
						mapBossLWF.PlayAnimation("TownSitEnd" + animDirection, LWFAnimationClipType.PlayOnce);
						mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
					}
				}
			}
			else
			{
				// With no clip playing, standing is queued as a fallback.
				mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
			}

			yield return new WaitForSeconds(delayTime);
		}
	}
	
	// clear loop queue and trigger end animation if the current animation warrants it.
	// return could play animation from queue
	private bool InterruptBoss()
	{
		// Returns true when the caller may play its next clip at once, and false when an end clip
		// is playing or queued so the next clip must be queued after it. Clearing the queue first
		// drops pending loops, so an interrupted wave or balance goes straight to its end.
		mapBossLWF.ClearQueue();
		if(mapBossLWF.currentAnimationClip == null)
		{
			return true;
		}
		
		// A clip already ending, or sitting down, is left to finish. With the queue cleared, the
		// sit loop after SitStart is dropped and the caller's clip follows directly.
		if(mapBossLWF.currentAnimationClip.animInfo.animation.Contains("End") ||
			mapBossLWF.currentAnimationClip.animInfo.animation == "TownSitStart" + animDirection)
		{
			// already assigned to end animations, don't do anything
			// or sitting, cant interrupt it
		}
		else if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownJumpStart" + animDirection ||
				mapBossLWF.currentAnimationClip.animInfo.animation == "TownJump" + animDirection)
		{
			// The jump loops without a count, so its end is played immediately rather than queued.
			mapBossLWF.PlayAnimation("TownJumpEnd" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		else if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownWaveStart" + animDirection ||
				mapBossLWF.currentAnimationClip.animInfo.animation == "TownWaveLoop" + animDirection)
		{
			mapBossLWF.QueueAnimation("TownWaveEnd" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		else if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownBalanceStart" + animDirection ||
				mapBossLWF.currentAnimationClip.animInfo.animation == "TownBalanceLoop" + animDirection)
		{
			mapBossLWF.QueueAnimation("TownBalanceEnd" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		else if(mapBossLWF.currentAnimationClip.animInfo.animation == "TownSitShuffleStart" + animDirection ||
				mapBossLWF.currentAnimationClip.animInfo.animation == "TownSitShuffleLoop" + animDirection)
		{
			mapBossLWF.QueueAnimation("TownSitShuffleEnd" + animDirection, LWFAnimationClipType.PlayOnce);
		}
		else
		{
			// the animation change doesn't matter, let the boss do whatever he wants
			return true;
		}
		
		// the boss will play from queue
		return false;
	}
	
	// finish current animation and play stare at screen animation for 15 loops. 
	private void BossStareAtScreen()
	{
		// Sitting is checked after the interrupt, against whatever clip is then current.
		bool playAnimation = InterruptBoss();
		
		// determine what boss will play next
		bool isSitting = BossIsSitting();
		string animName = "TownStareAtScreen";
		if(isSitting)
		{
			animName = "TownSitStareAtScreen";
		}
		else if(isSpaceBoss)
		{
			animName = "TownSpaceStareAtScreen";
		}
		
		if(playAnimation)
		{
			// Stares for 15 loops. The queue below then returns the boss to its base pose, in
			// priority order: space loop, jump, sit or stand.
			mapBossLWF.PlayAnimation(animName + animDirection, LWFAnimationClipType.Loop, 15);
		}
		else
		{
			mapBossLWF.QueueAnimation(animName + animDirection, LWFAnimationClipType.Loop, 15);
		}
		
		BossInfo info = Singleton<BossModel>.instance.GetBossInfo(buttonBoss);
		if(isSpaceBoss)
		{
			mapBossLWF.QueueAnimation("TownSpaceLoop" + Random.Range(1, 3).ToString(), LWFAnimationClipType.Loop);
		}
		else if(info != null && info.bossState == BossState.Unlocked)
		{
			// if the boss is unlocked, play jumping animation
			mapBossLWF.QueueAnimation("TownJumpStart" + animDirection, LWFAnimationClipType.PlayOnce);	
			mapBossLWF.QueueAnimation("TownJump" + animDirection, LWFAnimationClipType.Loop);	
		}
		else if(isSitting)
		{
			mapBossLWF.QueueAnimation("TownSit" + animDirection, LWFAnimationClipType.Loop);
		}
		else
		{
			mapBossLWF.QueueAnimation("TownStand" + animDirection, LWFAnimationClipType.Loop);
		}
	}
	
	// if this gets maintained, maintain the stare at screen function so they are both on the same page
	private bool BossIsSitting()
	{
		// Any sit clip counts, including start, stare and shuffle, except the exact name
		// TownSitEnd.
		if(mapBossLWF.currentAnimationClip != null && 
			mapBossLWF.currentAnimationClip.animInfo.animation.Contains("TownSit") &&
			mapBossLWF.currentAnimationClip.animInfo.animation != "TownSitEnd")
		{
			return true;
		}
		
		return false;
	}
	
	void OnDestroy()
	{
		// Clears PanelModel's mapBuildingPanelPrefab reference when this marker is destroyed.
		Singleton<PanelModel>.instance.mapBuildingPanelPrefab = null;
	}
}

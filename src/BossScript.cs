/*
 * Runs one ragdoll boss built from six body parts: its health, death and timed revival, idle
 * random actions, speech bubble and voice clips, pinning, shock overlays, finisher posing and
 * appearance. InitScriptWithHP must run first, because it fills the part array, indexed by
 * BodyPartType, that most other methods walk. Hits come in through AttackBoss, which scales the
 * damage, lowers currentHP, pays gold, updates the rip visuals and applies wounds. Update sees HP
 * at or below zero and calls KillBoss; the StartRecoveringSoon coroutine later refills HP, and
 * Update turns that into WakeUpBoss. While the boss is alive and neither dragged nor under a
 * drastic effect, Update counts actionTimer down to roll a random action and pushes head and body
 * upward so the ragdoll stands. Many coroutines are started and stopped by name, so starting one
 * again replaces the run already going.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossScript : MonoBehaviour 
{	
	// declarations 
    private const float zMovementAmount = 5f;

    public static readonly float DEFAULT_MAX_HP = 200f;

    // head stand up force
    public static readonly float HEAD_STAND_UP_FORCE = 3200f;
    // body stand up force
    public static readonly float BODY_STAND_UP_FORCE = 1800f;

    /// <summary>
    /// Fatality pose offsets, each added to the head's local position in FinisherHealHelper; hands
    /// sit 0.72 to either side at body height and feet 0.365 to either side further down.
    /// </summary>
    protected Vector3 bodyPositionForFatality    = new Vector3(0, -1.45f, 0);
    protected Vector3 leftHandPositionForFatality  = new Vector3(-0.72f, -1.45f, 0);
    protected Vector3 rightHandPositionForFatality = new Vector3(0.72f, -1.45f, 0);
    protected Vector3 leftFootPositionForFatality  = new Vector3(-0.365f, -2.2f, 0);
    protected Vector3 rightFootPositionForFatality = new Vector3(0.365f, -2.2f, 0);

    protected Vector3 bodyRotationForFatality    = new Vector3(0, 0, 0);
    /// <summary>
    /// Z rotations in degrees for the fatality pose; 322 equals -38, so the hands tilt in opposite
    /// directions by similar amounts.
    /// </summary>
    protected Vector3 leftHandRotationForFatality  = new Vector3(0, 0, 42);
    protected Vector3 rightHandRotationForFatality = new Vector3(0, 0, 322);
    protected Vector3 leftFootRotationForFatality  = new Vector3(0, 0, 0);
    protected Vector3 rightFootRotationForFatality = new Vector3(0, 0, 0);

    public BossActionMachine bossActionMachine;
    public string ownerPlayerID { get; private set; }
    public bool bossDead { get; protected set; }
    public BodyPartBody body;
    public BodyPartHead head;
    public BodyPartHand leftHand;
    public BodyPartFoot leftFoot;
    public BodyPartHand rightHand;
    public BodyPartFoot rightFoot;

	public BossInfo currentBossInfo {get; private set;}

    /// <summary>
    /// Indexed by (int)BodyPartType and filled in InitScriptWithHP; stays null until then, so
    /// methods that loop over it need that call to have happened.
    /// </summary>
    private BodyPart[] allBodyParts;
    /// <summary>
    /// Holds rip helpers for body, hands and feet only; the head has none, so UpdateRips never
    /// touches it.
    /// </summary>
    private RipHelperScriptLWF[] bodyPartRipHelpers;

    /// <summary>
    /// Seconds left before Update rolls the next random action; starting at 5 means a live boss
    /// waits about five seconds before its first action.
    /// </summary>
    private float actionTimer = 5f;
    private float nextRandomActionWait;
    public BossLWFSprite bossLWFSprite;
    public GameObject offscreenCollider;
    /// <summary>
    /// Full health, used for the rip damage fraction, for the refill in StartRecoveringSoon and for
    /// the wake-up check in Update.
    /// </summary>
    private float MAX_HP = 200f;
    /// <summary>
    /// Update treats any HP at or below this value as a death.
    /// </summary>
    private float DEAD_HP = 0f;

    public GameObject bubblePrefab;
    private BubbleScript bossBubble;
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so this picks index 0 to 5 and needs
	/// the part array to hold at least six entries.
	/// </summary>
	public BodyPart RandomBodyPart {get {return allBodyParts[UnityEngine.Random.Range(0,6)];}}

    /// <summary>
    /// Clip cache indexed by (int)BossSound, filled lazily by LoadOneSound and rebuilt empty when
    /// the voice changes.
    /// </summary>
    private AudioClip[] allBossSounds;

    //we are doing the boss finisher
    private bool nextDeathIsFinisher;
    /// <summary>
    /// Damage summed since the last wound spread; ApplyWound resets it once it passes 40.
    /// </summary>
    private float damageCount;

    /// <summary>
    /// Static, so one call to IsInWater affects every boss instance; while set, Update adds no
    /// stand-up force and PlayJumpAction does nothing.
    /// </summary>
    private static bool inWater;
    /// <summary>
    /// Set by SwitchCustomization so the next WakeUpBoss restores the saved look from
    /// currentBossInfo.
    /// </summary>
    private bool resetCustOnRespawn;

    /// <summary>
    /// True from the start of FinisherHealHelper until PerformFinisherCleanUp; while set, ShowText
    /// stays silent and WakeUpBoss skips its comment.
    /// </summary>
    private bool isDoingFinisher;
    /// <summary>
    /// While set, AttackBoss only damages a shield on the hit part and applies no HP loss, gold or
    /// wounds.
    /// </summary>
    private bool isInvincible;

    private GameObject bulletHolePrefab;
    /// <summary>
    /// Recorded only for real weapon hits and passed to the death delegate, so it names the last
    /// real weapon and part, not stage damage.
    /// </summary>
    protected WeaponID lastAttackedBossWeaponID;
    protected BodyPart lastAttackedBossBodyPart;

    public float wallDamageVelocity = 60f;
    public float wallCollideDamage = 1.5f;
    public float wallHitCooldownTime = 3f;

    private BossController bc;
    private bool isBossForward;
    private bool isBossCollidersForward;

    /// <summary>
    /// Nesting counter for drastic effects; greater than zero pauses random actions, stand-up force
    /// and shock effects.
    /// </summary>
    private int currentDrasticEffectCount;

    /// <summary>
    /// When true, the next AttackBoss in weapon balance mode starts a fresh measurement; each kill
    /// sets it again.
    /// </summary>
    protected bool newTestRound = true;
    private DateTime startTestTime = DateTime.Now;
    /// <summary>
    /// Target of the most recent rigidbody Pin call, read by PinRigSoon after its delay.
    /// </summary>
    private Rigidbody pinTo;

    private float testDamageDone;
    private float testCoinEarnt;
    private int testAttackCount;

    /// <summary>
    /// Inline color tags placed in front of text in the balance report; the alert panel reads them
    /// once inlineStyling is enabled.
    /// </summary>
    private string color_white = "^CFFFFFFFF";
    private string color_black = "^C000000FF";
    private string color_red   = "^CFF0000FF";
    private string color_green = "^C00CC00FF";
    private string color_blue  = "^C0000FFFF";

    public bool allowBossSpeech{ get; private set; }

	public BossVoiceID bossVoiceID {get;private set;}

    //HP
    public float currentHP {get; protected set;}

    /// <summary>
    /// True for wallHitCooldownTime seconds after CanHitWall returns true.
    /// </summary>
    public bool wallHitCooldown {get; private set;}

    // used to prevent boss from standup when dragging
    public bool isBeingDragged {get; private set;}

    /// <summary>
    /// Time.time of the last death; StartRecoveringSoon subtracts the time since then from the
    /// wake-up delay.
    /// </summary>
    public float lastKillTime {get; protected set;}

    /// <summary>
    /// Sets defaults and creates the empty sound cache before any Start runs, so PlaySound can work
    /// as soon as the boss exists.
    /// </summary>
    void Awake()
    {
        isBeingDragged = false;

        allowBossSpeech = true;
        wallHitCooldown = false;

        InitSound();
    }

    /// <summary>
    /// Caches the boss controller used by the death and wake delegates, and creates the speech
    /// bubble, which needs head to be assigned already.
    /// </summary>
    void Start()
    {
        bc = Singleton<BossController>.instance;
        InitBubble();

        //hiding stuffs
        isHidding = false;
        stopOtherPin = false;
    }

    /// <summary>
    /// Sets HP only when a non-null battle controller is passed, so other callers get an error log
    /// and leave HP unchanged.
    /// </summary>
    public void SetHPFromBossBattleController(float hp, BossBattleController bbc)
    {
        if (bbc == null)
        {
            Debug.LogError("DON'T USE THIS METHOD THANKS :D ");
            return;
        }
        currentHP = hp;
    }

    public void SetHP(float hp)
    {
        currentHP = hp;
    }

	//used for loading the boss, using the save data given
	public void InitScriptWithHP(float iHP, string ownerPlayerID){
        // Loads a boss from saved data: stores the owner, sets HP, maps each body part into the
        // array by its type, applies the stencil shader, gathers rip helpers and shows rips for
        // the loaded HP.
        this.ownerPlayerID = ownerPlayerID;

		bossDead = false;
        currentHP = iHP;

        // Each part goes to the slot of its BodyPartType value, which is why GetBodyPart and the
        // index-based methods can cast the enum directly.
        allBodyParts = new BodyPart[GHConst.BODY_PART_TYPE_COUNT];

		allBodyParts[(int)BodyPartType.Head] = head;
		allBodyParts[(int)BodyPartType.Body] = body;
		allBodyParts[(int)BodyPartType.LeftHand] = leftHand;
		allBodyParts[(int)BodyPartType.RightHand] = rightHand;
		allBodyParts[(int)BodyPartType.LeftFoot] = leftFoot;
		allBodyParts[(int)BodyPartType.RightFoot] = rightFoot;	

		head.SetStencilShader();
		body.SetStencilShader();
		leftHand.SetStencilShader();
		rightHand.SetStencilShader();
		leftFoot.SetStencilShader();
		rightFoot.SetStencilShader();

		// One slot shorter than the part count because the head gets no rip helper.
		bodyPartRipHelpers = new RipHelperScriptLWF[GHConst.BODY_PART_TYPE_COUNT-1];

		bodyPartRipHelpers[0] = body.GetRipHelperLWF();
		bodyPartRipHelpers[1] = leftHand.GetRipHelperLWF();
		bodyPartRipHelpers[2] = rightHand.GetRipHelperLWF();
		bodyPartRipHelpers[3] = leftFoot.GetRipHelperLWF();
		bodyPartRipHelpers[4] = rightFoot.GetRipHelperLWF();

        // Must come after the helpers are gathered; with HP 100 of 200, for example, every rip
        // shows damage 0.5.
        UpdateRips();

        // A boss saved as dead is killed with updateKillTime false, so lastKillTime keeps any
        // value set earlier and recovery counts from that earlier death instead of from now.
        if(iHP <= 0)
        {
            KillBossNoReward(false);
        }
        else
        {
            //only call this when the boss is still alive!
            StopCoroutine("SayRandomBossTextStartUpSoon");
            // Stopping by name first keeps only one delayed start-up comment pending if the boss
            // is loaded again within half a second.
            StartCoroutine("SayRandomBossTextStartUpSoon");
        }
	}

    /// <summary>
    /// Waits half a second before the start-up comment.
    /// </summary>
    private IEnumerator SayRandomBossTextStartUpSoon()
    {
        yield return new WaitForSeconds(.5f);
        SayRandomBossTextStartUp();
    }

    public void SayRandomBossTextStartUp()
    {
        float bossTextWillBeSpoken = UnityEngine.Random.value;

        BossTextID bossTextID;
        bossTextID = BossTextID.StartUpComment;
        // Shows a random start-up comment with an angry face for 3 seconds and no sound.
        PlayExpressionWithText(
            Singleton<BossModel>.instance.GetRandomBossText(bossTextID),
            BossExpression.Angry,
            3f,
            BossSound.None);
    }
    
    /// <summary>
    /// Needs InitScriptWithHP to have filled the array; before that the array is null.
    /// </summary>
    public BodyPart GetBodyPart(BodyPartType type)
	{
        return allBodyParts[(int)type];
	}
	
    /// <summary>
    /// Checks, in order: death and revival, then HP-triggered death, then the random action timer
    /// and the stand-up force.
    /// </summary>
    void Update () 
	{
        // While dead, the only way back is HP reaching MAX_HP, which StartRecoveringSoon or a
        // direct HP set supplies; that leads to a wake-up without the revive state.
        if (bossDead){
            if (currentHP >= MAX_HP){
                WakeUpBoss(false);
            }
            return;
        }
        if(currentHP <= DEAD_HP)
        {
            // With a finisher pending, zero HP does not kill the boss here and the finisher
            // sequence takes over; the boss also gets no actions or stand-up force meanwhile.
            if (nextDeathIsFinisher)
            {
                return;
            }

            if (!bossDead)
            {
                KillBoss();
            }
            return;
        }

        // The timer only counts down and stops once it reaches zero or below; PlayNextRandomAction
        // sets it again.
        if(actionTimer > 0)
        {
            actionTimer -= Time.deltaTime;
        }

        // Dragging or any drastic effect pauses both the random actions and the stand-up force, so
        // a dragged ragdoll is not pulled upright.
        if(!isBeingDragged && !IsDrasticEffect()){
            if(actionTimer <= 0)
            {
                PlayNextRandomAction();
            }

            // The force is scaled by deltaTime each frame, so the upward push per second stays the
            // same at any frame rate; the head gets the larger push so it rises above the body.
            if (!inWater)
			{
				// standup head and body automatically if boss is not in water
                head.GetComponent<Rigidbody>().AddForce(0, HEAD_STAND_UP_FORCE * Time.deltaTime, 0, ForceMode.Acceleration);
                body.GetComponent<Rigidbody>().AddForce(0, BODY_STAND_UP_FORCE * Time.deltaTime, 0, ForceMode.Acceleration);
			}
        }
    }

    /// <summary>
    /// The bubble is a separate root object made in InitBubble, so it has to be destroyed along
    /// with the boss.
    /// </summary>
    void OnDestroy()
    {
        if (bossBubble != null)
        {
            Destroy(bossBubble.gameObject);
        }
    }

    /// <summary>
    /// Works as a gate: the first call returns true and starts the cooldown, and later calls return
    /// false until wallHitCooldownTime, 3 seconds by default, has passed.
    /// </summary>
    public bool CanHitWall()
    {
        if (wallHitCooldown)
        {
            return false;
        }
        else
        {
            StartCoroutine("WallCooldown");
            return true;
        }
    }

    /// <summary>
    /// Started by name from CanHitWall only while the flag is false, so at most one cooldown runs
    /// at a time.
    /// </summary>
    IEnumerator WallCooldown()
    {
        wallHitCooldown = true;
        yield return new WaitForSeconds(wallHitCooldownTime);
        wallHitCooldown = false;
    }

    public float GetMaxHealth()
    {
        return MAX_HP;
    }

    // toggles the flag that tells boss to not stand up
    public void SetBeingDragged(bool iIsBeingDragged)
    {
        isBeingDragged = iIsBeingDragged;
    }

    // disable dragging
    public void DisableDragging()
    {
        // Clears any touch in progress before disabling, so a part being held when dragging is
        // turned off does not stay attached to the finger.
        for (int i = 0; i < allBodyParts.Length; i++)
        {
            if (allBodyParts[i] != null && allBodyParts[i].draggableObject != null)

            {
                allBodyParts[i].draggableObject.ResetTouch();
                allBodyParts[i].draggableObject.SetDraggable(false);
            }
        }
    }

    // enable dragging
    public void EnableDragging()
    {
        // Checks only the part for null before reaching its draggableObject.
        for (int i = 0; i < allBodyParts.Length; i++)
        {
            if (allBodyParts[i] != null)
            {
                allBodyParts[i].draggableObject.SetDraggable(true);
            }
        }
    }

    /// <summary>
    /// Only the flag changes; AttackBoss reads it on every hit.
    /// </summary>
    public void SetBossInvincible()
    {
        isInvincible = true;
    }

    public void RemoveBossInvincible()
    {
        isInvincible = false;
    }

    public bool IsBossMovedForward()
    {
        return isBossForward;
    }

    /// <summary>
    /// The flag makes this idempotent, so each part moves only once by zMovementAmount, and
    /// MoveBossNormalZ reverses it exactly.
    /// </summary>
    public void MoveBossForwardZ()
    {
        if (isBossForward)
        {
            return;
        }

        for (int i = 0; i < allBodyParts.Length; i++)
        {
            if (allBodyParts[i] != null)
            {
                allBodyParts[i].transform.position =
                allBodyParts[i].transform.position - Vector3.forward * zMovementAmount;
            }
        }

        // The offscreen collider is active only while the boss is shifted forward.
        if (offscreenCollider != null)
        {
            offscreenCollider.SetActive(true);
        }
        isBossForward = true;
    }

    public void MoveBossNormalZ()
    {
        if (!isBossForward)
        {
            return;
        }

        for (int i = 0; i < allBodyParts.Length; i++)
        {
            if (allBodyParts[i] != null)
            {
                allBodyParts[i].transform.position =
                allBodyParts[i].transform.position + Vector3.forward * zMovementAmount;
            }
        }

        if (offscreenCollider != null)
        {
            offscreenCollider.SetActive(false);
        }
        isBossForward = false;
    }

    //move the boss colliders
    public void MoveBossCollidersForwardZ()
    {
        // Unlike the whole-body move, this has no guard flag, so each call shifts the collider
        // centers by another zMovementAmount and calls must be paired with
        // MoveBossCollidersNormalZ.
        for (int i = 0; i < allBodyParts.Length; i ++)
        {
            if (allBodyParts[i] != null)
            {
                CapsuleCollider collider =
                    allBodyParts[i].GetComponent<CapsuleCollider>();

                SphereCollider secondCollider = null;

                // The head prefers its sphere collider even if it has a capsule, and other parts
                // fall back to a sphere only when they have no capsule; only one collider per part
                // is moved.
                if (collider == null || allBodyParts[i].bodyPartType == BodyPartType.Head)
                {
                    secondCollider =
                    allBodyParts[i].GetComponent<SphereCollider>();
                }

                if (collider != null && secondCollider == null)
                {
                    collider.center = collider.center - Vector3.forward * zMovementAmount;
                }
                else if (secondCollider != null)
                {
                    secondCollider.center = secondCollider.center - Vector3.forward * zMovementAmount;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors MoveBossCollidersForwardZ with the same collider choice, adding zMovementAmount back
    /// to the center.
    /// </summary>
    public void MoveBossCollidersNormalZ()
    {
        for (int i = 0; i < allBodyParts.Length; i++)
        {
            if (allBodyParts[i] != null)
            {
                CapsuleCollider collider =
                    allBodyParts[i].GetComponent<CapsuleCollider>();

                SphereCollider secondCollider = null;

                if (collider == null || allBodyParts[i].bodyPartType == BodyPartType.Head)
                {
                    secondCollider =
                    allBodyParts[i].GetComponent<SphereCollider>();
                }

                if (collider != null && secondCollider == null)
                {
                    collider.center = collider.center + Vector3.forward * zMovementAmount;
                }
                else if (secondCollider != null)
                {
                    secondCollider.center = secondCollider.center + Vector3.forward * zMovementAmount;
                }
            }
        }
    }

    /// <summary>
    /// Nested effects count up and down, so the boss stays paused until every started effect has
    /// been stopped.
    /// </summary>
    public bool IsDrasticEffect()
    {
        return currentDrasticEffectCount > 0;
    }

    /// <summary>
    /// Only the first of nested effects puts the action machine in Idle; later starts just raise
    /// the count.
    /// </summary>
    public void StartBossDrasticEffect()
    {
        if (currentDrasticEffectCount == 0 && 
            bossActionMachine != null)
        {
            bossActionMachine.PlayState(BossActionStateID.Idle);
        }
        currentDrasticEffectCount++;
    }

    /// <summary>
    /// Clamped at zero, so an extra stop cannot leave the count negative and block a later start
    /// from forcing Idle.
    /// </summary>
    public void StopBossDrasticEffect()
    {
        currentDrasticEffectCount--;
        if (currentDrasticEffectCount < 0)
        {
            currentDrasticEffectCount = 0;
        }
    }

    private void ResetDrasticCount()
    {
        currentDrasticEffectCount = 0;
    }

    /// <summary>
    /// Loose hands get a 180 degree Z joint limit and disabled colliders; tight hands get 40
    /// degrees, enabled colliders and a reset to 2 units left and right of the body.
    /// </summary>
    public void MakeLimbsLoose(bool iLoose)
    {
        float limit=180f;

        // The hands are made kinematic while being placed so physics cannot shove them during the
        // move, and become dynamic again at the end of the same call.
        if (!iLoose)
        {
            limit = 40f;

            //suspend for a while to make sure its not squeezed out of place
            leftHand.GetComponent<Rigidbody>().isKinematic = true;
            rightHand.GetComponent<Rigidbody>().isKinematic = true;

            leftHand.SetBodyPartPosition(body.transform.position + 2.0f * Vector3.left);
            rightHand.SetBodyPartPosition(body.transform.position + 2.0f * Vector3.right);
        }

        //hand
        if (leftHand.GetComponent<ConfigurableJoint>())
        {
            
            // The limit struct is read from the left hand's joint and written to both hands, so
            // the right hand gets the left's other limit settings too; nothing changes if the left
            // hand has no joint.
            SoftJointLimit handLooseLimit = leftHand.GetComponent<ConfigurableJoint>().angularZLimit;
            handLooseLimit.limit = limit;

            // Severed hands keep their joint limit and collider state.
            if (!leftHand.bodyPartSevered)
            {
                leftHand.GetComponent<ConfigurableJoint>().angularZLimit = handLooseLimit;
                leftHand.GetComponent<Collider>().enabled = !iLoose;
            }

            if (!rightHand.bodyPartSevered)
            {
                rightHand.GetComponent<Collider>().enabled = !iLoose;
                rightHand.GetComponent<ConfigurableJoint>().angularZLimit = handLooseLimit;
            }
        }

        if (!iLoose)
        {
            //done, back to normal physics
            leftHand.GetComponent<Rigidbody>().isKinematic = false;
            rightHand.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    /// <summary>
    /// With more than one player no bubble is made, bossBubble stays null and ShowText only logs
    /// instead of showing text.
    /// </summary>
    void InitBubble()
    {
        if(MultiplayerController.instance.playerCount > 1)
        {
            return;
        }
        GameObject bossBubbleGO = 
            Instantiate(bubblePrefab, 
            Vector3.zero, 
            Quaternion.identity) as GameObject;
        
        bossBubble = bossBubbleGO.GetComponent<BubbleScript>();

        bossBubble.SetBossTransform(head.transform);
        // Fades out at once so the new bubble starts hidden.
        bossBubble.FadeOutText(0);
    }

    public void ToggleAllowBossSpeech(bool toggle)
    {
        allowBossSpeech = toggle;
    }

    /// <summary>
    /// Drops empty text, and also drops text during a finisher, while hidden or when speech is
    /// turned off; any other text replaces what the bubble shows.
    /// </summary>
    public void ShowText(string iString, float time = 3)
    {
        if (iString == null || iString == string.Empty)
        {
            if (GameModel.isTestMode)
            {
                Debug.LogWarning("GH: boss trying to show an empty string");
            }
            return;
        }
        if (isDoingFinisher || isHidding)
        {
            return;
        }
        if (!allowBossSpeech)
        {   
            return;
        }
        // The bubble is placed 0.38 above the head, with z fixed at -2 wherever the head is in
        // depth.
        if (bossBubble != null){
            bossBubble.SetText(iString);
            //place the bubbles two three positions above his head
            Vector3 bubblePosition = head.transform.position ;
            bubblePosition.y += 0.38f;
            bubblePosition.z = -2f;
            
            bossBubble.transform.position = bubblePosition;
            bossBubble.FadeInText();
            // Restarting by name gives the newest text its full time; otherwise an older timer
            // could fade it out early.
            StopCoroutine("DoneShowingText");
            StartCoroutine("DoneShowingText", time);
        }
        else{
            Debug.LogError("can't display:" + iString + " because no bubble text");
        }
        
    }

    /// <summary>
    /// Fades the bubble after time seconds, then waits for the 0.3 second fade plus 0.2 seconds
    /// before the coroutine ends.
    /// </summary>
    IEnumerator DoneShowingText(float time)
    {
        float FADE_TIME = 0.3f;
        yield return new WaitForSeconds(time);
        bossBubble.FadeOutText();
        yield return new WaitForSeconds(FADE_TIME + 0.2f);
    }

    /// <summary>
    /// These forward to the part stored at the enum's index, so they need InitScriptWithHP to have
    /// filled the array.
    /// </summary>
    public void SeverBodyPart(BodyPartType bodyPartType)
    {
        allBodyParts[(int)bodyPartType].SeverBodyPart();
    }

    public void ReconnectBodyPart(BodyPartType bodyPartType)
    {
        allBodyParts[(int)bodyPartType].ReconnectBodyPart();
    }

    // used by finishers
    public void AttachGameObject(BodyPartType bodyPartType, GameObject attachGO)
    {
        allBodyParts[(int)bodyPartType].AttachGameObject(attachGO);
    }

    /// <summary>
    /// Places a bullet hole decal near the hit point on a part, kept within a fixed radius of the
    /// part's center and slightly in front of it.
    /// </summary>
    public void AddBulletHole(BodyPartType bodyPartType, Vector3 attackedPos)
    {
        // The prefab is loaded from Resources on the first call and reused afterward.
        if(bulletHolePrefab == null)
        {
            bulletHolePrefab = Resources.Load("Boss/BulletHolePrefab") as GameObject;
        }

        if(allBodyParts[(int)bodyPartType] == null)
        {
            return;
        }

        // The head gets a wider random scatter, up to 0.25 units, than other parts, up to 0.02.
        Vector2 randomBulletHoleOffset = UnityEngine.Random.insideUnitCircle * (bodyPartType == BodyPartType.Head ? 0.25f : 0.02f);
        Vector3 bulletHolePos = attackedPos + new Vector3(randomBulletHoleOffset.x, randomBulletHoleOffset.y);
        // The hole takes the part's depth before the radius check, so the clamp works in the
        // part's own plane.
        bulletHolePos.z = allBodyParts[(int)bodyPartType].transform.position.z;

        // Each part type gets its own radius; a type not listed keeps 0, which pulls the hole onto
        // the part's center.
        float maxBulletHoleBoundRadius = 0.0f;
        switch(bodyPartType)
        {
            case(BodyPartType.Body):
                maxBulletHoleBoundRadius = 0.4f;
                break;
            case(BodyPartType.Head):
                maxBulletHoleBoundRadius = 1.1f;
                break;
            case(BodyPartType.LeftFoot):
                maxBulletHoleBoundRadius = 0.2f;
                break;
            case(BodyPartType.RightFoot):
                maxBulletHoleBoundRadius = 0.2f;
                break;
            case(BodyPartType.LeftHand):
                maxBulletHoleBoundRadius = 0.18f;
                break;
            case(BodyPartType.RightHand):
                maxBulletHoleBoundRadius = 0.18f;
                break;
        }

        Vector3 directionFromCenterOfBodyPart = bulletHolePos - allBodyParts[(int)bodyPartType].transform.position;
        // Example: on the body, radius 0.4, a hole 0.5 from the center is pulled in along the same
        // direction to exactly 0.4; a hole at 0.3 stays where it is.
        if(directionFromCenterOfBodyPart.sqrMagnitude > maxBulletHoleBoundRadius * maxBulletHoleBoundRadius)
        {
            bulletHolePos = allBodyParts[(int)bodyPartType].transform.position + maxBulletHoleBoundRadius * directionFromCenterOfBodyPart.normalized;
        }

        // A small negative Z offset places the decal just in front of the sprite, a larger one for
        // the head.
        if (bodyPartType == BodyPartType.Head)
        {
            bulletHolePos.z += -0.010f;
        }
        else
        {
            bulletHolePos.z += -0.001f;
        }

        // The decal takes the part's rotation plus a random twist of up to 20 degrees either way
        // about Z, then is parented to the part through AttachGameObject.
        AttachGameObject(bodyPartType, Instantiate(
            bulletHolePrefab, 
            bulletHolePos, 
            allBodyParts[(int)bodyPartType].transform.rotation * Quaternion.Euler(new Vector3(0, 0,UnityEngine.Random.Range(-20f,20f)))) as GameObject);
    }

    /// <summary>
    /// Only the head is handled; it is cut on a random side, each side with equal odds, over iTime
    /// seconds.
    /// </summary>
    public void CutInHalf(BodyPartType iPart, float iTime = 1f){
        switch(iPart){
            case BodyPartType.Head:
                head.CutOffHead(UnityEngine.Random.value > .5?true:false, iTime);
                break;
            case BodyPartType.Body:
                break;
        }
    }

    /// <summary>
    /// Restores the head cut; WakeUpBoss calls this on every wake-up.
    /// </summary>
    public void FixCutInHalf(BodyPartType iPart){
        switch(iPart){
            case BodyPartType.Head:
                head.FixCutOffHead();
                break;
            case BodyPartType.Body:
                break;
        }
    }

    /// <summary>
    /// While true, later Pin calls and plain Unpin calls are ignored; only Unpin(true) clears it.
    /// </summary>
    public bool stopOtherPin{get; private set;}
    /// <summary>
    /// Moves the body to a world point over half a second, then fixes it there with a joint that
    /// has no connected body.
    /// </summary>
    public void Pin(Vector2 iPosition, bool iStopOtherPins = false){
        if (stopOtherPin) return;

        // Drops any earlier pin first, so the boss never holds two pins at once.
        Unpin();

        if (iStopOtherPins)
            stopOtherPin = true;

        // Only x and y come from the target; the body keeps its own depth.
        Vector3 boss_new_pos = (Vector3)iPosition;
        boss_new_pos.z = body.gameObject.transform.position.z;
        GHTool.MoveTo(body.gameObject, boss_new_pos, .5f);
        
        // Unpin may just have started UnpinSoon, which would remove the new joint 0.1 seconds from
        // now, so it is stopped before the pin coroutine starts.
        StopCoroutine("UnpinSoon");
        StartCoroutine("PinPosSoon", boss_new_pos);
    }

    IEnumerator PinPosSoon(Vector3 iPostion){
        yield return new WaitForSeconds(.5f);
        body.gameObject.transform.position = iPostion;
        // A FixedJoint with no connected body holds the body in place in world space.
        body.gameObject.AddComponent<FixedJoint>();
    }

    /// <summary>
    /// Like the point version, but the body ends up joined to the given rigidbody and follows it.
    /// </summary>
    public void Pin(Rigidbody iPinTo, bool iStopOtherPins = false){
        if (iPinTo == null) return;

        // Stored before the stopOtherPin check, and PinRigSoon reads the field when its wait ends,
        // so the joint connects to whichever rigidbody was passed last.
        pinTo = iPinTo;
        if (stopOtherPin) return;

        Unpin();

        if (iStopOtherPins)
            stopOtherPin = true;

        Vector3 boss_new_pos = iPinTo.transform.position;
        boss_new_pos.z = body.gameObject.transform.position.z;
        GHTool.MoveTo(body.gameObject, boss_new_pos, .5f);
        
        StopCoroutine("UnpinSoon");
        StartCoroutine("PinRigSoon", boss_new_pos);
    }

    /// <summary>
    /// Snaps the body to the position captured at call time, then joins it to pinTo.
    /// </summary>
    IEnumerator PinRigSoon(Vector3 iPostion){
        yield return new WaitForSeconds(.5f);
        body.gameObject.transform.position = iPostion;
        FixedJoint fj = body.gameObject.AddComponent<FixedJoint>();
        fj.connectedBody = pinTo;
    }

    /// <summary>
    /// Removes a pin unless a blocking pin is active and iUnpinAStopOtherPins is false.
    /// </summary>
    public void Unpin(bool iUnpinAStopOtherPins = false){

        if (stopOtherPin && !iUnpinAStopOtherPins) return;

        stopOtherPin = false;

        // Destroy of a live joint happens at the end of the frame; with no joint yet, a pending
        // pin is cancelled and UnpinSoon removes any joint made in the meantime.
        FixedJoint fj = body.gameObject.GetComponent<FixedJoint>();
        if (fj != null)
        {
            Destroy(fj);
        }
        else
        {
            StopCoroutine("PinPosSoon");
            StopCoroutine("PinRigSoon");
            StartCoroutine("UnpinSoon");
        }
    }

    /// <summary>
    /// A backup that removes any joint still on the body after 0.1 seconds.
    /// </summary>
    IEnumerator UnpinSoon()
    {
        yield return new WaitForSeconds(.1f);
        FixedJoint fj = body.gameObject.GetComponent<FixedJoint>();
        if (fj) Destroy(fj);
    }

    /// <summary>
    /// Rolls one random value and picks an action by range, then sets how long to wait before the
    /// next roll: nextRandomActionWait plus the action's length, plus the extra 2 seconds added at
    /// the end.
    /// </summary>
    public void PlayNextRandomAction()
    {
        if (bossDead)
        {
            return;
        }

        if (IsDrasticEffect())
        {
            return;
        }

        // Odds by range: 30 percent jump left, 30 percent jump right, 3 percent each dance,
        // smaller shares for other animations and faces, 10 percent a text comment, 1 percent each
        // defend or run, and at .91 or above no action.
        float actionID = UnityEngine.Random.value;

        if (actionID < .3f)
        {
            PlayJumpAction(true);
            // Example: a left jump waits nextRandomActionWait plus 2 here, plus 2 more at the end
            // of the method.
            actionTimer = nextRandomActionWait + 2f;
        }
        else if (actionID < .6f)
        {
            PlayJumpAction(false);
            actionTimer = nextRandomActionWait + 2f;
        }
        else if (actionID < .63f)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Dance1);
            }
            actionTimer = nextRandomActionWait + 3.5f;
        }
        else if (actionID < .66f)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Dance2);
            }

            actionTimer = nextRandomActionWait + 3.8f;   
        }
        else if (actionID < .69f)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Dance3);
            }

            actionTimer = nextRandomActionWait + 12f;        
        }
		else if (actionID < .715f)
		{
			if (bossActionMachine != null)
			{
                bossActionMachine.PlayState(BossActionStateID.WaveAndLaugh);
			}

			actionTimer = nextRandomActionWait + 1.2f; // animation length
		}
        else if (actionID < .73f)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Fly);
            }

            actionTimer = nextRandomActionWait + 6f; // animation length   
        }
        else if (actionID < .75f)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Flap);
            }

            actionTimer = nextRandomActionWait + 2.6f; // animation length   
        }
        else if (actionID < .76f)
        {
            PlayExpression(BossExpression.Surprised,
                            .9f,
                            BossSound.Ah);

            actionTimer = nextRandomActionWait + 1.5f;  
        }
        else if (actionID < .77f)
        {
            PlayExpression(BossExpression.Happy,
                            1.5f,
                            BossSound.ShortLaugh0);

            actionTimer = nextRandomActionWait + 2f;  
        }
        else if (actionID < .78f)
        {
            PlayExpression(BossExpression.Ehehe,
                            1.2f,
                            BossSound.Whacked);

            
            actionTimer = nextRandomActionWait + 2f;
        }
        else if (actionID < .79f)
        {
            // Sound and face are picked on their own, so any of the four pairs can occur, and a
            // fart comment follows 60 percent of the time.
            BossSound playFartSound = UnityEngine.Random.value < .5f ? BossSound.ShortLaugh1 : BossSound.ShortLaugh2;
            BossExpression faceExpression = UnityEngine.Random.value < .5f ? BossExpression.Sad : BossExpression.Blush;
            PlayExpression(faceExpression,
                1.5f,
                playFartSound);

            actionTimer = nextRandomActionWait + 2f;

            if (UnityEngine.Random.value < .6f)
            {
                ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.Fart));
            }
        }
        else if (actionID < .89f)
        {
            // Half the time a general mad comment, otherwise a comment tied to the current stage.
            string bossText = String.Empty;
            if (UnityEngine.Random.value < .5f)
            {
                bossText = Singleton<BossModel>.instance.GetRandomBossText(BossTextID.MadComment);
            }
            else
            {
                bossText = Singleton<BossModel>.instance.GetRandomBossStageText(Singleton<StageController>.instance.currentStage.stageID);
            }

            PlayExpressionWithText(bossText,
                BossExpression.Angry,
                3f,
                BossSound.None);

            actionTimer = nextRandomActionWait + 5f;
        }
        else if (actionID < .9f)
        {
            // Defend and run are skipped during a battle or finisher sequence, and then the timer
            // is not set here.
            if (!Singleton<BossBattleController>.instance.isDoingBattleSequence && !Singleton<FinisherController>.instance.isDoingFinisherSequence)
            {
                if (bossActionMachine != null)
                {
                    bossActionMachine.PlayState(BossActionStateID.BossDefend);
                }

                actionTimer = nextRandomActionWait + 5f;
            }
        }
        else if (actionID < .91f)
        {
            if (!Singleton<BossBattleController>.instance.isDoingBattleSequence && !Singleton<FinisherController>.instance.isDoingFinisherSequence)
            {
                if (bossActionMachine != null)
                {
                    bossActionMachine.PlayState(BossActionStateID.RunAroundScreen);
                }
                actionTimer = nextRandomActionWait + 5f;
            }
        }

        // When no branch set the timer, and the timer was at or below zero as Update requires,
        // this 2 seconds is the whole wait before the next roll.
        actionTimer += 2f;

    }

    /// <summary>
    /// Applies the same upward push to head and body, with a sideways push on the body only, so the
    /// body leads the jump; it does nothing while dead or in water.
    /// </summary>
    public void PlayJumpAction(bool iIsLeft)
    {
        if (bossDead || inWater)
        {
            return;
        }

        float jumpForceX = 275f;
        // The int overload of Random.Range excludes 900, so the push is a whole number from 530 to
        // 899; the sideways push is 275 to the right or left.
        float jumpForceY = UnityEngine.Random.Range(530, 900);

        if (iIsLeft)
        {
            jumpForceX *= -1f;
        }

        head.GetComponent<Rigidbody>().AddForce(0, jumpForceY, 0, ForceMode.Acceleration);
        body.GetComponent<Rigidbody>().AddForce(jumpForceX, jumpForceY, 0, ForceMode.Acceleration);
    }

    #region test mode
    /// <summary>
    /// Same steps as KillBoss but without the bossDead guard, so it runs the death steps and
    /// delegates even when the boss is already dead.
    /// </summary>
    public virtual void TEST_KillBoss()
    {
        bool playDeadEffects = true;

        currentHP = 0;

        lastKillTime = Time.time;

        bool needSendToServer = false;

        if (bossActionMachine != null)
        {
            bossActionMachine.PlayState(BossActionStateID.Dead);
        }

        if (playDeadEffects)
        {
            if (UnityEngine.Random.value < .5f)
            {
                if (UnityEngine.Random.value < .5f)
                {
                    ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.DeadComment));
                }
                else
                {
                    ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.MadComment));
                }
            }
        }
        bossDead = true;

        if (GameModel.isWeaponBalanceMode)
        {
            PrintTestRecords();
            newTestRound = true;
        }

        //update all other players that the boss is killed
        if (Singleton<GameController>.instance.BossKilledDelegate != null)
        {
            Singleton<GameController>.instance.BossKilledDelegate(this.currentBossInfo.bossID);
        }

        StopCoroutine("StartRecoveringSoon");
        StartCoroutine("StartRecoveringSoon");

        if (bc.bossDeathDelegate != null)
        {
            bc.bossDeathDelegate(ownerPlayerID, needSendToServer, lastAttackedBossWeaponID, lastAttackedBossBodyPart, false);
        }

    }

    #endregion

    /// <summary>
    /// Performs a death: zero HP, kill time, Dead state, maybe a comment, balance report, kill
    /// notifications and the recovery timer; a second call while dead does nothing.
    /// </summary>
    public virtual void KillBoss(bool playDeadEffects = true)
    {   
        if (bossDead)
        {
            return;
        }

        currentHP = 0;

        // Recorded before the recovery coroutine starts, which measures the wake-up delay from
        // this moment.
        lastKillTime = Time.time;

        bool needSendToServer = false;

        if (bossActionMachine != null)
        {
            bossActionMachine.PlayState(BossActionStateID.Dead);
        }

        if (playDeadEffects)
        {
            // Each comment comes up with about 25 percent odds, and half of deaths stay silent.
            if (UnityEngine.Random.value < .5f)
            {
                if (UnityEngine.Random.value < .5f)
                {
                    ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.DeadComment));
                }
                else
                {
                    ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.MadComment));
                }
            }
        }

        bossDead = true;

        if (GameModel.isWeaponBalanceMode)
        {
            PrintTestRecords();
            newTestRound = true;
        }

        //update all other players that the boss is killed
        if (Singleton<GameController>.instance.BossKilledDelegate != null)
        {
            // Sends the boss ID of currentBossInfo, so a kill needs a loaded boss info to reach
            // this line.
            Singleton<GameController>.instance.BossKilledDelegate(currentBossInfo.bossID);
        }


        StopCoroutine("StartRecoveringSoon");
        // Restarting by name keeps one recovery timer per boss, counted from the latest kill.
        StartCoroutine("StartRecoveringSoon");

        // this is used for multiplayermode to check for finisher/ dead player
        if (bc.bossDeathDelegate != null)
        {
            // needSendToServer is always false here, and the last flag passed is false.
            bc.bossDeathDelegate(ownerPlayerID, needSendToServer, lastAttackedBossWeaponID, lastAttackedBossBodyPart, false);
        }
    }

    /// <summary>
    /// Waits out the rest of the wake-up time, healing every part along the way, then refills HP so
    /// Update wakes the boss.
    /// </summary>
    protected IEnumerator StartRecoveringSoon()
    {
        // Example: a wake-up time of 10 seconds with a kill 3 seconds ago waits 7 seconds; a kill
        // older than the wake-up time waits 0.
        float wakeUpTime = GetCurrentWakeUpTime() - (Time.time - lastKillTime);
        if (wakeUpTime < 0)
        {
            wakeUpTime = 0;
        }
        if (allBodyParts == null)
        {
            yield break;
        }
        
        foreach(BodyPart bodyPart in allBodyParts)
        {
            if(bodyPart != null)
            {
                // Healing ends half a second before the wait does, so the parts look whole just
                // before the boss gets up.
                bodyPart.HealOverTime(wakeUpTime - 0.5f);
            }
        }

        yield return new WaitForSeconds(wakeUpTime);

        // HP is refilled only if the boss is still dead; a revive during the wait has already
        // handled it.
        if(bossDead)
        {
            currentHP = MAX_HP;
        }
    }
    
    /// <summary>
    /// Only the local player's own boss gets the fairy multiplier; bosses owned by other players
    /// use the plain time.
    /// </summary>
    public float GetCurrentWakeUpTime()
    {
        if (ownerPlayerID == Singleton<AccountModel>.instance.loginName)
        {
            return GetDefaultWakeUpTime() *
                Singleton<FairyController>.instance.decreaseReviveTimeBonus;
        }
        else
        {
            return GetDefaultWakeUpTime();
        }
    }

    /// <summary>
    /// Example: a minimum of 5, a rate of 0.5 and level 10 give 10 seconds, cut down to the maximum
    /// if that is lower; the level is cast to int first.
    /// </summary>
    private float GetDefaultWakeUpTime()
    {
        float timeToWakeUp = 
            Singleton<ServerVarsModel>.instance.reviveTimeMin;
        timeToWakeUp += ((int)Singleton<PlayerModel>.instance.level) *
            Singleton<ServerVarsModel>.instance.reviveTimeIncreaseRate;

        if (timeToWakeUp > Singleton<ServerVarsModel>.instance.reviveTimeMax)
        {
            timeToWakeUp = Singleton<ServerVarsModel>.instance.reviveTimeMax;
        }

        return timeToWakeUp;
    }

    /// <summary>
    /// Lets saved kill times carry over, so a boss loaded as dead wakes on the original schedule.
    /// </summary>
    public void SetLastKillTime(float lastKillTime)
    {
        this.lastKillTime = lastKillTime;
    }

    /// <summary>
    /// Sends the expression, duration and sound to the action machine as a dictionary with the keys
    /// it reads; the high-priority flag chooses the state, and a dead boss plays nothing.
    /// </summary>
    public void PlayExpression(BossExpression bossExpression, float expressionDuration = 3f, BossSound playBossSound = BossSound.None, bool highPriority = false)
    {
        if (bossDead)
        {
            return;
        }
        Dictionary<string, object> expressionInfo = new Dictionary<string, object>();
        expressionInfo.Add("BossExpression", bossExpression);
        expressionInfo.Add("Duration", expressionDuration);
        expressionInfo.Add("Sound", playBossSound);   

        if (highPriority)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.ExpressionHighPriority,
                    expressionInfo);
            }
        }
        else
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.ExpressionLowPriority,
                expressionInfo);
            }
        }
    }

    /// <summary>
    /// The text and the face are handled apart, so the text can be dropped by ShowText's checks
    /// while the face still plays.
    /// </summary>
    public void PlayExpressionWithText(string text, BossExpression bossExpression, float expressionDuration = 3f, BossSound playBossSound = BossSound.None, bool highPriority = false)
    {     
        ShowText(text);
        PlayExpression(bossExpression, expressionDuration, playBossSound, highPriority);
    }

    public void PlayBossTextFromID(BossTextID bossTextID)
    {
        ShowText(Singleton<BossModel>.instance.GetRandomBossText(bossTextID));
    }

    /// <summary>
    /// Set by the finisher flow; while true, Update leaves zero HP alone instead of killing.
    /// </summary>
    public void SetNextKillIsFinisher(bool nextKillIsFinisher)
    {
        nextDeathIsFinisher = nextKillIsFinisher;
    }

    #region boss Finisher stuffs
    public bool IsBossDoingFinisher()
    {
        return isDoingFinisher;
    }

    //called from the fatality controller
    public void PerformBossFinisherHeal(Vector3 healToPosition, float totalHealTime)
    {
        // The coroutine runs on this boss and is not stopped by name, so a second call runs
        // alongside the first.
        StartCoroutine(FinisherHealHelper(healToPosition, totalHealTime));
    }

    /// <summary>
    /// Spends 70 percent of the time healing and flying the head to the target, then 30 percent
    /// snapping every other part into the fatality pose around it.
    /// </summary>
    protected IEnumerator FinisherHealHelper(Vector3 healToPosition, float totalHealTime)
    {
        isDoingFinisher = true;
        // bossBubble is null in multiplayer.
        if(bossBubble != null && bossBubble.isShowing)
        {
            bossBubble.FadeOutText();
        }

        // Example: with totalHealTime 2, the head moves for 1.4 seconds and the limbs settle for
        // 0.6.
        float healTime = 0.7f * totalHealTime;
        float quickFixTime = 0.3f * totalHealTime;
        //heal all of them
        foreach (BodyPart bodyPart in allBodyParts)
        {
            if (bodyPart != null)
            {
                bodyPart.HealOverTime(healTime);
            }
        }

        //head go to position!
        head.ToggleRigidBodyKinematic(true);
        // The head keeps its own local z and takes only x and y from the target, turning upright
        // over the same span.
        head.SetBodyPartPositionOverTime(
            new Vector3(healToPosition.x,healToPosition.y, head.transform.localPosition.z), 
            healTime
        );
        head.SetBodyPartRotationOverTime(Vector3.zero, healTime);

        yield return new WaitForSeconds(healTime);

        // Every part goes kinematic so the pose positions are not undone by physics or joints.
        foreach (BodyPart bodyPart in allBodyParts)
        {
            if(bodyPart != null)
            {
                bodyPart.ToggleRigidBodyKinematic(true);
            }
        }

        // Offsets are added to the head's position after its move, so the pose forms around
        // wherever the head ended up.
        body.SetBodyPartPositionOverTime(
             head.transform.localPosition + bodyPositionForFatality,
             quickFixTime
        );
        leftHand.SetBodyPartPositionOverTime(
              head.transform.localPosition + leftHandPositionForFatality,
              quickFixTime
       );
        leftFoot.SetBodyPartPositionOverTime(
              head.transform.localPosition + leftFootPositionForFatality,
              quickFixTime
        );
        rightHand.SetBodyPartPositionOverTime(
             head.transform.localPosition + rightHandPositionForFatality,
             quickFixTime
        );
        rightFoot.SetBodyPartPositionOverTime(
            head.transform.localPosition + rightFootPositionForFatality,
            quickFixTime
        );

        body.SetBodyPartRotationOverTime(bodyRotationForFatality, quickFixTime);
        leftHand.SetBodyPartRotationOverTime(leftHandRotationForFatality, quickFixTime);
        leftFoot.SetBodyPartRotationOverTime(leftFootRotationForFatality, quickFixTime);
        rightHand.SetBodyPartRotationOverTime(rightHandRotationForFatality, quickFixTime);
        rightFoot.SetBodyPartRotationOverTime(rightFootRotationForFatality, quickFixTime);
    }

    /// <summary>
    /// Only visibility changes; physics state stays as the finisher left it.
    /// </summary>
    public void PerformFinisherBossDissapear()
    {
        foreach (BodyPart bodyPart in allBodyParts)
        {
            if (bodyPart != null)
            {
                bodyPart.ToggleBodyPartVisibility(false);
            }
        }
    }

    /// <summary>
    /// Ends a finisher: clears the flag, shows every part and hands them back to physics.
    /// </summary>
    public void PerformFinisherCleanUp()
    {
        isDoingFinisher = false;

        // The head was made kinematic at the start of FinisherHealHelper, and the loop below
        // covers it again along with the rest.
        head.ToggleRigidBodyKinematic(false);

        foreach (BodyPart bodyPart in allBodyParts)
        {
            if (bodyPart != null)
            {
                bodyPart.ToggleBodyPartVisibility(true);
            }
        }

        foreach (BodyPart bodyPart in allBodyParts)
        {
            if (bodyPart != null)
            {
                bodyPart.ToggleRigidBodyKinematic(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Same as the full overload with no extra coins dropped on the ground.
    /// </summary>
    public void AttackBoss(float iDamageAmount, float iCoinPerHit, WoundID iWoundID, WeaponID iWeaponID, BodyPart iBodyPart, BossActionStateID iActionStateID = BossActionStateID.Ouch)
    {
        AttackBoss(iDamageAmount, iCoinPerHit, iWoundID, iWeaponID, iBodyPart, 0f, iActionStateID);

    }

    public void AttackBoss(float iDamageAmount, float iCoinPerHit, WoundID iWoundID, WeaponID iWeaponID, BodyPart iBodyPart, float iDropCoinsOnGround, BossActionStateID iActionStateID = BossActionStateID.Ouch)
    {
        //if the boss is invincible, and the destroy shield!
        if (isInvincible && iBodyPart.GetComponent<BodyPartShield>() != null)
        {
            // The shield takes the damage at a point up to 1 unit right and up of the part, even
            // though the boss itself takes none below.
            iBodyPart.GetComponent<BodyPartShield>().DamageShield(iDamageAmount, iBodyPart.transform.position + new Vector3(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 0));
        }
        // Dead or invincible bosses take no damage, gold or wounds; a shield hit above still
        // happens.
        if (bossDead || isInvincible)
        {
            return;
        }

        // No-weapon and stage-weapon hits leave the last recorded weapon and part as they were.
        if (iWeaponID != WeaponID.NoWeapon && iWeaponID != WeaponID.StageWeapon)
        {
            lastAttackedBossBodyPart = iBodyPart;
            lastAttackedBossWeaponID = iWeaponID;
        }

        // Two fairy damage multipliers apply before HP drops, and the fairy coin bonus adds to the
        // coins dropped.
        iDamageAmount *= Singleton<FairyController>.instance.increseDamageBonus;
        iDamageAmount *= Singleton<FairyController>.instance.GetFairyBonusMagnitudeByCategory(iWeaponID);
        iDropCoinsOnGround += Singleton<FairyController>.instance.coinBossHitBonus;

        currentHP -= iDamageAmount;

        // Example: 2 coins per hit with a beginner bonus of 1.5 and a multiplayer factor of 0.5
        // gives 1.5 gold, further scaled by the battle factor during a battle.
        float goldAmount = iCoinPerHit * Singleton<PlayerModel>.instance.beginnerBonus;
        goldAmount *= MultiplayerController.instance.GetMultiplayerNerfAmount();
        if (Singleton<BossBattleController>.instance.isDoingBattleSequence)
        {
            goldAmount *= Singleton<ServerVarsModel>.instance.bossBattleNerf;
        }

        Singleton<PlayerModel>.instance.AddGold(goldAmount);
        // The coin count is cast to int, so fractions of a coin are dropped, as with 2.7 becoming
        // 2.
        Singleton<StageController>.instance.DropCoins((int)iDropCoinsOnGround, iBodyPart.transform.position);

        UpdateRips();	
        
        // The first hit after a kill starts a new measurement; coins are counted before bonuses,
        // damage after the fairy multipliers.
        if (GameModel.isWeaponBalanceMode)
        {
            if (newTestRound)
            {
                StartRecording();
            }

            testCoinEarnt += iCoinPerHit;
            testDamageDone    += iDamageAmount;
            testAttackCount++;
        }

        // HP is not clamped here; Update finds any value at or below zero on its next frame and
        // handles the death.
        damageCount += iDamageAmount;

        // Hits on special parts are worn by the head.
        if(iBodyPart is BodyPartSpecial)
        {
            ApplyWound(iDamageAmount, iWoundID, iWeaponID, allBodyParts[(int)BodyPartType.Head],iActionStateID);
        }
        else
        {
            ApplyWound(iDamageAmount, iWoundID, iWeaponID, iBodyPart, iActionStateID);
        }

        // Fires after damage and wounds are applied, so listeners see the updated HP.
        if (Singleton<GameController>.instance.BossAttackedDelegate != null)
        {
            Singleton<GameController>.instance.BossAttackedDelegate(this);
        }
    }
    
    /// <summary>
    /// Sets every rip helper to the fraction of HP lost; example: 150 HP of 200 gives 0.25, and HP
    /// below zero gives more than 1.
    /// </summary>
    private void UpdateRips()
    {
        foreach(RipHelperScriptLWF rip in bodyPartRipHelpers)
        {
            if(rip != null)
            {
                rip.SetDamage(1 - currentHP / MAX_HP);
            }
        }
    }

    /// <summary>
    /// Listed wound types spread over a part once more than 40 damage has gathered, and the action
    /// state plays after that.
    /// </summary>
    public virtual void ApplyWound(float iDamageAmount, WoundID iWoundID, WeaponID iWeaponID, BodyPart iBodyPart, BossActionStateID iActionStateID = BossActionStateID.Ouch)
    {
        if(iWoundID == WoundID.Bruise ||
           iWoundID == WoundID.Cut ||
           iWoundID == WoundID.Burn ||
           iWoundID == WoundID.Bandage ||
           iWoundID == WoundID.Freeze ||
           iWoundID == WoundID.Swollen)
        {
            // Example: three hits of 15 reach 45 on the third hit, which spreads the wound and
            // resets the count to 0.
            if(iBodyPart != null && damageCount > 40)
            {
                damageCount = 0;
                iBodyPart.ApplyWoundSpread(iWoundID, 0.5f);
            }
        }
        else if(iWoundID == WoundID.NoWound
            && bossActionMachine != null)
        {
            bossActionMachine.PlayState(iActionStateID);
        }

        if (bossActionMachine != null)
        {
            bossActionMachine.PlayState(iActionStateID);
        }
    }

    private void HealBoss()
    {
        currentHP = MAX_HP;
    }

    /// <summary>
    /// Starts a loop that runs until StopContinuousHeal stops it by name; calling start twice
    /// without a stop runs two loops.
    /// </summary>
    public void StartContinuousHeal()
    {
        StartCoroutine("HealContinuously");
    }

    public void StopContinuousHeal()
    {
        StopCoroutine("HealContinuously");
    }

    private IEnumerator HealContinuously()
    {
        float updatesPerSecond = 10f;
        // Ten ticks a second, each one tenth of the per-second heal constant.
        float healPerLoop = GHConst.BOSS_HEAL_SPEED_PER_SECOND/ updatesPerSecond;


        while (true)
        {
            BossBattleHealByAmount(healPerLoop);
            yield return new WaitForSeconds(1/updatesPerSecond);
        }
    }

    private void BossBattleHealByAmount(float amount)
    {
        UpdateRips();
    }

    /// <summary>
    /// Fills HP first so Update does not see zero HP and kill the boss again right after the
    /// wake-up.
    /// </summary>
    public void ReviveBoss()
    {
        HealBoss();
        WakeUpBoss(true);
    }

    /// <summary>
    /// Brings the boss back to life; the revived path also plays the Revive state and heals every
    /// part at once, while the plain path relies on the healing done during recovery.
    /// </summary>
    public virtual void WakeUpBoss(bool iIsRevived)
    {

        // A comment shows with 20 percent odds, never during a finisher.
        if (UnityEngine.Random.value < .2f && !isDoingFinisher)
        {
            if (iIsRevived)
            {
                ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.WakeUp));
            }
            else
            {
                ShowText(Singleton<BossModel>.instance.GetRandomBossText(BossTextID.Revived));
            }
        }

        if (iIsRevived)
        {
            if (bossActionMachine != null)
            {
                bossActionMachine.PlayState(BossActionStateID.Revive);
            }

            foreach (BodyPart bp in allBodyParts)
            {
                if (bp != null)
                {
                    bp.HealNow();
                }
            }
            Debug.Log("REVIVING");
        }

        bossDead = false;

        FixCutInHalf(BodyPartType.Head);

        // A temporary look from SwitchCustomization is undone here, once.
        if (resetCustOnRespawn)
        {
            resetCustOnRespawn = false;
            ResetBossCustomization();
        }

        if (bc.bossWokeUpDelegate != null)
        {
            bc.bossWokeUpDelegate(ownerPlayerID, iIsRevived);
        }
    }

    /// <summary>
    /// Kills without gold, comments or kill notifications, only setting the Dead state and starting
    /// recovery.
    /// </summary>
    public void KillBossNoReward(bool updateKillTime = true)
    {
        if(bossDead)
        {
            return;
        }

        currentHP = 0;

        if(bossActionMachine != null)
        {
            bossActionMachine.PlayState(BossActionStateID.Dead);

        }

        bossDead = true;

        // With false, recovery uses whatever lastKillTime already holds, so time already spent
        // dead counts toward waking.
        if (updateKillTime)
        {
            lastKillTime = Time.time;
        }

        StopCoroutine("StartRecoveringSoon");
        StartCoroutine("StartRecoveringSoon");
    }
    
    /// <summary>
    /// Sized to the number of BossSound names, which assumes their values run from 0 without gaps.
    /// </summary>
    private void InitSound()
    {
        allBossSounds = new AudioClip[Enum.GetNames(typeof(BossSound)).Length];
    }

    /// <summary>
    /// Changing voice clears the cache so clips reload from the new voice's folder; setting the
    /// same voice keeps the cache.
    /// </summary>
    public void SetBossVoice(BossVoiceID bossVoiceID)
    {
        if (this.bossVoiceID == bossVoiceID)
        {
            return;
        }

        this.bossVoiceID = bossVoiceID;
        InitSound();
    }

    /// <summary>
    /// A null slot means not loaded yet, so a clip that loads as null is looked up again on each
    /// request.
    /// </summary>
    private AudioClip GetOneSound(BossSound iBossSound)
    {
        AudioClip sound = allBossSounds[(int)iBossSound];
        if (sound == null)
        {
            sound = LoadOneSound(iBossSound);
        }
        return sound;
    }

    public AudioSource PlaySound(BossSound iBossSound)
    {
        AudioClip temp;
        AudioSource audioSource = null;
        temp = GetOneSound(iBossSound);

        if (temp != null)
        {
            audioSource = AudioController.instance.PlayBossSound(temp, head.transform.position, Singleton<GameModel>.instance.bossVoiceVolume );
        }

        return audioSource;
    }

    /// <summary>
    /// Looks in the Common folder first, then the current voice's folder, then Default, and caches
    /// whatever it finds.
    /// </summary>
    private AudioClip LoadOneSound(BossSound iBossSound)
    {
        AudioClip soundClip;
        //check the common folder
        soundClip = Resources.Load("Audio/BossSound/Common/sound" + iBossSound.ToString()) as AudioClip;

        // if the sound isnt in the common folder, check the - bossvoiceID folder
        if (soundClip == null)
        {
            string bossVoiceString = bossVoiceID.ToString();
            soundClip = Resources.Load("Audio/BossSound/" + bossVoiceString + "/sound" + iBossSound.ToString()) as AudioClip;
        }

        // show default for null sounds
        if (soundClip == null && iBossSound != BossSound.None)
        {
            // The Default folder is skipped for BossSound.None.
            string bossVoiceString = "Default";
            soundClip = Resources.Load("Audio/BossSound/" + bossVoiceString + "/sound" + iBossSound.ToString()) as AudioClip;

        }

        // if it's null still, then it really is null - log an error
        if (soundClip == null)
        {
            Debug.LogError(iBossSound + " for " + bossVoiceID + " is still null");
        }

        allBossSounds[(int)iBossSound] = soundClip;

        return soundClip;
    }

    /// <summary>
    /// The nose is drawn with the skin's blemish, so changing the nose uses the current skin and
    /// changing the skin redraws the current nose.
    /// </summary>
    public void SwitchCustomization(BossCustomizationCategory iCategory, int iCustomization, bool resetOnRespawn = false)
    {
        MeshRenderer meshRender = bossLWFSprite.GetComponentInChildren<MeshRenderer>();

        if (meshRender != null)
        {
            if (iCategory == BossCustomizationCategory.Nose)
            {
                bc.SwitchNoseCustomization(meshRender, iCustomization, 
                    (int) Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(BossCustomizationCategory.Nose,iCustomization).faceBlemishID,
                    currentBossInfo.skinID);
            }
            else
            {
                bc.SwitchCustomization(meshRender, iCategory, iCustomization);
                if (iCategory == BossCustomizationCategory.Skin)
                {
                    bc.SwitchNoseCustomization(meshRender, (int)currentBossInfo.noseID, 
                        (int) Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(BossCustomizationCategory.Nose,(int)currentBossInfo.noseID).faceBlemishID, 
                        (SkinID)iCustomization);
                }
            }

        }

        // The change only lasts until the next wake-up when requested; false never clears an
        // earlier request.
        if (resetOnRespawn)
        {
            resetCustOnRespawn = true;
        }
    }

    /// <summary>
    /// Reapplies every saved customization from currentBossInfo; does nothing without boss info or
    /// a renderer.
    /// </summary>
    public void ResetBossCustomization()
    {
        if (currentBossInfo != null)
        {
            MeshRenderer meshRender = bossLWFSprite.GetComponentInChildren<MeshRenderer>();

            if (meshRender != null)
            {
                bc.SwitchAllCustomization(meshRender, currentBossInfo);
            }
        }
    }

    /// <summary>
    /// Each loader sets currentBossInfo and the voice before the sprite sheet, so later sounds use
    /// the new voice.
    /// </summary>
    public void LoadBossCustomization(BossInfo iInfo)
    {
        currentBossInfo = iInfo;
        SetBossVoice(iInfo.bossVoiceID);
        bossLWFSprite.SetBossSheet(iInfo);
    }

    public void LoadSetBossCustomization(BossID iBoss)
    {
        BossInfo iInfo = Singleton<BossModel>.instance.GetBossInfo(iBoss);
        currentBossInfo = iInfo;
        SetBossVoice(iInfo.bossVoiceID);
        bossLWFSprite.SetSetBossSheet(iBoss);
    }

    public virtual void LoadCustomBossCustomization(int iMap)
    {
        // iMap counts from 1, while the custom boss list counts from 0.
        BossInfo iInfo = Singleton<BossModel>.instance.GetCustomBoss(iMap - 1);
        currentBossInfo = iInfo;
        SetBossVoice(iInfo.bossVoiceID);

        if (bossLWFSprite != null)
        {
            bossLWFSprite.SetCustomBossSheet(iMap);
        }
    }

    /// <summary>
    /// Reaches only the BodyParts that GetComponentsInChildren finds by default, so parts on
    /// inactive objects keep the old folder.
    /// </summary>
    public void ChangeAllTexturePathsTo(string iPath)
    {
        BodyPart[] allParts = GetComponentsInChildren<BodyPart>();

        bossLWFSprite.animationTextureFolder = iPath;

        foreach (BodyPart bp in allParts)
        {
            if (bp.skinLWFSprite)
                bp.skinLWFSprite.animationTextureFolder = iPath;
            if (bp.clothesLWFSprite)
                bp.clothesLWFSprite.animationTextureFolder = iPath;
        }
    }

    /// <summary>
    /// Initializes the boss sprite and then every part's skin and clothes sprites that exist.
    /// </summary>
    public void InitAllLWFParts()
    {
        bossLWFSprite.Initialize();

        BodyPart[] allParts = GetComponentsInChildren<BodyPart>();
        foreach (BodyPart bp in allParts)
        {
            if (bp.skinLWFSprite)
                bp.skinLWFSprite.Initialize();
            if (bp.clothesLWFSprite)
                bp.clothesLWFSprite.Initialize();
        }
    }

    public void LoadSkeletonBoss(BossInfo iBossInfo)
    {
        currentBossInfo = iBossInfo;
        SetBossVoice(iBossInfo.bossVoiceID);
    }

    /// <summary>
    /// Static setter for the shared water flag, affecting all bosses at once.
    /// </summary>
    public static void IsInWater(bool iInWater)
    {
        inWater = iInWater;
    }

    /// <summary>
    /// Starts a balance measurement: clears the counters and records the start time; the next kill
    /// ends it.
    /// </summary>
    private void StartRecording()
    {
        newTestRound = false;
        startTestTime = DateTime.Now;

        testDamageDone = 0f;
        testCoinEarnt = 0f;
        testAttackCount = 0;
    }

    /// <summary>
    /// Shows a balance report for the round since StartRecording, flagging coin totals, coin rates
    /// and round length outside target ranges.
    /// </summary>
    protected void PrintTestRecords()
    {
        bool shouldPrintAll = false;
        bool shouldPrint    = false;
        
        // Wall-clock time from DateTime, not game time, so pauses count.
        double totalTime = (DateTime.Now - startTestTime).TotalSeconds;
        double goldPerSecond = testCoinEarnt / totalTime;
        double attackPerSecond = testAttackCount / totalTime;
       
        string goldMsg = color_green + "(Good)";
        string timeMsg = color_green + "(Good)";
        string cpsMsg =  color_green + "(Good)";

        float  goldSuggest = 0f;

        // Basic and locked weapons aim for 50 to 100 coins at 3.5 to 6.5 per second; others aim
        // for 100 to 150 at 6.7 to 10.
        WeaponLevel weaponLevel = (WeaponLevel)Singleton<WeaponController>.instance.currentWeaponManager.weaponLevel;
        if (weaponLevel == WeaponLevel.Basic || weaponLevel == WeaponLevel.Locked)
        {
            goldSuggest = 75f;
            
            if (testCoinEarnt < 50)
            {
                goldMsg = color_red + "(< 50)";
                shouldPrint = true;
            }
            else if (testCoinEarnt > 100)
            {
                goldMsg = color_red + "(> 100)";
                shouldPrint = true;
            }

            if (goldPerSecond < 3.5)
            {
                cpsMsg = color_red + "(< 3.5)";
            }
            else if (goldPerSecond > 6.5)
            {
                cpsMsg = color_red + "(> 6.5)";
            }
        }
        else
        {
            goldSuggest = 125f;
            // print special weapon
            if (testCoinEarnt < 100)
            {
                goldMsg = color_red + "(< 100)";
                shouldPrint = true;
            }
            else if (testCoinEarnt > 150)
            {
                goldMsg = color_red + "(> 150)";
                shouldPrint = true;
            }

            if (goldPerSecond < 6.7f)
            {
                cpsMsg = color_red + "(< 6.7)";
            }
            else if (goldPerSecond > 10)
            {
                cpsMsg = color_red + "(> 10)";
            }
        }
       
        // A round should last 10 to 20 seconds.
        if (totalTime < 10)
        {
            timeMsg = color_red + "(Too Fast)";
            shouldPrint = true;
        }
        else if (totalTime > 20)
        {
            timeMsg = color_red + "(Too Long)";
            shouldPrint = true;
        }

        // Targets assume a 15 second kill; example: 200 HP at 2 attacks a second suggests 6.67
        // damage per attack, and 75 coins suggests 2.5 per attack.
        double damageSuggest =         MAX_HP /      15f / attackPerSecond;
        double goldSuggestPerAttack = goldSuggest / 15f / attackPerSecond;

        if (totalTime < 60)
        {

            // With shouldPrintAll false, every round under 60 seconds shows the panel; setting it
            // true limits the panel to rounds flagged by the coin or time checks.
            if (!shouldPrintAll || (shouldPrintAll && shouldPrint))
            {
                AlertPanelScript panel = 
                    Singleton<PanelModel>.instance.CreateAlertPanel(
                        color_black + "Weapon Level: " + color_green + weaponLevel + "\n" +
                        color_black + "Time: " + color_green + totalTime.ToString("0.##s") + " " + timeMsg + "\n" + 
                        color_black + "Coins: " + color_green + testCoinEarnt.ToString("0.##") + " " + goldMsg + " sug: " + goldSuggestPerAttack.ToString("0.##") + "\n" +
                        color_black + "Coins/Sec: "  + color_green + goldPerSecond.ToString("0.##") + " " + cpsMsg + "\n" +
                        color_black + "Total Dmg: " + color_green + testDamageDone.ToString("0.##")  + " sug: " + damageSuggest.ToString("0.##") + "\n" 
                        ,                    
                        AlertPanelSize.Normal);

                // White base color and inline styling let the color tags in the text render.
                panel.description.color = Color.white;
                panel.description.inlineStyling = true;
                panel.bigCloseButtonNeedToDestroyPanel = false;
            }
        }
    }

    public void PrintOutCurrentInfo()
    {
        Debug.LogError("Hat: " + currentBossInfo.hatID);
        Debug.LogError("Hair: " + currentBossInfo.hairID);
        Debug.LogError("Eyes: " + currentBossInfo.eyeID);
        Debug.LogError("Glasses: " + currentBossInfo.glassesID);
        Debug.LogError("Nose: " + currentBossInfo.noseID);
        Debug.LogError("Mouth: " + currentBossInfo.mouthID);
        Debug.LogError("Beard: " + currentBossInfo.beardID);
        Debug.LogError("Clothes: " + currentBossInfo.clothingID);
        Debug.LogError("Shoes: " + currentBossInfo.shoeID);
        Debug.LogError("Skin: " + currentBossInfo.skinID);
    }

    /// <summary>
    /// Overlay prefabs for the shock effect; hands and feet share one prefab each, mirrored on the
    /// left side.
    /// </summary>
    public GameObject bossShockHeadPrefab;
    public GameObject bossShockBodyPrefab;
    public GameObject bossShockHandPrefab;
    public GameObject bossShockFootPrefab;

    /// <summary>
    /// A one-time shock with two blinks.
    /// </summary>
    public void PlayShockAction()
    {
        PlayShockAction(false);
    }

    /// <summary>
    /// Cancelling any pending stop first makes the latest duration the one that counts.
    /// </summary>
    public void PlayShockAction(float iDuration)
    {
        CancelInvoke("StopShockAction");
        PlayShockAction(true);
        Invoke("StopShockAction", iDuration);
    }

    /// <summary>
    /// Skipped while dead or during a drastic effect; the flag makes the blinking loop continue
    /// until StopShockAction.
    /// </summary>
    public void PlayShockAction(bool iPlayUntilStopped)
    {
        if (bossDead || IsDrasticEffect())
        {
            return;
        }

        stillElectrifying = iPlayUntilStopped;

        // Restarting by name does not stop blink loops already running, so overlapping shocks each
        // keep their own overlays until their loop ends.
        StopCoroutine("PlayShockActionEnum");
        StartCoroutine("PlayShockActionEnum");
    }

    /// <summary>
    /// Creates six overlays, parents each to its part, sets them in front of it and starts the
    /// blinking.
    /// </summary>
    private IEnumerator PlayShockActionEnum()
    {
        tk2dSprite headShocked =  GameObject.Instantiate(bossShockHeadPrefab).GetComponent<tk2dSprite>();
        tk2dSprite bodyShocked =  GameObject.Instantiate(bossShockBodyPrefab).GetComponent<tk2dSprite>();
        tk2dSprite leftHandShocked = GameObject.Instantiate(bossShockHandPrefab).GetComponent<tk2dSprite>();
        tk2dSprite rightHandShocked = GameObject.Instantiate(bossShockHandPrefab).GetComponent<tk2dSprite>();
        tk2dSprite leftFootShocked = GameObject.Instantiate(bossShockFootPrefab).GetComponent<tk2dSprite>();
        tk2dSprite rightFootShocked = GameObject.Instantiate(bossShockFootPrefab).GetComponent<tk2dSprite>();

        tk2dSprite[] allShockedSprite = new tk2dSprite[6];
        allShockedSprite[0] = headShocked;
        allShockedSprite[1] = bodyShocked;
        allShockedSprite[2] = leftHandShocked;
        allShockedSprite[3] = rightHandShocked;
        allShockedSprite[4] = leftFootShocked;
        allShockedSprite[5] = rightFootShocked;
        
        AttachGameObject(BodyPartType.Head,     headShocked.gameObject);
        AttachGameObject(BodyPartType.Body,     bodyShocked.gameObject);
        AttachGameObject(BodyPartType.LeftHand, leftHandShocked.gameObject);
        AttachGameObject(BodyPartType.RightHand,rightHandShocked.gameObject);
        AttachGameObject(BodyPartType.LeftFoot, leftFootShocked.gameObject);
        AttachGameObject(BodyPartType.RightFoot,rightFootShocked.gameObject);

        for (int i = 0; i < allShockedSprite.Length; i++)
        {
            tk2dSprite onePart = allShockedSprite[i];
            // Local position 0.1 in front of the part once it is parented.
            onePart.transform.localPosition = new Vector3(0, 0, -0.1f);
            // The left hand and foot use the same prefabs as the right, flipped by a negative x
            // scale.
            if (onePart == leftHandShocked || onePart == leftFootShocked)
            {
                onePart.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            onePart.transform.localRotation = Quaternion.identity;
        }

        StartCoroutine(BlinkElectrifiedPartsEnum(allShockedSprite));

        yield return new WaitForSeconds(1f);
    }

    private bool stillElectrifying;

    /// <summary>
    /// Each blink is 0.14 seconds visible then 0.09 seconds faded to alpha 0.1; at least two
    /// blinks, about 0.46 seconds, and more while stillElectrifying is true.
    /// </summary>
    private IEnumerator BlinkElectrifiedPartsEnum(tk2dSprite[] iAllElectrifiedSprite)
    {
        int numBlinks = 2;
        float stayIn  = 0.14f;
        float stayOut = 0.09f;

        for (int i = 0; i < numBlinks || stillElectrifying ; i++)
        {
            yield return new WaitForSeconds(stayIn);

            for (int j = 0; j < iAllElectrifiedSprite.Length; j++)
            {
                iAllElectrifiedSprite[j].color = new Color(1, 1, 1, 0.1f);
            }

            yield return new WaitForSeconds(stayOut);

            for (int j = 0; j < iAllElectrifiedSprite.Length; j++)
            {
                iAllElectrifiedSprite[j].color = new Color(1, 1, 1, 1f);
            }
        }

        // Removes the overlays when blinking ends.
        for (int j = 0; j < iAllElectrifiedSprite.Length; j++)
        {
            Destroy(iAllElectrifiedSprite[j].gameObject);
        }
    }

    /// <summary>
    /// Ends blinking after the current blink and resets actionTimer to nextRandomActionWait, so the
    /// next random action comes sooner.
    /// </summary>
    public void StopShockAction()
    {
        stillElectrifying = false;
        actionTimer = nextRandomActionWait;
    }

    /// <summary>
    /// While set, ShowText stays silent.
    /// </summary>
    public bool isHidding { get; private set; }

    /// <summary>
    /// Hides every part's sprites and turns their colliders into triggers, so nothing bumps into
    /// the hidden boss physically but trigger events still fire.
    /// </summary>
    public void HideBoss()
    {
        isHidding = true;
        body.spritesContainer.gameObject.SetActive(false);

        head.spritesContainer.gameObject.SetActive(false);

        leftHand.spritesContainer.gameObject.SetActive(false);
        leftFoot.spritesContainer.gameObject.SetActive(false);

        rightHand.spritesContainer.gameObject.SetActive(false);
        rightFoot.spritesContainer.gameObject.SetActive(false);

        body.GetComponent<CapsuleCollider>().isTrigger = true;

        head.fullHeadCollider.isTrigger = true;

        leftHand.GetComponent<CapsuleCollider>().isTrigger = true;
        leftFoot.GetComponent<CapsuleCollider>().isTrigger = true;
        rightHand.GetComponent<CapsuleCollider>().isTrigger = true;
        rightFoot.GetComponent<CapsuleCollider>().isTrigger = true;
    }

    /// <summary>
    /// Undoes HideBoss: sprites come back and the colliders collide again.
    /// </summary>
    public void ShowBoss()
    {
        isHidding = false;
        body.spritesContainer.gameObject.SetActive(true);

        head.spritesContainer.gameObject.SetActive(true);

        leftHand.spritesContainer.gameObject.SetActive(true);
        leftFoot.spritesContainer.gameObject.SetActive(true);

        rightHand.spritesContainer.gameObject.SetActive(true);
        rightFoot.spritesContainer.gameObject.SetActive(true);

        body.GetComponent<CapsuleCollider>().isTrigger = false;

        head.fullHeadCollider.isTrigger = false;

        leftHand.GetComponent<CapsuleCollider>().isTrigger = false;
        leftFoot.GetComponent<CapsuleCollider>().isTrigger = false;
        rightHand.GetComponent<CapsuleCollider>().isTrigger = false;
        rightFoot.GetComponent<CapsuleCollider>().isTrigger = false;
    }
}

/*
 * Runs a whale weapon that drops onto the floor, inflates as the player taps it, and bursts into
 * guts once enough taps build up. InitWeapon places it on the floor and queues the Enter, Land and
 * Idle animations. AnimationCompleteHandler turns on growth only after Land completes. Taps and
 * InflateForObjective raise tapCount, Update drains it after a pause, and UpdateSize turns it into
 * a Grow frame and a collider radius, or an explosion. Start must run before any tap so the Grow
 * frame range is cached.
 */
using UnityEngine;
using System.Collections;

public class ExplodingWhaleWeaponScript : LWFWeaponScript {
	public AudioClip landSound;
	public AudioClip deflateSound;
	public AudioClip inflateSound;
	
	public GameObject whaleGuts;
	
	protected Vector3 colliderCenter = Vector3.zero;
	
	/// <summary>
	/// Tap total at which UpdateSize explodes the whale, and also the divisor that maps tapCount to
	/// a growth fraction from 0 to 1.
	/// </summary>
	protected int EXPLODE_COUNT = 40;
	protected float DEFLATION_RATE = 15f;		// number of taps the whale deflates per second
	protected float DEFLATION_DELAY = 0.3f;		// time after last tap before deflation starts
	protected float RADIUS_INIT = 2.5f;
	protected float RADIUS_FINAL = 5f;
	
	/// <summary>
	/// Set true only when the Land animation completes, and cleared by DoExplosion and
	/// DestroyWeapon, so taps before landing or after bursting are ignored.
	/// </summary>
	protected bool canGrow;
	protected bool isDeflating;
	/// <summary>
	/// True when InflateForObjective made the latest inflation; a real tap clears it, and
	/// DoExplosion reads it to award the objective.
	/// </summary>
	private bool lastTapFromDubstepGun;
	
	/// <summary>
	/// Kept as a float because Update drains it by fractional amounts each frame.
	/// </summary>
	protected float tapCount;
	protected float tapTimer;
	
	/// <summary>
	/// Filled in Start from the Grow clip; both stay 0 if that clip's info is missing.
	/// </summary>
	protected int growAnimStartFrame;
	protected int growAnimFrameCount;
	
	private BodyPart bodyPart;
	
	public ExplodingWhaleAnim defaultAnimation
	{
		get
		{
			return GetEnum(lwfSprite.defaultAnimation);
		}
	}
	
	public ExplodingWhaleAnim currentAnimation
	{
		get
		{
			return GetEnum(lwfSprite.currentAnimation);
		}
	}
	
	/// <summary>
	/// Null or empty names map to None; any other name goes to Enum.Parse, which throws for a name
	/// that is not in the enum.
	/// </summary>
	protected ExplodingWhaleAnim GetEnum(string enumString)
	{
		ExplodingWhaleAnim result = ExplodingWhaleAnim.None;
		if (string.IsNullOrEmpty(enumString))
		{
			return result;
		}
		
		object resultObject = System.Enum.Parse(typeof(ExplodingWhaleAnim), enumString);
		if (resultObject != null)
		{
			return (ExplodingWhaleAnim)resultObject;
		}
		else
		{
			return result;
		}
	}
	
	protected override void Awake () {
		base.Awake();
		// Caches the prefab's collider centre so DropCollider can slide the collider back down to
		// it.
		colliderCenter = ((CapsuleCollider)collider).center;
	}

	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		
		// Resets growth so a reinitialised whale starts uninflated and ignores taps until Land
		// completes.
		canGrow = false;
		isDeflating = false;
		tapCount = 0f;
		tapTimer = 0f;
		
		((CapsuleCollider)collider).radius = RADIUS_INIT;
		
		float offset;
		// The level 1 whale is drawn 1.5 times larger and sits higher above the floor hit point
		// (6.25 units instead of 4.25).
		if (weaponLevel == 1)
		{
			transform.localScale = Vector3.one * 1.5f;
			offset = 6.25f;
		}
		else
		{
			transform.localScale = Vector3.one;
			offset = 4.25f;
		}
		
		// Casts straight down from the world origin for up to 20 units against the Wall layer
		// only; if nothing is hit, the whale keeps its position. Its own z is kept either way.
		LayerMask wallMask = 1 << LayerMask.NameToLayer("Wall");
		RaycastHit hitInfo;
		if (Physics.Raycast(Vector3.zero, Vector3.down, out hitInfo, 20f, wallMask)) {
			Vector3 pos = hitInfo.point;
			pos.y += offset;
			pos.z = transform.position.z;
			transform.position = pos;
		}
		
		lwfSprite.SetDefaultAnimation(ExplodingWhaleAnim.Idle);
		
		lwfSprite.PlayAnimation(ExplodingWhaleAnim.Enter, LWFAnimationClipType.PlayOnce);
		lwfSprite.QueueAnimation(ExplodingWhaleAnim.Land, LWFAnimationClipType.PlayOnce);
		lwfSprite.QueueAnimation(ExplodingWhaleAnim.Idle, LWFAnimationClipType.Loop);
		
		StartCoroutine ("DropCollider");
	}
	
	/// <summary>
	/// Over 0.2 seconds, slides the collider centre from 10 units above the cached centre down to
	/// it. Lerp clamps its factor, so the last frame lands exactly on the centre.
	/// </summary>
	private IEnumerator DropCollider()
	{
		float startTime = Time.time;
		float duration = 0.2f;
		float endTime = startTime + duration;
		
		Vector3 startPos = colliderCenter + (Vector3.up * 10f);
		Vector3 endPos = colliderCenter;
		
		while (true)
		{
			((CapsuleCollider)collider).center = Vector3.Lerp(startPos, endPos, (Time.time - startTime) / duration);
			
			if (Time.time >= endTime)
			{
				yield break;
			}
			
			yield return null;
		}
	}
	
	protected override void Start () {
		TouchableObject to = GetComponent<TouchableObject>();
		if (to != null) {
			to.touchEventDelegate += TouchAction;
		}
		
		// UpdateSize scrubs through these frames directly rather than playing the clip.
		LWFAnimationInfo info = lwfSprite.GetLWFAnimationInfo( ExplodingWhaleAnim.Grow );
		if ( info != null ) {
			growAnimStartFrame = info.startFrame;
			growAnimFrameCount = info.frameCount;
		}
	}

	protected void TouchAction (int touchIndex, TouchType touchType, Vector3 position) {
		// Only a touch that begins counts, and only once the whale has landed.
		if (touchType == TouchType.Began && canGrow) {
			AudioController.instance.PlaySound(inflateSound);
			
			lastTapFromDubstepGun = false;
			
			tapCount++;
			tapTimer = 0f;
			isDeflating = false;
			
			UpdateSize();
		}
	}
	
	protected override void AnimationCompleteHandler (string animation)
	{
		if (animation == "Enter") {
			Singleton<MainCameraScript>.instance.shakeCamera(0.5f, 0.03f);
			AudioController.instance.PlaySound(landSound);
		} else if (animation == "Land") {
			canGrow = true;
		}
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		// After the last tap nothing happens for DEFLATION_DELAY seconds, then tapCount drains at
		// 15 per second. For example, 10 taps empty in about 0.3 + 0.67 seconds. The deflate sound
		// plays once per deflation, because each tap clears isDeflating.
		if (canGrow && tapCount > 0f) {
			tapTimer += Time.deltaTime;
			if (tapTimer >= DEFLATION_DELAY) {
				if (!isDeflating) {
					isDeflating = true;
					AudioController.instance.PlaySound(deflateSound);
				}
				
				tapCount -= DEFLATION_RATE * Time.deltaTime;
				if (tapCount < 0f) tapCount = 0f;
				UpdateSize();
			}
		}
	}
	
	/// <summary>
	/// Handles three cases: empty (back to Idle), full (explode), or in between. With tapCount 20,
	/// the fraction is 0.5, the frame is start + half the Grow count, and the radius is 2.5 × 0.5 +
	/// 2.5 = 3.75.
	/// </summary>
	protected void UpdateSize () {
		
		if ( tapCount <= 0f ) {
			if ( currentAnimation != ExplodingWhaleAnim.Idle ) {
				lwfSprite.PlayAnimation(ExplodingWhaleAnim.Idle, LWFAnimationClipType.Loop);
			}
		} else if (tapCount >= EXPLODE_COUNT) {
			DoExplosion();
		} else {
			
		
			// Stops playback so the frame set by hand below is not advanced by the sprite.
			if ( lwfSprite.isPlaying ) {
				lwfSprite.Stop();
			}	
			
			float percentage = tapCount / EXPLODE_COUNT;
			
			int frameOffset = (int) (growAnimFrameCount * percentage);
			
			lwfSprite.lwf.rootMovie.GotoFrame(growAnimStartFrame + frameOffset);
			
			((CapsuleCollider)collider).radius = (RADIUS_FINAL - RADIUS_INIT) * percentage + RADIUS_INIT;
		}
	}
	
	/// <summary>
	/// Adds 9 taps at once. isDeflating is set so no deflate sound plays later, and tapTimer is
	/// left as is.
	/// </summary>
	public void InflateForObjective()
	{
		if (canGrow) {
			lastTapFromDubstepGun = true;
			tapCount += 9;
			isDeflating = true;
			UpdateSize();
		}
	}
	
	/// <summary>
	/// Stores the body part and makes the boss puke 2 seconds later; a second hit before then
	/// replaces the stored part.
	/// </summary>
	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		this.bodyPart = bodyPart;
		Invoke("Puke", 2f);
		return base.AttackBoss(bodyPart, position);
	}
	
	private void Puke()
	{	
		BossScript boss = bodyPart.bossScript;
		
		// Skipped if the boss died in the meantime. The puke particles spawn just in front of and
		// below the head, and are parented to it so they follow it.
		if (!boss.bossDead) {
			boss.PlayExpression(BossExpression.Puke, 3f, BossSound.Puke, true);
			GameObject puke = Instantiate(Resources.Load("Boss/BossPukePS") as GameObject, boss.head.transform.position + 0.1f * Vector3.back + boss.head.transform.rotation * (0.8f*Vector3.down), boss.head.transform.rotation) as GameObject;
			puke.transform.parent = boss.head.transform;
		}
	}

	public override GameObject DoExplosion ()
	{
		// Growth is turned off first, so later taps and Update do nothing to the burst whale.
		canGrow = false;
		
		AudioController.instance.PlayWeaponSound(destroySounds, transform.position);
		
		// Spawns three guts using sprites WhaleGuts01 to WhaleGuts03, each registered with the
		// WeaponController.
		for (int i = 1; i <= 3; i++)
		{
			GameObject managedGuts = Instantiate (whaleGuts, transform.position, Quaternion.identity) as GameObject;
			managedGuts.GetComponentInChildren<tk2dSprite>().SetSprite("WhaleGuts0"+i);
			Singleton<WeaponController>.instance.RegisterWeapon(managedGuts);
		}
		
		GameObject gameObject = base.DoExplosion();
		
		Singleton<MainCameraScript>.instance.shakeCamera(0.5f, 0.05f);
		
		// did we just tap the whale from the dubstep gun?
		if (lastTapFromDubstepGun) {
			Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objDubstepWhale);
		}
		
		// Moved off screen rather than destroyed at once; DestroyWeapon runs 2 seconds later.
		transform.position = GHConst.POS_OFF_SCREEN;
		
		lwfSprite.PlayAnimation(ExplodingWhaleAnim.Enter, LWFAnimationClipType.Stop);
		
		lastTapFromDubstepGun = false;
		Invoke("DestroyWeapon", 2f);
		
		return gameObject;
	}

	public override void DestroyWeapon() {
		canGrow = false;
		StartCoroutine("DelayDestroy");
	}
	
	/// <summary>
	/// Resets the sprite to a stopped Enter clip and waits one frame before the base destroy runs.
	/// </summary>
	private IEnumerator DelayDestroy()
	{
		lwfSprite.PlayAnimation(ExplodingWhaleAnim.Enter, LWFAnimationClipType.Stop);
		
		yield return null;
		
		base.DestroyWeapon();
	}
}

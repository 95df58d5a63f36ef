/*
 * Drives a fish weapon through three phases: flopping about, inflating and rising, and, once
 * popped, spraying spikes and darting off like a released balloon. InitWeapon resets the per-use
 * state and starts the Inflate and Flop coroutines, and Flop keeps kicking the fish until Inflate
 * sets isInflated. While inflated, Update grows the scale and capsule, and FixedUpdate lifts
 * either the fish or the boss part it has stuck to. Collisions either attach the fish to a boss
 * part or, at the top wall, trigger an explosion. Pop and DestroyWeapon both end inflation by
 * shooting spikes, and Pop then hands control to Balloon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlowfishWeaponScript : WeaponScript
{
	protected override void Awake()
	{
		base.Awake();
		this.theRigidBody = base.GetComponent<Rigidbody>();
		this.inflatedColliderRigidBody = base.GetComponentInChildren<Rigidbody>();
		this.capsuleCollider = base.GetComponent<CapsuleCollider>();
		// The sphere collider stays off until Inflate enables it.
		this.inflatedCollider.enabled = false;
		// The eye's starting local position is the centre of the square that MoveEye keeps it
		// inside.
		this.eyeInitPosition = this.eye.transform.localPosition;
		this.newEyePosition = this.eyeInitPosition;
	}

	protected override void Update()
	{
		// Grows the capsule radius by inflateRate per second until it reaches
		// inflatedColliderRadius; the last step can pass the target by up to one frame's growth.
		if (this.isInflated && this.inflatedColliderRadius > this.capsuleCollider.radius)
		{
			this.capsuleCollider.radius += this.inflateRate * Time.deltaTime;
		}
		if (this.isInflated && base.transform.localScale.x < 1f)
		{
			// Inflate drops the scale to 0.5, and this grows it back by one unit per second, so
			// full size returns after about half a second, possibly a little over 1 on the last
			// frame.
			base.transform.localScale = Vector3.one * (base.transform.localScale.x + Time.deltaTime);
		}
	}

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		// Restores what Pop and Balloon change (gravity, capsule, spin cap, popped flag, scale),
		// so each InitWeapon starts from a deflated, unpopped state.
		this.theRigidBody.useGravity = true;
		this.capsuleCollider.enabled = true;
		this.theRigidBody.maxAngularVelocity = 7f;
		this.hasPopped = false;
		this.eye.SetActive(false);
		base.transform.localScale = Vector3.one;
		if (this.dragger != null)
		{
			this.dragger.EnableDrag();
		}
		// Uses the deflated gradient here and switches to grad2 in Inflate; customization is
		// reapplied after each sprite change.
		GHTool.ChangeSprite(this.grad, this.grad1);
		base.ApplyCustomization(this.currentCustomization);
		// Starts both coroutines by name so that Pop can stop them with StopCoroutine using the
		// same names.
		base.StartCoroutine("Inflate");
		base.StartCoroutine("Flop");
	}

	protected void FixedUpdate()
	{
		// While free, records the position at every physics step; AttachToObject snaps back to it.
		if (!this.hasAttached)
		{
			this.lastPosition = base.transform.position;
		}
		if (this.isInflated)
		{
			this.MoveEye();
			if (!this.hasAttached)
			{
				// A steady upward force makes the free inflated fish rise.
				this.theRigidBody.AddForce(Vector3.up * this.inflateAcceleration, ForceMode.Force);
			}
			else if (this.attachedBodyPart.bodyPartType == BodyPartType.Body)
			{
				// On the boss body the lift is applied at the fish's position, while other parts
				// get a plain AddForce.
				this.attachedBodyPart.AddForceAtPosition(Vector3.up * this.bossInflateAcceleration, base.transform.position, ForceMode.Force);
			}
			else
			{
				this.attachedBodyPart.AddForce(Vector3.up * this.bossInflateAcceleration, ForceMode.Force);
			}
		}
		else if (this.hasPopped)
		{
			// Shrinks the popped fish at 1/(poppedTimeLength+1) per second. With the default 3.5 s
			// that is about 0.22 per second, taking the scale from 1 to about 0.22 by the time
			// Balloon ends. Inside FixedUpdate, Time.deltaTime returns the fixed step.
			base.transform.localScale = Vector3.one * (base.transform.localScale.x - 1f / (this.poppedTimeLength + 1f) * Time.deltaTime);
			this.MoveEye();
		}
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		// Body-part hits only count before popping, and impacts slower than the threshold are
		// ignored. Thresholds are squared so they compare with sqrMagnitude without a square root.
		if (collision.gameObject.tag == GHConst.TAG_BODY_PART && !this.hasPopped)
		{
			if (collision.relativeVelocity.sqrMagnitude < this.collisionBossVelocitySqr)
			{
				return;
			}
			BodyPart component = collision.collider.GetComponent<BodyPart>();
			this.AttackBoss(component, collision.contacts[0].point);
		}
		else if (collision.gameObject.tag == GHConst.TAG_WALL)
		{
			if (collision.relativeVelocity.sqrMagnitude < this.collisionWallVelocitySqr)
			{
				return;
			}
			this.CollideWall(collision.collider, collision.contacts[0].point);
		}
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		// Once the fish is attached, no further hits are dealt, but the method still returns true.
		if (!this.hasAttached)
		{
			string ownerPlayerID = bodyPart.bossScript.ownerPlayerID;
			// The cooldown is tracked per boss owner. With collisionBossCooldown 1 and a hit at
			// t=10, that owner's boss can't be hit again until t=11.
			if (this.lastAttackBossTimes.ContainsKey(ownerPlayerID) && this.lastAttackBossTimes[ownerPlayerID] + this.collisionBossCooldown > Time.time)
			{
				return false;
			}
			this.lastAttackBossTimes[ownerPlayerID] = Time.time;
			this.SendBossDamage(bodyPart, 1f, 1f, BossActionStateID.Ouch);
			// Random.value lies in [0,1], so a severLimbChance of 0.25 severs on about one hit in
			// four.
			if (UnityEngine.Random.value < this.severLimbChance)
			{
				bodyPart.SeverBodyPart();
			}
			// Sticks to the part just hit, which switches FixedUpdate to lifting that part instead
			// of the fish.
			this.AttachToObject(bodyPart);
			AudioController.instance.PlayWeaponSound(this.collideBossSounds, base.transform.position, 1f);
		}
		return true;
	}

	protected override bool CollideWall(Collider wall, Vector3 position)
	{
		// One cooldown covers all walls: a hit within collisionWallCooldown of the previous one is
		// ignored entirely, including its sound.
		if (this.canCollideWallTime > Time.time)
		{
			return false;
		}
		this.canCollideWallTime = Time.time + this.collisionWallCooldown;
		// Only an inflated fish reaching the wall named "Top" explodes; other walls just play the
		// sound.
		if (this.isInflated && wall.name == "Top")
		{
			// Picks a random effect prefab, or none if the list is empty.
			GameObject explosionPS = (this.explosionPSOnWallPrefab.Length <= 0) ? null : this.explosionPSOnWallPrefab[UnityEngine.Random.Range(0, this.explosionPSOnWallPrefab.Length)];
			this.DoExplosion(explosionPS, this.explosionForce, this.explosionTorque, this.explosionRadius, this.explosionUpwardMult, position, this.explosionDamagesBoss, ForceMode.Force);
		}
		AudioController.instance.PlayWeaponSound(this.collideWallSounds, base.transform.position, 1f);
		return true;
	}

	protected IEnumerator Inflate()
	{
		// Everything below runs once, inflateWaitTime seconds after InitWeapon.
		yield return new WaitForSeconds(this.inflateWaitTime);
		AudioController.instance.PlayWeaponSound(this.InflateSound, base.transform.position, 1f);
		if (this.dragger != null)
		{
			// Dragging is turned off once the fish inflates and turned back on in InitWeapon.
			this.dragger.DisableDrag();
		}
		// Setting isInflated ends the Flop loop at its next wakeup and switches Update and
		// FixedUpdate to their inflated behaviour.
		this.isInflated = true;
		this.inflatedCollider.enabled = true;
		CapsuleCollider capsuleCollider = base.GetComponent<CapsuleCollider>();
		capsuleCollider.center = new Vector3(-0.18f, 0f, 0f);
		// Starts at half size; Update grows it back to 1.
		base.transform.localScale = Vector3.one * 0.5f;
		this.weaponSprite.SetSprite(this.inflatedSprite);
		GHTool.ChangeSprite(this.grad, this.grad2);
		base.ApplyCustomization(this.currentCustomization);
		// Passes 4 seconds to the inherited destroy timer once the fish has inflated.
		base.ResetDestroyTimer(4f);
		yield break;
	}

	public virtual void ShootSpikes()
	{
		AudioController.instance.PlayWeaponSound(this.PopSound, base.transform.position, 1f);
		this.capsuleCollider.enabled = false;
		this.eye.SetActive(false);
		// Spaces the spikes evenly around the z axis, so 8 spikes sit 45° apart at 0°, 45°, …,
		// 315°. With zero spikes the loop doesn't run.
		float f = 360f / (float)this.spikeCount;
		for (int i = 0; i < this.spikeCount; i++)
		{
			float angle = f * (float)i;
			Quaternion quaternion = default(Quaternion);
			quaternion.eulerAngles = Vector3.forward * angle;
			// Each spike starts spikeOffsetDistance out along its own direction and is rotated to
			// face it, so the relative upward impulse sends it straight outward.
			Vector3 a = quaternion * Vector3.up * this.spikeOffsetDistance;
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.spikePrefab, base.transform.position + a, quaternion);
			gameObject.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * this.spikeSpeed, ForceMode.Impulse);
			WeaponScript component = gameObject.GetComponent<WeaponScript>();
			if (component != null)
			{
				// Spikes that carry a WeaponScript are initialised at level 1.
				component.InitWeapon(1);
			}
		}
	}

	public virtual void Pop()
	{
		// Sets hasPopped first; it blocks further boss hits in OnCollisionEnter and drives the
		// shrinking in FixedUpdate.
		this.hasPopped = true;
		base.StopCoroutine("Flop");
		base.StopCoroutine("Inflate");
		if (this.hasAttached)
		{
			// Detaches first, so the fish leaves the boss part and becomes a simulated body again
			// before Balloon pushes it.
			this.DetachFromParent();
		}
		// Clearing isInflated stops the upward lift and keeps DestroyWeapon from shooting a second
		// spike burst.
		this.isInflated = false;
		this.ShootSpikes();
		base.StartCoroutine("Balloon");
	}

	public override void DestroyWeapon()
	{
		// A fish that is still inflated sprays spikes when destroyed; a popped one already did so
		// in Pop.
		if (this.isInflated)
		{
			this.ShootSpikes();
			this.eye.SetActive(false);
		}
		base.DestroyWeapon();
	}

	protected virtual IEnumerator Flop()
	{
		// Each round waits flopTimeInterval. If the fish is not yet inflated, it kicks up, waits
		// 0.1 s, twists about z and starts a fresh Flop. The loop ends at the first wakeup after
		// inflation.
		yield return new WaitForSeconds(this.flopTimeInterval);
		if (!this.isInflated)
		{
			this.theRigidBody.AddForce(new Vector3(0f, 1f, 0f) * this.flopUpForce, ForceMode.Impulse);
			yield return new WaitForSeconds(0.1f);
			this.theRigidBody.AddTorque(new Vector3(0f, 0f, 1f) * this.flopTorque, ForceMode.Impulse);
			base.StartCoroutine("Flop");
		}
		yield break;
	}

	protected virtual void AttachToObject(BodyPart bp)
	{
		// Ignores a second attach while already attached.
		if (!this.hasAttached && bp.gameObject != null)
		{
			this.attachedBodyPart = bp;
			this.hasAttached = true;
			// Made kinematic with collisions off, the fish rides the part as its child instead of
			// being simulated.
			this.theRigidBody.isKinematic = true;
			this.theRigidBody.detectCollisions = false;
			// Returns to the position from the last free physics step before parenting.
			base.transform.position = this.lastPosition;
			base.transform.parent = bp.gameObject.transform;
		}
	}

	protected void DetachFromParent()
	{
		// Undoes AttachToObject; does nothing when not attached.
		if (this.hasAttached)
		{
			this.hasAttached = false;
			this.theRigidBody.isKinematic = false;
			this.theRigidBody.detectCollisions = true;
			base.transform.parent = null;
		}
	}

	public bool getIsInflated()
	{
		return this.isInflated;
	}

	public float getCollisionWallVelocitySqr()
	{
		return this.collisionWallVelocitySqr;
	}

	/// <summary>
	/// Makes the popped fish dart around with gravity and capsule off for poppedTimeLength seconds,
	/// then destroys this component.
	/// </summary>
	private IEnumerator Balloon()
	{
		AudioController.instance.PlayWeaponSound(this.BalloonSound, base.transform.position, 1f);
		float startTime = Time.time;
		this.theRigidBody.useGravity = false;
		this.capsuleCollider.enabled = false;
		Quaternion randAngle = default(Quaternion);
		// A random tilt of 0–180° about z is fixed for the whole flight and sets the thrust
		// direction relative to the body.
		randAngle.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 180f));
		this.theRigidBody.maxAngularVelocity = 5f;
		while (Time.time - startTime < this.poppedTimeLength)
		{
			Quaternion q = base.transform.rotation;
			Quaternion poppedAngle = randAngle * q;
			Vector3 poppedForceVector = poppedAngle * Vector3.up * this.poppedForce;
			// Applies the thrust away from the centre, along the body's up axis turned −90° about
			// z, so it also spins the fish.
			Vector3 offset = Quaternion.AngleAxis(-90f, Vector3.forward) * base.transform.rotation * Vector3.up * this.poppedOffsetDistance;
			// The force is scaled by frame time because it is applied once per rendered frame, not
			// per physics step.
			this.theRigidBody.AddForceAtPosition(poppedForceVector * Time.deltaTime, base.transform.position - offset);
			if (this.theRigidBody.velocity.magnitude > this.poppedMaxSpeed)
			{
				this.theRigidBody.velocity = this.theRigidBody.velocity.normalized * this.poppedMaxSpeed;
			}
			yield return null;
		}
		UnityEngine.Object.Destroy(this);
		yield break;
	}

	/// <summary>
	/// Jitters the eye by one eyemovement step in a random direction and clamps it to a square of
	/// half-width eyeRadius around its start. With the defaults, one 0.15 step stays within ±0.2,
	/// but two steps the same way would reach 0.3 and be clamped to 0.2 on that axis.
	/// </summary>
	protected virtual void MoveEye()
	{
		if (!this.eye.activeSelf)
		{
			this.eye.SetActive(true);
		}
		// Components in [0,1] with random signs let the step point into any of the four quadrants.
		Vector3 a = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, 0f);
		if ((double)UnityEngine.Random.value >= 0.5)
		{
			a.x *= -1f;
		}
		if ((double)UnityEngine.Random.value >= 0.5)
		{
			a.y *= -1f;
		}
		a = a.normalized * this.eyemovement;
		this.newEyePosition += a;
		if (this.newEyePosition.x > this.eyeInitPosition.x + this.eyeRadius)
		{
			this.newEyePosition.x = this.eyeInitPosition.x + this.eyeRadius;
		}
		if (this.newEyePosition.x < this.eyeInitPosition.x - this.eyeRadius)
		{
			this.newEyePosition.x = this.eyeInitPosition.x - this.eyeRadius;
		}
		if (this.newEyePosition.y > this.eyeInitPosition.y + this.eyeRadius)
		{
			this.newEyePosition.y = this.eyeInitPosition.y + this.eyeRadius;
		}
		if (this.newEyePosition.y < this.eyeInitPosition.y - this.eyeRadius)
		{
			this.newEyePosition.y = this.eyeInitPosition.y - this.eyeRadius;
		}
		this.eye.transform.localPosition = this.newEyePosition;
	}

	private bool isInflated;

	public tk2dSprite weaponSprite;

	public string deflatedSprite;

	public string inflatedSprite;

	/// <summary>
	/// This is the target capsule radius that Update grows toward while the fish is inflated.
	/// </summary>
	public float inflatedColliderRadius;

	public float flopTimeInterval = 2f;

	public float inflateWaitTime = 5f;

	public float stickChance = 1f;

	public float inflateAcceleration = 2f;

	public float bossInflateAcceleration = 1000f;

	public float flopUpForce = 1f;

	public float flopTorque = 1f;

	public float feetTorque = 10f;

	public float inflateRate = 1f;

	protected Rigidbody inflatedColliderRigidBody;

	private BodyPart attachedBodyPart;

	protected CapsuleCollider capsuleCollider;

	private Rigidbody theRigidBody;

	private Vector3 lastPosition = Vector3.zero;

	private bool hasAttached;

	public SphereCollider inflatedCollider;

	public GameObject spikePrefab;

	/// <summary>
	/// Number of spikes per burst; each is 360/spikeCount degrees from the next.
	/// </summary>
	public int spikeCount;

	public float spikeOffsetDistance = 1f;

	public float spikeSpeed = 20f;

	public CapsuleCollider draggerCollider;

	protected bool hasPopped;

	/// <summary>
	/// Sets both the length of the Balloon flight and the shrink rate in FixedUpdate.
	/// </summary>
	public float poppedTimeLength = 3.5f;

	public float poppedForce = 5f;

	public float poppedOffsetDistance = 1f;

	public float poppedMaxSpeed = 5f;

	public GameObject eye;

	protected Vector3 eyeInitPosition;

	protected Vector3 newEyePosition;

	public float eyeRadius = 0.2f;

	public float eyemovement = 0.15f;

	public AudioClip BalloonSound;

	public AudioClip PopSound;

	public AudioClip InflateSound;

	public GameObject grad;

	public string grad1;

	public string grad2;
}

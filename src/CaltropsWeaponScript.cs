/*
 * Thrown caltrop that spins while in flight and plays a looping air sound. It may stick to a boss
 * body part or wall on a hard enough hit, and can be dragged loose again. FixedUpdate records the
 * last pose before each spin step; AttachToObject restores that pose when it parents the caltrop
 * to what it hit. Boss and wall hits each have their own cooldown, deal damage or effects, and
 * play a particle explosion and sound. Dragging detaches it and turns it upright over uprightTime.
 */
using UnityEngine;

public class CaltropsWeaponScript : WeaponScript
{
	public tk2dSprite weaponSprite;
	
	/// <summary>
	/// Lifetime, in seconds, of the destroy timer that is reset when the caltrop sticks to
	/// something.
	/// </summary>
	public float stuckDestroyTime = 7f;
	/// <summary>
	/// Probability, from 0 to 1, of sticking on a hit; the default of 1 means every accepted hit
	/// sticks.
	/// </summary>
	public float stickChance = 1f;
	public float spinSpeed = 5f;
	
	public float uprightTime = 0.75f;
	
	protected bool hasAttached;
	protected Rigidbody theRigidbody;
	
	/// <summary>
	/// Pose from before the latest spin step; restored on attach so the caltrop sticks in the pose
	/// it had before the contact.
	/// </summary>
	protected Vector3 lastPosition = Vector3.zero;
	protected Quaternion lastRotation = Quaternion.identity;
	
	private float rotationTimeStart;
	
	public AudioClip[] airSounds;
	protected AudioSource airSoundSource;
	
	private bool inAir;
	
	protected override void Awake()
	{
		base.Awake();
		theRigidbody = GetComponent<Rigidbody>();
		lastPosition = transform.position;
		lastRotation = transform.rotation;
	}
	
	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		// An air sound source left from an earlier use is destroyed before a new looping one is
		// started.
		if (airSoundSource != null)
		{
			Destroy(airSoundSource);
		}
		airSoundSource = AudioController.instance.PlayWeaponSound(airSounds, transform.position, 1f);
		airSoundSource.loop = true;
	}
	
	/// <summary>
	/// The caltrop spins only while unattached; lastPosition is saved before the rotation step and
	/// lastRotation after it.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (!hasAttached)
		{
			lastPosition = transform.position;
			transform.RotateAround(transform.position, Vector3.forward, spinSpeed * Time.fixedDeltaTime);
			lastRotation = transform.rotation;
		}
	}
	
	protected override void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			// Contacts slower than the configured squared-speed thresholds are ignored entirely,
			// including sound and sticking.
			if (collision.relativeVelocity.sqrMagnitude < collisionBossVelocitySqr)
			{
				return;
			}
			BodyPart bodyPart = collision.collider.GetComponent<BodyPart>();
			AttackBoss(bodyPart, collision.contacts[0].point);
		}
		else if (collision.gameObject.tag == GHConst.TAG_WALL)
		{
			if (collision.relativeVelocity.sqrMagnitude < collisionWallVelocitySqr)
			{
				return;
			}
			CollideWall(collision.collider, collision.contacts[0].point);
		}
	}
	
	protected virtual bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		// The air sound stops on any accepted boss contact, even if the per-owner cooldown then
		// rejects the hit.
		if (airSoundSource != null)
		{
			airSoundSource.Stop();
		}
		// The cooldown is tracked per boss owner ID, so hits on different players' bosses do not
		// block each other.
		string ownerPlayerID = bodyPart.bossScript.ownerPlayerID;
		// Prevent multiple collisions in a short time period.
		if (lastAttackBossTimes.ContainsKey(ownerPlayerID) && lastAttackBossTimes[ownerPlayerID] + collisionBossCooldown > Time.time)
		{
			return false;
		}
		lastAttackBossTimes[ownerPlayerID] = Time.time;
		
		SendBossDamage(bodyPart, 1f, 1f, BossActionStateID.Ouch);
		if (Random.value < severLimbChance)
		{
			bodyPart.SeverBodyPart();
		}
		
		// On sticking, the weapon is marked as no longer dragged and the destroy timer restarts,
		// so a stuck caltrop lasts stuckDestroyTime.
		if (Random.value < stickChance)
		{
			AttachToObject(bodyPart.gameObject);
			if (dragger != null)
			{
				isBeingDragged = false;
			}
			ResetDestroyTimer(stuckDestroyTime);
		}
		
		// Play hit animation.
		GameObject explosionPSOnBoss = explosionPSOnBossPrefab != null && explosionPSOnBossPrefab.Length > 0 ? explosionPSOnBossPrefab[Random.Range(0, explosionPSOnBossPrefab.Length)] : null;
		DoExplosion(explosionPSOnBoss, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, explosionForceMode);
		
		AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position, 1f);
		return true;
	}
	
	protected override bool CollideWall(Collider wall, Vector3 position)
	{
		if (airSoundSource != null)
		{
			airSoundSource.Stop();
		}
		// The wall cooldown is a single time stamp shared by all walls; as with boss hits, the air
		// sound stops before this check.
		if (canCollideWallTime > Time.time)
		{
			return false;
		}
		canCollideWallTime = Time.time + collisionWallCooldown;
		
		if (Random.value < stickChance)
		{
			AttachToObject(wall.gameObject);
			if (dragger != null)
			{
				isBeingDragged = false;
			}
			ResetDestroyTimer(stuckDestroyTime);
		}
		
		AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1f);
		
		GameObject explosionPrefab = explosionPSOnWallPrefab.Length > 0 ? explosionPSOnWallPrefab[Random.Range(0, explosionPSOnWallPrefab.Length)] : null;
		
		DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, explosionForceMode);
		
		return true;
	}
	
	protected virtual void AttachToObject(GameObject parentGO)
	{
		if (!hasAttached && parentGO != null)
		{
			hasAttached = true;
			// The rigidbody becomes kinematic with collisions off, so it follows its new parent
			// and does not trigger more hits.
			theRigidbody.isKinematic = true;
			theRigidbody.detectCollisions = false;
			transform.position = lastPosition;
			transform.rotation = lastRotation;
			transform.parent = parentGO.transform;
		}
	}
	
	protected override void OnDragBegan()
	{
		base.OnDragBegan();
		rotationTimeStart = Time.time;
		DetachFromParent();
		if (airSoundSource != null)
		{
			Destroy(airSoundSource);
		}
	}
	
	protected override void OnDragMove()
	{
		base.OnDragMove();
		if (theRigidbody != null)
		{
			// The blend fraction grows from 0 to 1 over uprightTime. With 0.75, a drag of 0.375 s
			// gives 0.5. Because each frame slerps from the current rotation, it reaches upright
			// faster than linearly.
			float time = Mathf.Clamp((Time.time - rotationTimeStart) / uprightTime, 0f, 1f);
			Quaternion upright = new Quaternion(0f,0f,1f,0f);
			// Setting zero Euler angles makes upright the identity rotation.
			upright.eulerAngles = new Vector3(0f,0f,0f);
			transform.rotation = Quaternion.Slerp(transform.rotation, upright, time);
		}
	}
	
	protected virtual void DetachFromParent()
	{
		if (hasAttached)
		{
			hasAttached = false;
			theRigidbody.isKinematic = false;
			theRigidbody.detectCollisions = true;
			transform.parent = null;
		}
	}
	
	public override void DestroyWeapon()
	{
		// Cleanup runs only on the first destroy: detach, make the dragger draggable again, and
		// remove the air sound. The base destroy is still always called.
		if(!isDestroyed)
		{
			DetachFromParent();
			if (dragger != null)
			{
				dragger.SetDraggable(true, 0f);
			}
			if (airSoundSource != null)
			{
				Destroy(airSoundSource);
			}
		}
		base.DestroyWeapon();
	}
}

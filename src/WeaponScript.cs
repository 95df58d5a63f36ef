using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of every weapon object: it hits the boss, walls and objects, explodes, and recycles or destroys
/// itself. Per-level arrays are indexed by weaponLevel (0 basic, 1 upgraded).
/// </summary>
public class WeaponScript : MonoBehaviour
{
	[Header("Identity")]
	public WeaponID weaponID = WeaponID.None;
	public WoundID woundID = WoundID.NoWound;
	public BossActionStateID actionStateID = BossActionStateID.Ouch;
	public bool weaponInFrontOfBoss = true;

	[Header("Damage")]
	public float[] damage = new float[] { 1f, 1f };
	public float[] coinsPerHit = new float[] { 1f, 1f };
	public float severLimbChance = 0f;

	[Header("Collisions")]
	public float collisionBossVelocitySqr = 1f;
	public float collisionWallVelocitySqr = 1f;
	public float collisionOtherVelocitySqr = 1f;
	/// <summary>
	/// Seconds between two hits on the bosses of the same player.
	/// </summary>
	public float collisionBossCooldown = 0.2f;
	public float collisionWallCooldown = 0.2f;
	public AudioClip[] collideBossSounds;
	public AudioClip[] collideWallSounds;
	public GameObject[] remainPrefabs;

	/// <summary>
	/// What the parameterless DoExplosion shows; subclasses with their own prefabs override it.
	/// </summary>
	[Header("Explosion")]
	public GameObject explosionPSPrefab;
	public GameObject[] explosionPSOnBossPrefab = new GameObject[0];
	public GameObject[] explosionPSOnWallPrefab = new GameObject[0];
	public bool explosionPSInFrontOfBoss = true;
	public AudioClip[] explosionSounds;
	public float explosionForce = 0f;
	public float explosionTorque = 0f;
	public float explosionRadius = 1f;
	public float explosionUpwardMult = 0f;
	public ForceMode explosionForceMode = ForceMode.Force;
	public bool explosionDamagesBoss = false;
	public bool destroyOnExplosion = true;
	public bool canDetonateOtherObject = false;
	public float explosionCooldown = 0f;

	/// <summary>
	/// Seconds a weapon lives after InitWeapon; 0 or less keeps it until something destroys it.
	/// </summary>
	[Header("Lifetime")]
	public float autoDestroyTime = 10f;
	public bool resetDestroyTimerOnTap = false;

	[Header("Alternate images")]
	public tk2dSprite alternateImageSprite;
	public string[] alternateImageNames;
	/// <summary>
	/// Ascending thresholds for one random roll; the first one above the roll picks its image.
	/// </summary>
	public float[] alternateImagePercentage;
	/// <summary>
	/// Gold multiplier of a hit while the image of the same index shows.
	/// </summary>
	public float[] alternateImageMultiplier;
	public bool alternateImageUpgradedOnly = false;

	[HideInInspector]
	public int weaponLevel;
	[HideInInspector]
	public WeaponCustomizationID currentCustomization = WeaponCustomizationID.None;
	[HideInInspector]
	public Collider collider;
	[HideInInspector]
	public DraggableObject dragger;

	public Action<WeaponScript> destroyWeaponDelegate;

	public bool isDestroyed { get; protected set; }
	[HideInInspector]
	public bool isBeingDragged;

	protected Dictionary<string, float> lastAttackBossTimes = new Dictionary<string, float>();
	protected float canCollideWallTime;
	protected float lastExplosionTime = -1000f;
	protected int alternateImageIndex = -1;
	protected int originalImageIndex = -1;

	private bool initialized;
	private bool draggerWasDragging;
	// Set while an explosion hurts the bosses in its radius, so the hits it causes do not hurt them again.
	private bool explosionDamageInProgress;

	#region Unity Lifecycle

	protected virtual void Awake()
	{
		if (collider == null)
		{
			collider = GetComponent<Collider>();
		}
		if (dragger == null)
		{
			dragger = GetComponentInChildren<DraggableObject>();
		}
	}

	/// <summary>
	/// A weapon placed in the scene rather than made by a manager is initialised at its current level.
	/// </summary>
	protected virtual void Start()
	{
		if (!initialized)
		{
			InitWeapon(weaponLevel);
		}
	}

	protected virtual void Update()
	{
		UpdateDrag();
	}

	/// <summary>
	/// A weapon destroyed without DestroyWeapon still tells its manager it is gone.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (!isDestroyed)
		{
			isDestroyed = true;
			Action<WeaponScript> handler = destroyWeaponDelegate;
			destroyWeaponDelegate = null;
			if (handler != null)
			{
				handler(this);
			}
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (isDestroyed || collision == null || collision.gameObject == null)
		{
			return;
		}

		Vector3 contactPoint = (collision.contacts != null && collision.contacts.Length > 0) ? collision.contacts[0].point : transform.position;
		float speedSqr = collision.relativeVelocity.sqrMagnitude;

		if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			if (speedSqr >= collisionBossVelocitySqr)
			{
				BodyPart bodyPart = collision.collider.GetComponent<BodyPart>();
				if (bodyPart != null)
				{
					AttackBoss(bodyPart, contactPoint);
				}
			}
		}
		else if (collision.gameObject.tag == GHConst.TAG_WALL)
		{
			if (speedSqr >= collisionWallVelocitySqr)
			{
				CollideWall(collision.collider, contactPoint);
			}
		}
		else if (speedSqr >= collisionOtherVelocitySqr)
		{
			CollideOther(collision.collider, contactPoint);
		}
	}

	#endregion

	#region Setup

	/// <summary>
	/// Called by the manager on every new or recycled weapon, so it resets all per-use state.
	/// </summary>
	public virtual void InitWeapon(int weaponLevel = 0)
	{
		this.weaponLevel = weaponLevel;
		initialized = true;
		isDestroyed = false;
		isBeingDragged = false;
		draggerWasDragging = dragger != null && dragger.isBeingDragged;
		explosionDamageInProgress = false;
		lastAttackBossTimes.Clear();
		canCollideWallTime = 0f;

		ResetDestroyTimer();
		ResetAlternateImage();
		SetAlternateImage();
	}

	public virtual void ApplyCustomization(WeaponCustomizationID customizationID)
	{
		currentCustomization = customizationID;
		WeaponCustomizationSprite[] customizationSprites = GetComponentsInChildren<WeaponCustomizationSprite>(true);
		foreach (WeaponCustomizationSprite customizationSprite in customizationSprites)
		{
			if (customizationSprite != null)
			{
				customizationSprite.SetCustomization(customizationID);
			}
		}
	}

	/// <summary>
	/// Restarts the countdown to DestroyWeapon: the given seconds, or autoDestroyTime when none are given.
	/// An Invoke, so weapons that hide Update (UFO, theater cashier...) still go when their time is up.
	/// </summary>
	public void ResetDestroyTimer(float time = 0f)
	{
		CancelInvoke("DestroyWeapon");
		float destroyTime = (time > 0f) ? time : autoDestroyTime;
		if (destroyTime > 0f)
		{
			Invoke("DestroyWeapon", destroyTime);
		}
	}

	protected virtual void SetAlternateImage()
	{
		if (alternateImageSprite == null || alternateImageNames == null || alternateImagePercentage == null)
		{
			return;
		}
		if (alternateImageUpgradedOnly && weaponLevel == 0)
		{
			return;
		}

		float roll = UnityEngine.Random.value;
		for (int i = 0; i < alternateImagePercentage.Length; i++)
		{
			if (roll < alternateImagePercentage[i] && i < alternateImageNames.Length)
			{
				originalImageIndex = alternateImageSprite.spriteId;
				alternateImageSprite.SetSprite(alternateImageNames[i]);
				alternateImageIndex = i;
				break;
			}
		}
	}

	public void ResetAlternateImage()
	{
		if (alternateImageSprite != null && alternateImageIndex >= 0 && originalImageIndex >= 0)
		{
			alternateImageSprite.SetSprite(originalImageIndex);
		}
		alternateImageIndex = -1;
	}

	#endregion

	#region Touch and drag

	public virtual void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if (touchType == TouchType.Began && resetDestroyTimerOnTap)
		{
			ResetDestroyTimer();
		}
	}

	/// <summary>
	/// Follows the dragger: a new drag calls OnDragBegan, every frame of it OnDragMove, its end
	/// OnDragEnded. A subclass that clears isBeingDragged leaves the drag until the next one begins.
	/// </summary>
	private void UpdateDrag()
	{
		if (dragger == null)
		{
			return;
		}

		bool draggerIsDragging = dragger.isBeingDragged;
		if (draggerIsDragging && !draggerWasDragging)
		{
			isBeingDragged = true;
			OnDragBegan();
		}
		else if (!draggerIsDragging && draggerWasDragging && isBeingDragged)
		{
			isBeingDragged = false;
			OnDragEnded();
		}
		draggerWasDragging = draggerIsDragging;

		if (isBeingDragged)
		{
			OnDragMove();
		}
	}

	protected virtual void OnDragBegan()
	{
		if (resetDestroyTimerOnTap)
		{
			ResetDestroyTimer();
		}
	}

	protected virtual void OnDragMove()
	{
	}

	protected virtual void OnDragEnded()
	{
	}

	#endregion

	#region Hits

	/// <summary>
	/// One hit on a body part: at most once per collisionBossCooldown for the bosses of one player.
	/// Returns whether the hit counted.
	/// </summary>
	protected virtual bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		if (bodyPart == null || bodyPart.bossScript == null)
		{
			return false;
		}

		string ownerPlayerID = bodyPart.bossScript.ownerPlayerID ?? string.Empty;
		if (lastAttackBossTimes.ContainsKey(ownerPlayerID) && lastAttackBossTimes[ownerPlayerID] + collisionBossCooldown > Time.time)
		{
			return false;
		}
		lastAttackBossTimes[ownerPlayerID] = Time.time;

		SendBossDamage(bodyPart, 1f, 1f, actionStateID);

		if (UnityEngine.Random.value < severLimbChance)
		{
			bodyPart.SeverBodyPart();
		}

		GameObject explosionPS = RandomPrefab(explosionPSOnBossPrefab);
		DoExplosion(explosionPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, explosionForceMode);

		if (remainPrefabs != null && remainPrefabs.Length > 0)
		{
			CreateRemains(bodyPart, position, remainPrefabs[UnityEngine.Random.Range(0, remainPrefabs.Length)]);
		}

		PlaySounds(collideBossSounds, transform.position);
		return true;
	}

	protected virtual void SendBossDamage(BodyPart bodyPart, float coinMultiplier, float damageMultiplier, BossActionStateID actionState)
	{
		if (bodyPart == null || bodyPart.bossScript == null)
		{
			return;
		}

		float damageAmount = GetLevelValue(damage, weaponLevel) * damageMultiplier;
		float coinAmount = GetLevelValue(coinsPerHit, weaponLevel) * coinMultiplier;
		if (alternateImageIndex >= 0 && alternateImageMultiplier != null && alternateImageIndex < alternateImageMultiplier.Length)
		{
			coinAmount *= alternateImageMultiplier[alternateImageIndex];
		}

		bodyPart.bossScript.AttackBoss(damageAmount, coinAmount, woundID, weaponID, bodyPart, actionState);
	}

	/// <summary>
	/// Wall hits count once per collisionWallCooldown; wall may be null for a hit on nothing. The
	/// weapon explodes there with its wall effect.
	/// </summary>
	protected virtual bool CollideWall(Collider wall, Vector3 position)
	{
		return ExplodeOnWall(position);
	}

	/// <summary>
	/// A hit on something that is neither boss nor wall explodes and sounds as a wall hit does.
	/// </summary>
	protected virtual bool CollideOther(Collider other, Vector3 position)
	{
		return ExplodeOnWall(position);
	}

	private bool ExplodeOnWall(Vector3 position)
	{
		if (canCollideWallTime > Time.time)
		{
			return false;
		}
		canCollideWallTime = Time.time + collisionWallCooldown;

		GameObject wallPS = RandomPrefab(explosionPSOnWallPrefab);
		DoExplosion(wallPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, explosionForceMode);

		PlaySounds(collideWallSounds, transform.position);
		return true;
	}

	protected virtual GameObject CreateRemains(BodyPart bodyPart, Vector3 position, GameObject remainPrefab)
	{
		if (bodyPart == null || remainPrefab == null)
		{
			return null;
		}

		Vector3 remainPosition = position;
		remainPosition.z = GHConst.WOUND_Z;
		Quaternion remainRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));
		GameObject remains = Instantiate(remainPrefab, remainPosition, remainRotation) as GameObject;
		if (remains != null)
		{
			bodyPart.AttachGameObject(remains);
		}
		return remains;
	}

	#endregion

	#region Explosion

	public virtual GameObject DoExplosion()
	{
		return DoExplosion(explosionPSPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss, explosionForceMode);
	}

	/// <summary>
	/// Pushes the bodies in the radius, hurts the bosses in it when damagesBoss and sets off detonatable
	/// objects. Returns the effect object (null when there is none).
	/// </summary>
	public virtual GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode = ForceMode.Force)
	{
		GameObject explosionGO = null;

		if (lastExplosionTime + explosionCooldown > Time.time)
		{
			return explosionGO;
		}
		lastExplosionTime = Time.time;

		if (iExplosionPrefab != null)
		{
			Vector3 psPosition = iPosition;
			psPosition.z = explosionPSInFrontOfBoss ? -1f : psPosition.z;
			explosionGO = Singleton<StageController>.instance.CreateManagedPS(iExplosionPrefab, psPosition, Quaternion.identity);
		}
		PlaySounds(explosionSounds, iPosition);

		bool hurtBosses = damagesBoss && !explosionDamageInProgress;
		if (iForce > 0f || iTorque > 0f || hurtBosses || canDetonateOtherObject)
		{
			// The physics plays in the z = 0 plane whatever depth the effect has.
			Vector3 center = iPosition;
			center.z = 0f;
			Collider[] colliders = Physics.OverlapSphere(center, iRadius, GHConst.MASK_NO_EXPLOSION);

			bool wasDamageInProgress = explosionDamageInProgress;
			explosionDamageInProgress = wasDamageInProgress || hurtBosses;
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i] == null)
				{
					continue;
				}
				GameObject hitGO = colliders[i].gameObject;

				Rigidbody hitBody = hitGO.GetComponent<Rigidbody>();
				if (hitBody != null)
				{
					hitBody.AddTorque(0f, 0f, iTorque);
					hitBody.AddExplosionForce(iForce, center, iRadius, iUpwardMult, iForceMode);
				}

				if (hurtBosses && hitGO.tag == GHConst.TAG_BODY_PART)
				{
					BodyPart bodyPart = hitGO.GetComponent<BodyPart>();
					if (bodyPart != null)
					{
						AttackBoss(bodyPart, bodyPart.transform.position);
					}
				}

				if (canDetonateOtherObject)
				{
					DetonatableObject detonatableObject = hitGO.GetComponent<DetonatableObject>();
					if (detonatableObject != null && hitGO != gameObject)
					{
						detonatableObject.Detonate(this);
					}
				}
			}
			explosionDamageInProgress = wasDamageInProgress;
		}

		if (destroyOnExplosion)
		{
			DestroyWeapon();
		}

		return explosionGO;
	}

	#endregion

	#region Destroy and recycle

	/// <summary>
	/// Ends this use of the weapon: a recyclable weapon goes back to its pool, any other is destroyed.
	/// The manager hears of it through destroyWeaponDelegate. Runs once per use.
	/// </summary>
	public virtual void DestroyWeapon()
	{
		if (isDestroyed)
		{
			return;
		}
		isDestroyed = true;
		CancelInvoke("DestroyWeapon");
		isBeingDragged = false;

		Action<WeaponScript> handler = destroyWeaponDelegate;
		destroyWeaponDelegate = null;

		RecycleObject recycleObject = GetComponent<RecycleObject>();
		if (recycleObject != null)
		{
			recycleObject.Recycle();
			OnRecycle();
		}
		else
		{
			Destroy(gameObject);
		}

		if (handler != null)
		{
			handler(this);
		}
	}

	/// <summary>
	/// Clears what one use left behind, so the pooled weapon starts clean on its next InitWeapon.
	/// </summary>
	protected virtual void OnRecycle()
	{
		CancelInvoke();
		isBeingDragged = false;
		draggerWasDragging = false;
		explosionDamageInProgress = false;
		lastAttackBossTimes.Clear();
		canCollideWallTime = 0f;
		ResetAlternateImage();

		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null && !body.isKinematic)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// A weapon level as an index into a per-level array of the given length (its last entry when
	/// shorter). Weapons and their managers both index their arrays this way.
	/// </summary>
	internal static int GetLevelIndex(int level, int length)
	{
		return Mathf.Max(0, Mathf.Min(level, length - 1));
	}

	internal static float GetLevelValue(float[] values, int level)
	{
		if (values == null || values.Length == 0)
		{
			return 0f;
		}
		return values[GetLevelIndex(level, values.Length)];
	}

	private static void PlaySounds(AudioClip[] clips, Vector3 position)
	{
		if (clips != null && clips.Length > 0)
		{
			AudioController.instance.PlayWeaponSound(clips, position);
		}
	}

	protected static GameObject RandomPrefab(GameObject[] prefabs)
	{
		if (prefabs == null || prefabs.Length == 0)
		{
			return null;
		}
		return prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
	}

	#endregion
}

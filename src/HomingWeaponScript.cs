using UnityEngine;

/// <summary>
/// Weapon that flies by itself toward a body part of the closest boss, turning its velocity at
/// most maxSeekRotationSpeed radians a second and never going faster than maximumSpeed.
/// </summary>
public class HomingWeaponScript : WeaponScript
{
	public bool homingEnabled = true;
	public BodyPartType bodyPartToHomeTo = BodyPartType.Head;
	public float maximumSpeed = 10f;
	public float maxSeekRotationSpeed = 3f;
	public bool lookRotation = true;

	protected Rigidbody thisRigidbody;
	protected BossScript currentBoss;

	protected override void Awake()
	{
		base.Awake();
		thisRigidbody = GetComponent<Rigidbody>();
	}

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		currentBoss = null;
	}

	protected virtual void FixedUpdate()
	{
		if (isDestroyed || thisRigidbody == null || thisRigidbody.isKinematic)
		{
			return;
		}

		Vector3 velocity = thisRigidbody.velocity;

		if (homingEnabled)
		{
			if (currentBoss == null || currentBoss.bossDead)
			{
				currentBoss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
			}

			BodyPart target = (currentBoss != null) ? currentBoss.GetBodyPart(bodyPartToHomeTo) : null;
			if (target != null)
			{
				Vector3 toTarget = target.transform.position - transform.position;
				toTarget.z = 0f;
				if (velocity == Vector3.zero)
				{
					// Starts at full speed straight at the target when it was not launched.
					velocity = toTarget.normalized * maximumSpeed;
				}
				else
				{
					velocity = Vector3.RotateTowards(velocity, toTarget, maxSeekRotationSpeed * Time.fixedDeltaTime, 0f);
				}
			}
		}

		if (velocity.magnitude > maximumSpeed)
		{
			velocity = velocity.normalized * maximumSpeed;
		}
		velocity.z = 0f;
		thisRigidbody.velocity = velocity;

		if (lookRotation && velocity != Vector3.zero)
		{
			// Only the roll about the screen axis is kept, so the sprite turns in the screen plane.
			Quaternion rotation = Quaternion.LookRotation(velocity, Vector3.back);
			rotation.x = 0f;
			rotation.y = 0f;
			transform.rotation = rotation;
		}
	}
}

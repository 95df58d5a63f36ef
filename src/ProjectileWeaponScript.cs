using UnityEngine;

public class ProjectileWeaponScript : WeaponScript
{
	protected bool hasAttached = false;
	protected Rigidbody rigidbody;
	protected Vector3 lastPosition = Vector3.zero;
	protected Quaternion lastRotation = Quaternion.identity;
	bool canAttach = false;

	public bool willAttachToBoss = true;
	public bool willAttachToWall = true;
	public bool LookRotation = true;

	protected override void Awake()
	{
		base.Awake ();
		rigidbody = GetComponent<Rigidbody>();
		lastRotation = transform.rotation;

		canAttach = false;
		hasAttached = false;
		// Wall attachment opens 0.1 seconds after spawn, so a projectile cannot stick to a wall it
		// starts inside; boss attachment is not gated by this.
		Invoke ("Attachable", 0.1f);
	}

	public void Reset()
	{
		DetachFromParent();
		CancelInvoke();
		// Re-arms the same 0.1 second wall delay for a reused projectile; CancelInvoke first drops
		// any pending call from the last use.
		Invoke ("Attachable", 0.1f);
	}

	protected virtual void FixedUpdate()
	{
		if(!hasAttached)
		{
			if(LookRotation)
			{
				if(rigidbody.velocity != Vector3.zero)
				{
					Quaternion newRotation = Quaternion.LookRotation(rigidbody.velocity, Vector3.back);	//cool, I actually finally get this. Forward is the object's Z direction, and UP is the object's Y direction. So a weapon flies on +Z and is rotated so the barrel points on +Y. Which means when the Shuriken rotates, it screws up whatever direction we think it's going.
					// Zeroing x and y keeps only the spin around the view axis, so the sprite
					// turns only within the screen plane.
					newRotation.x = 0;
					newRotation.y = 0;
					transform.rotation = newRotation;
				}
			}
			// The last free-flight pose is saved each step so AttachToObject can snap back to it
			// and the projectile does not sink into what it hit.
			lastPosition = transform.position;
			lastRotation = transform.rotation;
		}
	}

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool bodyPartIsAffected = base.AttackBoss(bodyPart, position);
		if(bodyPartIsAffected && willAttachToBoss)
		{
			AttachToObject(bodyPart.gameObject);
		}

		return bodyPartIsAffected;
	}

	protected override bool CollideWall (Collider wall, Vector3 position)
	{
		bool bodyPartIsAffected = base.CollideWall(wall, position);
		if(bodyPartIsAffected && willAttachToWall && canAttach)
		{
			AttachToObject(wall.gameObject);
		}

		return bodyPartIsAffected;
	}

	protected virtual void AttachToObject(GameObject parentGO)
	{
		// hasAttached makes this a one-time action until DetachFromParent clears it.
		if(!hasAttached && parentGO != null)
		{
			hasAttached = true;
			canAttach = false;
			// Kinematic with collisions off so the parent moves the projectile and it causes no
			// further hits.
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
			transform.position = lastPosition;
			transform.rotation = lastRotation;
			transform.parent = parentGO.transform;
		}
	}

	protected virtual void DetachFromParent()
	{
		if(hasAttached)
		{
			hasAttached = false;
			// canAttach stays false after detaching; only the Attachable invoke opens it again.
			canAttach = false;
			rigidbody.isKinematic = false;
			rigidbody.detectCollisions = true;
			transform.parent = null;
		}
	}

	public override void DestroyWeapon ()
	{
		if(!isDestroyed)
		{
			DetachFromParent();
		}
		base.DestroyWeapon ();
	}

	void Attachable()
	{
		canAttach = true;
	}
}

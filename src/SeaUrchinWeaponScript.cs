/*
 * Sea urchin projectile that sticks to a boss body part and records where it struck, in that
 * part's local space. It also starts a blinking-eyes coroutine. A second urchin that touches an
 * attached one copies that body part and local point and attacks at the same world spot. It also
 * hooks its own DestroyWeapon to the first urchin's destroy delegate, so a cluster is removed
 * together. Only the first urchin in a chain spawns remains, at the stored point converted back to
 * world space. InitWeapon clears this state and hides the eyes.
 */
using UnityEngine;
using System.Collections;
using System;

public class SeaUrchinWeaponScript : ProjectileWeaponScript {

	public GameObject eyes;
	public GameObject remains;

	protected BodyPart attachedBodyPart;
	protected Vector3 explosionPos = Vector3.zero;
	protected bool isParentUrchin = true;

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);

		attachedBodyPart = null;
		explosionPos = Vector3.zero;
		isParentUrchin = true;

		eyes.SetActive(false);
		StopCoroutine("UrchinAnimation");
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		bool isAttacking = base.AttackBoss(bodyPart, position);
		if(isAttacking){
			attachedBodyPart = bodyPart;
			// Kept in the body part's local space so the point follows the part as it moves; users
			// convert it back with TransformPoint.
			explosionPos = bodyPart.transform.InverseTransformPoint(position);
			
			// Stopping first keeps a repeated hit from running two blink loops at once.
			StopCoroutine("UrchinAnimation");
			StartCoroutine("UrchinAnimation");
			ResetDestroyTimer();
		}
		
		return isAttacking;
	}

	protected void OnTriggerEnter(Collider collider)
	{
		// An urchin already stuck to something ignores further triggers.
		if(hasAttached){ return; }

		if(collider.name.Contains("SeaUrchin"))
		{
			SeaUrchinWeaponScript urchin = collider.GetComponent<SeaUrchinWeaponScript>();
			if(urchin != null)
			{
				attachedBodyPart = urchin.GetAttachedBodyPart();
				explosionPos = urchin.GetExplosionPos();
				// If the touched urchin has not hit a boss yet, its body part is null and nothing
				// happens.
				if(attachedBodyPart != null)
				{
					AttackBoss(attachedBodyPart, attachedBodyPart.transform.TransformPoint(explosionPos));
					AttachToUrchin(urchin);
				}
			}
		}
	}

	protected override void AttachToObject (GameObject parentGO) {
		if(!hasAttached && parentGO != null){
			hasAttached = true;
			// A trigger collider and a kinematic body let the urchin ride on its parent instead of
			// being moved by physics.
			collider.isTrigger = true;
			rigidbody.isKinematic = true;
			
			transform.position = lastPosition;
			transform.rotation = lastRotation;
			
			transform.parent = parentGO.transform;
		}
	}
	
	protected override void DetachFromParent () {
		if(hasAttached){
			hasAttached = false;
			collider.isTrigger = false;
			rigidbody.isKinematic = false;
			transform.parent = null;
		}
	}

	public override void DestroyWeapon()
	{
		// isDestroyed stops remains being spawned twice, and chained urchins skip this step so a
		// cluster leaves one set of remains.
		if(!isDestroyed && attachedBodyPart != null && isParentUrchin)
		{
			CreateRemains(attachedBodyPart, attachedBodyPart.transform.TransformPoint(explosionPos), remains);
		}

		base.DestroyWeapon();
	}

	public BodyPart GetAttachedBodyPart() { return attachedBodyPart; }
	public Vector3 GetExplosionPos() { return explosionPos; }

	public void AttachToUrchin(SeaUrchinWeaponScript urchin)
	{
		// Marks this urchin as a follower so its own DestroyWeapon spawns no remains.
		isParentUrchin = false;
		urchin.destroyWeaponDelegate += delegate(WeaponScript weaponScript) {
			DestroyWeapon();
		};

		Collider urchinCollider = urchin.GetComponent<Collider>();

		if(urchinCollider != null)
		{
			Vector3 closestPoint = urchinCollider.ClosestPointOnBounds(transform.position);

			// If the two bounds do not overlap, this urchin is pulled onto the nearest point of
			// the other's bounds and checked again shortly after.
			if(!collider.bounds.Contains(closestPoint))
			{
				transform.position = closestPoint;
				StartCoroutine(DestroyIfTooFarAway(urchinCollider));
			}
		}
	}

	IEnumerator DestroyIfTooFarAway(Collider urchinCollider)
	{
		// After 0.1 s, an urchin whose bounds still miss the other's bounds is removed.
		yield return new WaitForSeconds(0.1f);

		if(urchinCollider != null) {
			if(!collider.bounds.Contains(urchinCollider.ClosestPointOnBounds(transform.position))) {
				DestroyWeapon();
			}
		}
	}

	IEnumerator UrchinAnimation () {
		// Eyes appear after a random 0.2–3 s, then blink off for 0.2 s every 0.2–5 s while the
		// object is active.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 3.0f));

		eyes.SetActive(true);

		while(gameObject.activeSelf){
			eyes.SetActive(false);
			yield return new WaitForSeconds(0.2f);
			eyes.SetActive(true);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 5.0f));
		}
	}
}

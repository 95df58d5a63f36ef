/*
 * Makes a grenade stick to the first boss body part it hits hard enough, while wall and other hits
 * only play sounds. FixedUpdate records the pose each physics step until the bomb attaches, and
 * AttachToObject restores that pose before parenting, so the bomb sits where it was just before
 * impact.
 */
using UnityEngine;

public class StickyBombWeaponScript : GrenadeWeaponScript {
	
	public bool hasAttached;
	protected Vector3 lastPosition = Vector3.zero;
	protected Quaternion lastRotation = Quaternion.identity;
	
	protected override void OnCollisionEnter (Collision collision){
		if(hasAttached) return;
		if(collision.gameObject.tag == GHConst.TAG_BODY_PART){
			// Squared speeds are compared, so no square root is needed.
			if(collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr){
				AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position);
				Debug.Log("lalalalala");
				AttachToObject(collision.gameObject);
			}
		}
		else if(collision.gameObject.tag == GHConst.TAG_WALL){
			if(collision.relativeVelocity.sqrMagnitude >= collisionWallVelocitySqr){
				AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position);
			}
		}
		//coin, weapon etc. don't need sticky behaviour
		else if(collision.relativeVelocity.sqrMagnitude >= collisionOtherVelocitySqr){
			AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position);	
		}
	}
	
	protected virtual void FixedUpdate(){
		if(!hasAttached){	
			lastPosition = transform.position;
			lastRotation = transform.rotation;
		}
	}
	
	protected virtual void AttachToObject(GameObject parentGO){
		if(!hasAttached && parentGO != null){
			hasAttached = true;
			// Kinematic with collisions off, the bomb follows the body part's transform, and
			// OnCollisionEnter returns early from then on.
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<Rigidbody>().detectCollisions = false;
			transform.position = lastPosition;
			transform.rotation = lastRotation;
			transform.parent = parentGO.transform;
		}
	}
}

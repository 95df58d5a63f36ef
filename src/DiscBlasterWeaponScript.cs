/*
 * Handles a disc that keeps a minimum speed, points along its path and bounces around. It explodes
 * on every hit and is destroyed on the second boss hit or after too many bounces.
 */
using UnityEngine;

public class DiscBlasterWeaponScript : WeaponScript 
{
	private int bounces = 0; 

	private Rigidbody rigidbody;
	private Vector3 velocity;  

	private float minVelocity = 25; // min bullet velocity
	private int maxBounces = 10;
	private bool firstBossHit = true;

	protected virtual void Start ()
	{
		rigidbody = GetComponent<Rigidbody>();
		velocity = Vector3.zero;
	}
	
	protected override void OnRecycle ()
	{
		firstBossHit = true;
		bounces = 0;
	}

	protected void FixedUpdate ()
	{
		// Raises any slower velocity to 25 in the same direction. A zero velocity normalizes to
		// zero and stays zero.
		if(rigidbody.velocity.magnitude < minVelocity) 
		{
			Vector3 currentVelocity = rigidbody.velocity;
			currentVelocity.Normalize();
			currentVelocity *= minVelocity;
			rigidbody.velocity = currentVelocity;
			
		}
		Vector3 tempVelocity = rigidbody.velocity;
		
		velocity.x = tempVelocity.x;
		velocity.y = tempVelocity.y;
		
		float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
		// Adds 90° to the travel angle so the sprite turns with its motion. For example, moving
		// straight up (90°) gives a rotation of 180°.
		angle += 90;
		
		Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		rigidbody.rotation = rotation;
	}
	
	protected override void OnCollisionEnter(Collision collision) 
	{
		Debug.Log("Tag: " + collision.gameObject.tag + ", first boss hit: " + firstBossHit);

		// After the first boss hit, the next boss hit damages the boss and ends the disc.
		if (collision.gameObject.tag == GHConst.TAG_BODY_PART && !firstBossHit)
		{
			//Attack
			AttackBoss(collision.gameObject.GetComponent<BodyPart>(), transform.position);
			DoExplosion();
			DestroyWeapon();
		}
		else
		{
			DoExplosion();

			bounces ++;
			
			// The first boss hit damages and explodes but keeps the disc alive, and it also counts
			// as a bounce.
			if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
			{
				firstBossHit = false;

				//Attack
				AttackBoss(collision.gameObject.GetComponent<BodyPart>(), transform.position);
				DoExplosion();
			}
			
			// The disc is destroyed on the eleventh bounce.
			if(bounces > maxBounces) // destroy bullet after X bounces
			{
				DoExplosion();
				DestroyWeapon();
			}
		}
	}
}

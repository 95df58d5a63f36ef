/*
 * Handles a delivery package that, when dragged into the boss, opens once and counts toward the
 * deliver-package objective.
 */
using UnityEngine;

public class DeliveryDroneBoxWeaponScript : WeaponScript
{
	public GameObject openSprite;
	
	public bool canCollide = true;
	
	protected override void OnCollisionEnter(Collision collision)
	{
		if (canCollide)
		{
			// Only a dragged box hitting a body part opens it; any other collision uses the base
			// behaviour.
			if (collision.gameObject.tag == GHConst.TAG_BODY_PART && isBeingDragged)
			{
				OpenPacakge();
			}
			else
			{
				base.OnCollisionEnter(collision);
			}
		}
	}
	
	private void OpenPacakge()
	{
		if (openSprite)
		{
			openSprite.SetActive(true);
		}
		
		// After opening, every later collision is ignored until OnRecycle re-enables it.
		canCollide = false;
		
		Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objDeliverPackage, 1);
	}
	
	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bodyPart.AddForce(Vector3.left * Random.Range(-200f, 200f), ForceMode.VelocityChange);
		return base.AttackBoss (bodyPart, position);
	}
	
	protected override void OnRecycle ()
	{
		canCollide = true;
		base.OnRecycle();
	}
}

/*
 * A droplet that hits a boss body part at or above the boss velocity threshold drops five coins
 * there, then falls through to the balloon's collision handling.
 */
using UnityEngine;

public class WaterDropletWeaponScript : WaterBalloonWeaponScript
{
	protected override void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			if (collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
			{
				StageController.instance.DropCoins(5, collision.transform.position);
			}
		}
		
		base.OnCollisionEnter(collision);
	}
}

/*
 * Flies a grenade from launch to target along a sine arc, with random height and spin, then hits
 * the wall when it arrives. LaunchWeapon picks the random values, and Update moves the grenade
 * while startTime is positive.
 */
using UnityEngine;

public class FPSGrenadeScript : FPSWeaponScript {

	protected float randomRotation;
	protected float randomArc;
	
	public override void LaunchWeapon (Vector3 launchPosition, Vector3 targetPosition)
	{
		base.LaunchWeapon (launchPosition, targetPosition);
		
		// Arc height is 2 to 4 units; spin is 180 to 360 degrees per second in a random direction.
		randomArc = Random.Range(2f, 4f);
		
		randomRotation = 360f * Random.Range(0.5f, 1f);
		randomRotation = Random.value < 0.5f ? randomRotation * -1 : randomRotation;
	}
	
	protected override void Update () {
		
		if (startTime > 0f) {
			
			float launchPercent = (Time.time - startTime)/(endTime-startTime);
			Vector3 newPos = Vector3.Lerp(launchPosition, targetPosition, launchPercent);
			
			// sin(π t) peaks halfway, so an arc of 3 lifts the grenade 3 units at launchPercent
			// 0.5 and 0 at both ends.
			newPos.y += Mathf.Sin(Mathf.PI * launchPercent) * randomArc;
			
			newPos.z = weaponInFrontOfBoss ? -0.5f : 0.1f;
			
			transform.position = newPos;
			// Scale eases from 1 to endScale along a quarter sine, fast at first and then slowing.
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * endScale, Mathf.Sin(launchPercent * Mathf.PI * 0.5f));
			transform.Rotate(Vector3.forward * randomRotation * Time.deltaTime);
			
			if (Time.time >= endTime) {
				// Clearing startTime stops the motion, so DoAttack runs only once.
				startTime = 0f;
				DoAttack();
			}
		}
		
	}
	
	protected override void DoAttack () {
		// smack into wall.....
		CollideWall(null, transform.position);
	}
}

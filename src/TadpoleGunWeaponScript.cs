/*
 * Homing projectile that survives a random number of boss hits before its explosion may destroy
 * it, and flips between two sprite frames to animate.
 */
using UnityEngine;
using System.Collections;

public class TadpoleGunWeaponScript : HomingWeaponScript {
	
	public int[] totalHitsMin;
	public int[] totalHitsMax;
	private int hitsLeft;
	public tk2dSprite sprite;
	public tk2dSprite customSprite;

	private readonly float blinkInterval = 0.15f;

	public override void InitWeapon (int weaponLevel){
		base.InitWeapon(weaponLevel);
		// The int Random.Range excludes its max, so +1 makes it inclusive: min 2 and max 4 give 2,
		// 3 or 4 hits.
		hitsLeft = Random.Range(totalHitsMin[weaponLevel], totalHitsMax[weaponLevel] + 1);
		destroyOnExplosion = false;
		StartCoroutine("BlinkImage");
	}

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position){
		hitsLeft--;
		if(hitsLeft <= 0) destroyOnExplosion = true;
		return base.AttackBoss(bodyPart, position);
	}
	
	private IEnumerator BlinkImage(){
		// A random start delay keeps several tadpoles from blinking in step.
		yield return new WaitForSeconds(Random.Range(0.0f, blinkInterval));
		while(true){
			sprite.SetSprite("Tadpole2");
			customSprite.SetSprite("Tadpole2_gradient");
			// Customization is reapplied after each sprite swap.
			ApplyCustomization(currentCustomization);
			yield return new WaitForSeconds(blinkInterval);
			sprite.SetSprite("Tadpole1");
			customSprite.SetSprite("Tadpole1_gradient");
			ApplyCustomization(currentCustomization);
			yield return new WaitForSeconds(blinkInterval);

		}	
	}
}

/*
 * Thumbtack projectile with a rare double-size roll and a level-dependent choice of alternate
 * sprite.
 */
using UnityEngine;

public class ThumbtackWeaponScript : ProjectileWeaponScript {
	protected override void SetAlternateImage (){
		//return if not properly set
		if(alternateImageSprite == null || alternateImageNames == null || alternateImagePercentage == null || alternateImageMultiplier == null){
			return;
		}
		
		//change percentage here:
		float cutOff = 1.0f;
		if(weaponLevel == 0){
			cutOff = 0.4f;
		}
		
		// The first entry whose threshold exceeds the roll wins; at level 0 the roll stays in [0,
		// 0.4), so with thresholds 0.3, 0.6 and 1.0 a roll of 0.35 picks entry 1 and entry 2 is
		// never chosen.
		float randomValue = Random.Range(0.0f, cutOff);
		for(int i=0; i<alternateImagePercentage.Length; i++){
			if(randomValue < alternateImagePercentage[i] && i < alternateImageNames.Length){
				originalImageIndex = alternateImageSprite.spriteId;
				alternateImageSprite.SetSprite(alternateImageNames[i]);
				alternateImageIndex = i;
				break;
			}
		}
	}

	public override void InitWeapon (int weaponLevel){
		//BIG THUMBTACK
		if(Random.value < 0.02f){
			// About a 2% chance; the else resets the scale so an earlier big roll doesn't carry
			// over.
			gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
		}else{
			//normal scale
			gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		base.InitWeapon(weaponLevel);
	}
}

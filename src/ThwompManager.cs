/*
 * Spawns a thwomp above the touch's x position. A touch start resets the auto-fire delay, a move
 * fires when auto-fire is on and its timer has run out, and a release fires once if single fire is
 * on; the per-level cooldown is set only when a weapon was created.
 */
using UnityEngine;

public class ThwompManager : WeaponManager {
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position){
		bool canFire = false;
		bool isAuto = false;
		if(touchType == TouchType.Began){
			autoFireTimer = coolDownInitialAutoFire;
		}else if(touchType == TouchType.Moved){
			if(canAutoFire && autoFireTimer <= 0){
				canFire = true;
				isAuto = true;
			}
		}else if(touchType == TouchType.Ended){
			if(canSingleFire){
				canFire = true;
			}
		}
		
		if(canFire && coolDownTimer <= 0){
			Vector3 thwompPos = position;
			// Fixed spawn height; only x and z come from the touch.
			thwompPos.y = 7.0f;
			Quaternion rot = Quaternion.identity;
			WeaponScript spawnedWeapon = CreateWeapon(thwompPos, rot);
			if(spawnedWeapon != null){
				coolDownTimer = (isAuto)? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
			}
		}
	}
}

/*
 * Keeps one touch-held weapon for the manager's lifetime: created off screen in Awake, shown at a
 * touch start, dragged on move and parked off screen on release. Because the weapon is reused
 * rather than destroyed, TryAndDestroyManager removes it along with the manager.
 */
using UnityEngine;

public class TouchHoldWeaponManager : WeaponManager {
	
	protected TouchHoldWeaponScript weapon;
	
	protected override void Awake (){
		base.Awake();
		//have weapon and pre-loaded
		if(weapon == null){
			weapon = CreateWeapon(GHConst.POS_OFF_SCREEN, Quaternion.identity) as TouchHoldWeaponScript;
		}
	}
	
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position){
		
		if(touchType == TouchType.Began){
			if(weapon == null){
				// Recreated at the touch point if the pre-loaded weapon is missing.
				weapon = CreateWeapon(position, Quaternion.identity) as TouchHoldWeaponScript;
			}
			if(weapon != null){
				weapon.ShowWeapon(position);
			}
		}else if(touchType == TouchType.Moved){
			if(weapon != null){
				weapon.MoveWeapon(position);
			}
		}else if(touchType == TouchType.Ended){
			if(weapon != null){
				weapon.HideWeapon();
			}
		}
	}

	protected override void TryAndDestroyManager ()
	{
		if(weapon != null){
			Destroy(weapon.gameObject);
		}
		Destroy(gameObject);
	}
}

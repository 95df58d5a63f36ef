/*
 * Handles disc blaster touches by passing each one unchanged to the base gun manager.
 */
using UnityEngine;

public class DiscBlasterWeaponManager : GunWeaponManager
{
	
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		base.TouchAction(touchedObject, touchIndex, touchType, position);
	}
}

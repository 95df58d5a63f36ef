/*
 * Spawns a poop-throwing monkey on each touch start, at the top or a side of the screen by a coin
 * flip, then sets the click cooldown for the weapon level.
 */
using UnityEngine;

public class PoopMonkeyWeaponManagerScript : WeaponManager {

	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if(touchType == TouchType.Starting)
		{
			bool isOnTop = UnityEngine.Random.value > 0.5f;
			WeaponScript weapon = CreateWeapon(PoopMonkeyWeaponScript.GetSpawnPosition(isOnTop), Quaternion.identity);
			if(weapon != null)
			{
				// The cast throws if this manager creates any other weapon type.
				PoopMonkeyWeaponScript monkeyWeapon = (PoopMonkeyWeaponScript)weapon;
				monkeyWeapon.InitPosition(isOnTop);
				coolDownTimer = coolDownClick[weaponLevel];

				DraggableObject draggableObject = weapon.GetComponentInChildren<DraggableObject>();
				if(draggableObject != null)
				{
					draggableObject.SetDraggable(false, 0);
					draggableObject.SetDraggable(true, disableDragOnCreateTime);
				}
			}
		}
	}
}

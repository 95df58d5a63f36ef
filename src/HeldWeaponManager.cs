/*
 * Keeps one held weapon, created off screen, and passes every touch to it, so a single weapon
 * instance follows the finger. The weapon is made again whenever it is missing at selection or
 * touch time, and destroyed with the manager.
 */
using UnityEngine;

public class HeldWeaponManager : WeaponManager 
{
	protected HeldWeaponScript heldWeapon;

	#region WeaponManager Overrides

	public override void SelectWeapon()
	{
		base.SelectWeapon();
		if (this.heldWeapon == null)
		{
			// The `as` cast gives null if the created weapon is not a HeldWeaponScript.
			this.heldWeapon = this.CreateWeapon(GHConst.POS_OFF_SCREEN, Quaternion.identity) as HeldWeaponScript;
		}
	}

	protected override void OnDestroy()
    {
        base.OnDestroy();

		if (this.heldWeapon != null)
		{
		    this.heldWeapon.DestroyWeapon();
		}
    }

	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		// The weapon is created here too, so touches still work if it was never made at selection
		// or has been destroyed since.
		if (this.heldWeapon == null)
		{
			this.heldWeapon = this.CreateWeapon(GHConst.POS_OFF_SCREEN, Quaternion.identity) as HeldWeaponScript;
		}

		this.heldWeapon.TouchAction(touchedObject, touchIndex, touchType, position);
	}

	#endregion
}

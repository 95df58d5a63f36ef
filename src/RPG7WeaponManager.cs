/*
 * Hides the loaded rocket model when a shot is fired with ammo left, and shows it again when the
 * reload sound plays.
 */
using UnityEngine;

public class RPG7WeaponManager : GunWeaponManager
{
	public GameObject missileDissile;

	protected override WeaponScript FireGun (Vector3 aimVector, bool isAutoFire)
	{
		if(ammoLeft > 0)
		{missileDissile.SetActive(false);}
		return base.FireGun (aimVector, isAutoFire);
	}

	protected override void PlayReloadSound ()
	{
		missileDissile.SetActive(true);
		//the rocket just becomes instantly usable.
		base.PlayReloadSound();
	}

}

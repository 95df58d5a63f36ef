/*
 * Fires the base gun, then connects the rope of the spawned taser projectile to this manager's
 * ammoClip.
 */
using UnityEngine;

public class TaserWeaponManager : GunWeaponManager {
	
	private GameObject taserClip;
	
	protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire){
		WeaponScript spawnedWeapon = null;
		
		spawnedWeapon = base.FireGun(aimVector, isAutoFire);
		TaserWeaponScript wScript = spawnedWeapon.gameObject.GetComponent<TaserWeaponScript>();
		wScript.AttachTaserClip(ammoClip);
		
		return spawnedWeapon;
	}
	
	
}

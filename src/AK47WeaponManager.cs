/*
 * Chooses a new burst length of 2 to 6 shots after each burst ends. It then scales the auto-fire
 * cooldown with the new length, so the time per shot stays the same.
 */
using UnityEngine;

public class AK47WeaponManager : GunWeaponManager
{
	private float	timePerShots = 0.1f;
	
	protected override void Awake() 
	{
		base.Awake();
		timePerShots = coolDownAutoFire[weaponLevel]/shotsPerBurst[weaponLevel];
	}
	
	protected override void DoneFireBurstShots()
	{
		base.DoneFireBurstShots();
		shotsPerBurst[weaponLevel] = Random.Range(2,7);
		coolDownAutoFire[weaponLevel] = shotsPerBurst[weaponLevel]*timePerShots;
	}
}

/*
 * After each burst, chooses a new burst length of 2 to 6 shots. It then sets the auto-fire
 * cooldown to that count times the per-shot time fixed in Awake.
 */
using UnityEngine;

public class Ak74UWeaponManager : FPSGunWeaponManager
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

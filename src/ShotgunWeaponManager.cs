/*
 * Shotgun that fires bulletsPerShot pellets for each unit of ammo, each pellet with its own spread
 * and speed, and schedules a pump unless it is automatic. DoPump only records a start time and
 * direction. The pump moves only when a Moved touch calls ExecutePump, which slides it down and
 * back over pumpTime and ejects a shell on the return half. Reloading inserts shells one at a time
 * and then pumps without ejecting a shell. ammoReloadTimer is held very large during the reload
 * loop.
 */
using UnityEngine;
using System.Collections;

public class ShotgunWeaponManager : GunWeaponManager {

	public int bulletsPerShot = 8;
	public bool isAutomatic;
	public AudioClip gunFireSound;
	public AudioClip reloadSound;
	public AudioClip pumpSound;

	public GameObject pump;
	public float pumpDist = 1.0f;
	public float[] pumpTime = new float[2];
	public float[] pumpDelay = new float[2];

	protected Vector3 pumpDir;
	protected Vector3 pumpOrigin;
	protected float pumpStart = -1.0f;
	protected bool shellEjected;
	protected bool pumpAudioPlayed;

	public override void SelectWeapon()
	{
		base.SelectWeapon();
		// The rest position is captured when the weapon is selected; each pump and each touch end
		// return the pump to it.
		pumpOrigin = pump == null ? Vector3.zero : pump.transform.localPosition;
	}

	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		base.TouchAction(touchedObject, touchIndex, touchType, position);

		if(touchType == TouchType.Moved)
		{
			// pumpStart is -1 when no pump is pending.
			if(pumpStart > 0.0f)
			{
				ExecutePump();
			}
		}
		else if(touchType == TouchType.Ended)
		{
			if(pump != null)
			{
				pump.transform.localPosition = pumpOrigin;
			}
		}
	}

	protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
	{
		WeaponScript bullet = null;
		if (ammoLeft > 0) {
			for(int i = 0; i < bulletsPerShot; i++)
			{
				Vector3 pos = muzzleTransform.position;
				// Pellets spawn at a fixed z of 0.1 whatever the muzzle's depth.
				pos.z = 0.1f;

				bullet = CreateWeapon(pos, transform.rotation);
				Rigidbody body = bullet == null ? null : bullet.GetComponent<Rigidbody>();

				if(body != null)
				{
					// Each pellet gets its own angle within ±accuracyOffset for the level, applied
					// to both its model and its launch direction, and 80–100% of the launch speed.
					float rot = Random.Range(-accuracyOffset[weaponLevel], accuracyOffset[weaponLevel]);
					Vector3 dir = Quaternion.Euler(0,0,rot) * aimVector;

					body.transform.Rotate(0.0f,0.0f,rot); // rotate the model
					
					// launch!
					body.AddForce(minimumLaunchForce*launchForceMultiplier*dir*Random.Range(0.8f, 1.0f), ForceMode.VelocityChange);
				}
			}

			// One ammo is spent per shot, not per pellet.
			ammoLeft--;

			DoRecoil();

			if(!isAutomatic)
			{
				// The delay depends on the level, and ejectShell true makes the pump throw a shell
				// on its return stroke.
				DoPump(pumpDelay[weaponLevel], true);
			}

			GameObject particlePrefab = shotPSOnBulletCreationPrefab[weaponLevel];
			if(particlePrefab != null)
			{
				Vector3 positionPS = muzzleTransform.position;
				positionPS.z = -1;
				Quaternion rotationPS = Quaternion.LookRotation(aimVector, Vector3.back);
				rotationPS.x = 0;
				rotationPS.y = 0;
				Singleton<StageController>.instance.CreateManagedPS(particlePrefab, positionPS, rotationPS);
			}

			AudioController.instance.PlaySound(gunFireSound, transform.position, 1.0f);
		}
		
		// Starts a reload when the gun is empty unless a reload is already running, which the very
		// large timer value marks.
		if (ammoLeft <= 0 && ammoReloadTimer <= 0.0f) {
			ReloadWeapon();
		}
		
		return bullet;
	}

	public override void ReloadWeapon(){
		ammoReloadTimer = 999999.0f;
		StartCoroutine(executeReloadAnimation());
	}
	
	protected override IEnumerator executeReloadAnimation(){
		float endDelay = 0.3f;
		// The reload time, minus the pump and the 0.3 s end delay, is split across the shells. For
		// example, reloadTime 2.3, pumpTime 0.5 and 6 shells give (2.3-0.3-0.5)/6 = 0.25 s per
		// shell.
		float reloadTimePerBullet = (reloadTime[weaponLevel]-endDelay-pumpTime[weaponLevel]) / (float)ammoCount[weaponLevel];
		for(int i = 0; i < ammoCount[weaponLevel]; i++){
			DoShellCover();

			AudioController.instance.PlaySound(reloadSound, transform.position, 1.0f);
			
			yield return new WaitForSeconds(reloadTimePerBullet);
		}
		if(pump != null)
		{
			DoPump(0.0f, false);
			// The very large timer value is replaced with the time still needed, which is the pump
			// stroke plus the end delay.
			ammoReloadTimer = pumpTime[weaponLevel]+endDelay;
		}
		else
		{
			ammoReloadTimer = endDelay;
		}
	}

	protected virtual void DoPump(float delay, bool ejectShell)
	{
		if(pump == null) { return; }

		pump.transform.localPosition = pumpOrigin;

		pumpStart = Time.time + delay;
		pumpDir = Vector3.down * pumpDist;
		// shellEjected starts true when no shell should be thrown, so ExecutePump skips that step.
		shellEjected = !ejectShell;
		pumpAudioPlayed = false;
	}

	protected virtual void ExecutePump()
	{
		if(pump == null) { return; }

		if(Time.time < pumpStart) { return; }

		// The first half of the stroke slides the pump out. With pumpTime 0.5 and 0.1 s elapsed,
		// it is 40% of the way to pumpDist below the origin.
		if(Time.time < pumpStart+pumpTime[weaponLevel]*0.5f)
		{
			pump.transform.localPosition = Vector3.Lerp(pumpOrigin, pumpOrigin+pumpDir, (Time.time-pumpStart)/(pumpTime[weaponLevel]*0.5f));
			if(!pumpAudioPlayed)
			{
				pumpAudioPlayed = true;
				AudioController.instance.PlaySound(pumpSound, transform.position, 1.0f);
			}
		}
		else if(Time.time < pumpStart+pumpTime[weaponLevel])
		{
			// The second half slides the pump back and ejects one shell the first time it runs.
			pump.transform.localPosition = Vector3.Lerp(pumpOrigin+pumpDir, pumpOrigin, (Time.time-(pumpStart+pumpTime[weaponLevel]*0.5f))/(pumpTime[weaponLevel]*0.5f));
			if(!shellEjected)
			{
				shellEjected = true;
				PopBulletShell();
				DoShellCover();
			}
		}
		else if(Time.time >= pumpStart+pumpTime[weaponLevel])
		{
			// Stroke finished: the pump is back at rest and no pump is pending.
			pump.transform.localPosition = pumpOrigin;
			pumpStart = -1.0f;
		}
	}

}

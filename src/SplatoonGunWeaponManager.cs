/*
 * Gun manager whose shots all take one paint color from splatColors. A color is rolled on weapon
 * select and again on every reload, so a whole magazine shares it. Each shot spawns bulletsPerShot
 * projectiles at the muzzle, launches them at a jittered target and colors them. It then spends
 * one ammo, starts the cooldown and plays fire effects, and reloads once ammo runs out.
 */
using UnityEngine;

/// <summary>
/// custom weapon manager which manages a drastically different gun
/// based off the Splatoon gun.
/// </summary>
public class SplatoonGunWeaponManager : FPSGunWeaponManager
{
    public Color[] splatColors;
    private Color currentColor;

    // on weapon select, set the color
    public override void SelectWeapon ()
	{
        // Random.Range with ints excludes the upper bound. At level 0 only the first half can come
        // up (with 6 colors, indices 0–2); higher levels use all of them.
        currentColor = splatColors[Random.Range(0, weaponLevel > 0 ? splatColors.Length : splatColors.Length / 2)];

        base.SelectWeapon ();
    }

    public override void ReloadWeapon ()
    {
        currentColor = splatColors[Random.Range(0, weaponLevel > 0 ? splatColors.Length : splatColors.Length / 2)];

        base.ReloadWeapon();
    }
    
    
    protected override void FireWeapon (Vector3 targetPosition, bool isAutoFire)
	{
        WeaponScript lastWeapon = null;

		// Takes the muzzle's screen point in the FPS camera and turns it into a world point of the
		// main camera, so shots start where the muzzle appears on screen.
		Vector3 muzzlePos = Singleton<FPSCamera>.instance.camera.WorldToScreenPoint(muzzle.position);
		muzzlePos = Camera.main.ScreenToWorldPoint(muzzlePos);

		if (ammoLeft > 0) 
		{
			for (int i = 0; i < bulletsPerShot; i++) 
			{

                lastWeapon = CreateWeapon (muzzlePos, Quaternion.identity);


				if (lastWeapon != null && lastWeapon is FPSWeaponScript) 
				{
					((FPSWeaponScript)lastWeapon).LaunchWeapon (muzzlePos,
						targetPosition + accuracyOffset [weaponLevel] * Random.insideUnitCircle);

                    SplatoonGunWeaponScript splatWeapon = lastWeapon as SplatoonGunWeaponScript;
                    
                    splatWeapon.InitializeColor(currentColor);
				}

			}

			if (lastWeapon != null) 
			{
				AudioController.instance.PlaySound (gunFireSound, transform.position, 1f);
				// One ammo is spent per shot, however many projectiles it spawned.
				ammoLeft -= 1;
				coolDownTimer = isAutoFire ? coolDownAutoFire [weaponLevel] : coolDownClick [weaponLevel];
				
                FireWeaponAnimation();

				PopBulletShell ();

				// The pump sound plays a third of the auto-fire cooldown after the shot.
				Invoke ("PlayPumpSound", coolDownAutoFire [weaponLevel] / 3f);

				GameObject shotPSPrefab = shotPSOnBulletCreationPrefab [weaponLevel];
			
				if (shotPSPrefab != null) 
				{
					Vector3 shotPSPosition = muzzleTransform.position;
					// The muzzle flash is placed at z 1 regardless of the muzzle's own depth.
					shotPSPosition.z = 1f;
					GameObject shotPS = StageController.instance.CreateManagedPS (shotPSPrefab, shotPSPosition, muzzleTransform.rotation);

					if (attachMuzzleFlashToMuzzle)
						shotPS.transform.parent = muzzleTransform;
				}
			}
		}

		// Reloads automatically once empty, unless a reload timer is still running.
		if (ammoLeft <= 0 && ammoReloadTimer <= 0)
			ReloadWeapon ();
	}
}

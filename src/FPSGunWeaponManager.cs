/*
 * Drives a touch-controlled gun that has ammo, reloads, burst fire and ejected shells. TouchAction
 * aims the gun and decides whether to fire. FireWeapon spawns bulletsPerShot projectiles at the
 * muzzle, spends one round, ejects a shell and shows a muzzle flash. A coroutine fires any
 * follow-up burst shots, and Update refills ammo when the reload timer runs out. Every per-level
 * array is indexed by weaponLevel, so each needs more entries than the highest level used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FPSGunWeaponManager : FPSWeaponManager {

	public Transform muzzleTransform;
	public bool attachMuzzleFlashToMuzzle = false;
	
	public GameObject bulletShellPrefab;
	public float bulletShellPopForce = 10f;
	public float bulletShellPopTorque = 20f;
	public Transform bulletShellPopTransform;
	public float bulletShellLifetime = 10f;

	/// <summary>
	/// Shells handed back by RecycleObject wait here for reuse; OnDestroy destroys any still
	/// waiting.
	/// </summary>
	protected Queue<RecycleObject> bulletShellRecycleQueue = new Queue<RecycleObject>();

	public int[] ammoCount = new int[]{30,30};

	public float[] reloadTime = new float[]{2f, 2f};
	public AudioClip clipReloadSound;
	/// <summary>
	/// Refilled when the weapon is selected and when the reload timer crosses zero.
	/// </summary>
	protected int ammoLeft;
	protected float ammoReloadTimer;

	public bool isBurstFire = false;
	public int[] shotsPerBurst = new int[]{3, 3};
	public float[] timeBetweenBurstShots = new float[]{0.02f, 0.02f};

	public AudioClip gunFireSound;
	public AudioClip pumpSound;
	
	public int bulletsPerShot = 1;
	public float[] accuracyOffset = new float[]{0.02f, 0.02f};
	public GameObject[] shotPSOnBulletCreationPrefab = new GameObject[2];
	
	public bool popBulletShellsInfrontOfGun = true;
	
	public bool doSideViewRotation = false;
	public Transform gunPointingTransform;
	protected Vector3 pointingOffset;
	public float maxRotation = 35f;
	public float minRotation = -20f;
	
	#region implemented abstract members of FPSWeaponManager

	public override void SelectWeapon ()
	{
		base.SelectWeapon ();
		ammoLeft = ammoCount[weaponLevel];
	}
	
	
	protected override void Update ()
	{
		base.Update ();
		
		// While this timer runs, ammoLeft stays at 0, so FireWeapon spawns nothing until the
		// refill.
		if (ammoReloadTimer > 0f) {
			ammoReloadTimer -= Time.deltaTime;
			if (ammoReloadTimer <= 0f) {
				ammoLeft = ammoCount[weaponLevel];
			}
		}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		while(bulletShellRecycleQueue.Count > 0) {
			RecycleObject recycleScript = bulletShellRecycleQueue.Dequeue();
			if (recycleScript != null) {
				Destroy(recycleScript.gameObject);
			}
		}
	}

	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition)
	{
		if (!enabled) {
			return;
		}
		
		touchedThisFrame = true;
		
		bool doFire = false;
		bool isAutoFire = false;
		// Began primes the auto-fire delay, Moved fires once autoFireTimer reaches zero, and Ended
		// fires a single shot if allowed. The gun is re-aimed on every phase.
		if (touchType == TouchType.Began) {
			autoFireTimer = coolDownInitialAutoFire;
		}
		else if (touchType == TouchType.Moved) {
			if (canAutoFire && autoFireTimer <= 0f) {
				doFire = true;
				isAutoFire = true;
			}
		}
		else if (touchType == TouchType.Ended && canSingleFire) {
			doFire = true;
		}
		
		if (updateOriginX) {
			originPosition.x = touchPosition.x;
		}
		
		UpdateLauncherPosition(touchPosition);
		UpdateLauncherRotation(touchPosition);
		
		// A shot needs the cooldown to have expired; FireWeapon sets the cooldown again if a round
		// leaves.
		if (doFire && doFire && coolDownTimer <= 0f ) {
			coolDownTimer = isAutoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
			FireWeapon(touchPosition, isAutoFire);
		}
	}

	protected override void UpdateLauncherRotation (Vector3 targetPosition)
	{
		// Maps the target into the FPS camera's space, shifts it along the gun's pointing
		// direction, flattens it to z = 0 and turns toward it.
		if (doSideViewRotation) {
			pointingOffset = gunPointingTransform.rotation * (10f * Vector3.up);
			
			//Convert from 3D space to Orthographic space
			targetPosition = Camera.main.WorldToScreenPoint(targetPosition);
			targetPosition = Singleton<FPSCamera>.instance.camera.ScreenToWorldPoint(targetPosition);
			
			targetPosition += pointingOffset;
			
			//Now can lock z axis
			targetPosition.z = 0f;
			
			Quaternion lookRotation = Quaternion.LookRotation(targetPosition - gunPointingTransform.position, Vector3.back);
			
			// Zeroing x and y leaves only the twist about z; Quaternion.Lerp normalises the result
			// below.
			lookRotation.x = 0f;
			lookRotation.y = 0f;
			
			Vector3 eulerOffset = (transform.rotation.eulerAngles - gunPointingTransform.rotation.eulerAngles);
			
			lookRotation *= Quaternion.Euler(eulerOffset);
			
			lookRotation.x = 0f;
			lookRotation.y = 0f;
			
			Quaternion newRotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * speedRotation);
			
			//Clamp rotation around z
			Vector3 eulerAngles = newRotation.eulerAngles;
			
			// Moves angles into the range -180 to 180 so the clamp handles negatives: 340 becomes
			// -20, then stays within -20 to 35.
			if (eulerAngles.z > 180f) {
				eulerAngles.z -= 360;
			}
			
			if (eulerAngles.z < minRotation) {
				eulerAngles.z = minRotation;
			}
			
			if (eulerAngles.z > maxRotation) {
				eulerAngles.z = maxRotation;
			}
			
			transform.rotation = Quaternion.Euler(eulerAngles);
		}
		else {
			base.UpdateLauncherRotation (targetPosition);
		}
	}



	protected override void FireWeapon (Vector3 targetPosition, bool isAutoFire)
	{
		WeaponScript weaponScript = null;
		
		// The muzzle is seen through the FPS camera but projectiles live in the main camera's
		// world, so its position goes through screen space.
		Vector3 launchPosition = Singleton<FPSCamera>.instance.camera.WorldToScreenPoint(muzzle.position);
		launchPosition = Camera.main.ScreenToWorldPoint(launchPosition);
		
		if (ammoLeft>0)
		{
			// Each pellet aims at the target plus a random offset inside a circle of radius
			// accuracyOffset, but the whole shot spends one round.
			for (int n = 0; n < bulletsPerShot; n++) {
				weaponScript = CreateWeapon (launchPosition, transform.rotation);
				if (weaponScript != null && weaponScript is FPSWeaponScript) {
					((FPSWeaponScript)weaponScript).LaunchWeapon(launchPosition, targetPosition + accuracyOffset[weaponLevel] * (Vector3)Random.insideUnitCircle);
				}
			}
			
			if (weaponScript != null) {
				AudioController.instance.PlaySound(gunFireSound, transform.position);
				
				ammoLeft--;
				
				coolDownTimer = isAutoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
				
				FireWeaponAnimation();
				
				PopBulletShell();
				
				// The pump sound plays a third of the auto-fire cooldown after the shot.
				Invoke ("PlayPumpSound", coolDownAutoFire[weaponLevel] / 3);
				
				// attach muzzle flash
				GameObject shotPSPrefab = shotPSOnBulletCreationPrefab[weaponLevel];
				if (shotPSPrefab != null) {
					Vector3 animationPos = muzzleTransform.position;
					animationPos.z = 1f;
					GameObject psGO = Singleton<StageController>.instance.CreateManagedPS(shotPSPrefab, animationPos, muzzleTransform.rotation);
					
					if (attachMuzzleFlashToMuzzle) {
						psGO.transform.parent = muzzleTransform;
					}
				}
			}
		}
		
		if (isBurstFire) {
			// A burst queues shotsPerBurst − 1 more shots; the coroutine does the reload check
			// when it ends.
			FireBurstShots(targetPosition, isAutoFire, shotsPerBurst[weaponLevel] - 1);
		} else if (ammoLeft <= 0 && ammoReloadTimer <= 0f) {
			ReloadWeapon();
		}
	}
	
	public virtual void FireBurstShots(Vector3 targetPosition, bool isAutoFire, int burstShots)
	{
		StartCoroutine(DoFireBurstShots(targetPosition, isAutoFire, burstShots));
	}
	
	private IEnumerator DoFireBurstShots(Vector3 targetPosition, bool isAutoFire, int burstShots)
	{
		// Each follow-up waits timeBetweenBurstShots first, and the burst stops early when ammo
		// runs out. Follow-ups don't reset the cooldown or play the pump sound.
		for (int n = 0; n < burstShots && ammoLeft > 0; n++) {
			yield return new WaitForSeconds(timeBetweenBurstShots[weaponLevel]);
			
			WeaponScript weaponScript = null;
			Vector3 launchPosition;
			
			for (int i = 0; i < bulletsPerShot; i++) {
				launchPosition = Singleton<FPSCamera>.instance.camera.WorldToScreenPoint(muzzle.position);
				launchPosition = Camera.main.ScreenToWorldPoint(launchPosition);
				
				weaponScript = CreateWeapon (launchPosition, transform.rotation);
				
				if (weaponScript != null && weaponScript is FPSWeaponScript) {
					((FPSWeaponScript)weaponScript).LaunchWeapon(launchPosition, targetPosition + accuracyOffset[weaponLevel] * (Vector3)Random.insideUnitCircle);
				}
			}
			
			if (weaponScript != null) {
				AudioController.instance.PlaySound(gunFireSound, transform.position);
				
				ammoLeft--;
				
				FireWeaponAnimation();
				
				PopBulletShell();
				
				// attach muzzle flash
				GameObject shotPSPrefab = shotPSOnBulletCreationPrefab[weaponLevel];
				if (shotPSPrefab != null) {
					Vector3 animationPos = muzzleTransform.position;
					animationPos.z = 1f;
					GameObject psGO = Singleton<StageController>.instance.CreateManagedPS(shotPSPrefab, animationPos, muzzleTransform.rotation);
					
					if (attachMuzzleFlashToMuzzle) {
						psGO.transform.parent = muzzleTransform;
					}
				}
			}
		}
		
		if (ammoLeft <= 0 && ammoReloadTimer <= 0f) {
			ReloadWeapon();
		}
		
		// Hook for subclasses, called after every burst.
		DoneFireBurstShots();
	}
	
	protected virtual void DoneFireBurstShots()
	{
		
	}

	/// <summary>
	/// Returns null without a prefab or pop point. Otherwise it reuses one queued shell or makes a
	/// new one, and schedules its recycle after bulletShellLifetime.
	/// </summary>
	public GameObject PopBulletShell() {
		if (bulletShellPrefab == null || bulletShellPopTransform == null) {
			return null;
		}
		
		Vector3 popPosition = bulletShellPopTransform.position;
		// Puts the shell 0.01 units in front of or behind the gun.
		popPosition.z = popBulletShellsInfrontOfGun ? transform.position.z - 0.01f : transform.position.z + 0.01f;
		
		float zRotation = transform.rotation.eulerAngles.z;
		
		Quaternion popRotation = Quaternion.Euler(Vector3.forward * zRotation);
		GameObject managedShell = null;
		
		if (bulletShellRecycleQueue.Count > 0) {
			RecycleObject recycleScript = bulletShellRecycleQueue.Dequeue();
			// A queued entry that is already gone is dropped, and a new shell is made instead.
			if (recycleScript != null) {
				managedShell = recycleScript.Get(popPosition, popRotation);
				recycleScript.Recycle(bulletShellLifetime);
			}
		}
		
		if (managedShell == null) {
			managedShell = Instantiate(bulletShellPrefab, popPosition, popRotation) as GameObject;
			RecycleObject recycleScript = managedShell.GetComponent<RecycleObject>();
			if (recycleScript != null) {
				recycleScript.Init(BulletShellRecycleHandler);
				recycleScript.Recycle(bulletShellLifetime);
			}
		}
		
		if (managedShell != null) {
			Singleton<WeaponController>.instance.RegisterWeapon(managedShell);
			Rigidbody rigidBody = managedShell.GetComponent<Rigidbody>();
			if (rigidBody != null) {
				managedShell.transform.parent = transform;
				// With a force of 10, the shell gets 4 to 6 sideways, toward the pop point's side,
				// and 9 to 11 upward; its spin is random within ±bulletShellPopTorque.
				rigidBody.AddRelativeForce((bulletShellPopTransform.localPosition.x < 0f ? Vector3.left : Vector3.right) * bulletShellPopForce * Random.Range(0.4f, 0.6f), ForceMode.VelocityChange);
				rigidBody.AddRelativeForce(Vector3.up * bulletShellPopForce * Random.Range(0.9f, 1.1f), ForceMode.VelocityChange);
				rigidBody.maxAngularVelocity = bulletShellPopTorque;
				rigidBody.angularVelocity = Vector3.forward * Random.Range(-bulletShellPopTorque, bulletShellPopTorque);
				managedShell.transform.parent = null;
			}
		}
		
		return managedShell;
	}
	
	protected virtual void BulletShellRecycleHandler(RecycleObject recycleScript) {
		if (bulletShellRecycleQueue != null) {
			bulletShellRecycleQueue.Enqueue(recycleScript);
		} else {
			Destroy(recycleScript.gameObject);
		}
	}

	/// <summary>
	/// Starts the reload countdown and plays the reload sound halfway through it; a 2 second reload
	/// plays it at 1 second.
	/// </summary>
	public virtual void ReloadWeapon() {
		ammoReloadTimer = reloadTime[weaponLevel];
		
		Invoke("PlayReloadSound", reloadTime[weaponLevel] / 2);
	}
	
	protected virtual void PlayReloadSound() {
		AudioController.instance.PlaySound(clipReloadSound, transform.position);
	}
	
	protected virtual void PlayPumpSound() {
		AudioController.instance.PlaySound(pumpSound, transform.position);
	}
	#endregion
}

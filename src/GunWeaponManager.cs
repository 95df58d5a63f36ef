/*
 * Drives a touch-aimed gun that spawns projectiles through CreateWeapon. A touch Began places the
 * gun next to the touch, offset toward the closest boss's head. Each Moved event re-aims it,
 * advances the recoil and shell-cover animations and may auto-fire; releasing the touch may fire
 * one shot and then hides the gun. FireGun spends ammo, spreads the shot at random and sets off
 * the shell casing, recoil, trigger and muzzle-flash effects; in burst mode a coroutine fires the
 * extra shots. Ammo is refilled in Update once the timer started by ReloadWeapon reaches zero, and
 * every per-level array is indexed by weaponLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunWeaponManager : WeaponManager
{
	public Transform muzzleTransform;
	public bool attachMuzzleFlashToMuzzle;
    public bool weaponInFrontOfBoss = true;
	public float touchDistanceOffset = 1f;
	/// <summary>
	/// Muzzle-flash prefab for each weapon level; a null entry means that level shows no flash.
	/// </summary>
	public GameObject[] shotPSOnBulletCreationPrefab = new GameObject[2];
	public GameObject bulletShellPrefab;
	public Transform bulletShellPopTransform;
	public float bulletShellPopForce = 10f;
	public float bulletShellPopTorque = 20f;
	/// <summary>
	/// Seconds a popped shell stays out before its RecycleObject hands it back to the pool.
	/// </summary>
	private float bulletShellLifetime = 20f;
	/// <summary>
	/// Largest spread in degrees on either side of the aim line, per level; 5 gives a random angle
	/// from -5 to 5.
	/// </summary>
	public float[] accuracyOffset = new float[2];
	public bool popBulletShellsInfrontOfGun = true;
	public int[] ammoCount = new int[2];
	public float[] reloadTime = new float[2];
	public AudioClip clipEjectSound;
	public AudioClip clipReloadSound;
	public float clipEjectForce = 100f;
	public float clipDestroyTime = 10f;
	/// <summary>
	/// Rounds left in the clip; FireGun creates no projectile while this is 0 or less.
	/// </summary>
	protected int ammoLeft;
	/// <summary>
	/// Seconds of reload remaining, counted down in Update; a value of 0 or less means no reload is
	/// running.
	/// </summary>
	protected float ammoReloadTimer;
	public GameObject ammoClip;
	public float[] recoilDist = new float[2];
	public float[] recoilTime = new float[2];
	/// <summary>
	/// Time.time of the latest shot's recoil, or -1 when no recoil is playing; AnimateRecoil checks
	/// it against 0.
	/// </summary>
	protected float recoilStart = -1f;
	protected Vector3 recoilDir;
	/// <summary>
	/// Gun's rest position set on touch Began; recoil moves away from it and returns to it, and
	/// Moved events aim relative to it.
	/// </summary>
	protected Vector3 recoilOrigin;
	public GameObject shellCover;
	public Transform shellCoverBeginTransform;
	public Transform shellCoverEndTransform;
	public float shellCoverTime = 0.1f;
	/// <summary>
	/// Time.time of the latest shell-cover animation, or -1 when none is playing.
	/// </summary>
	protected float shellCoverStart = -1f;
	protected Vector3 shellCoverBeginPos;
	protected Vector3 shellCoverEndPos;
	public bool animateShellRotation;
	protected Vector3 shellCoverStartRot;
	protected Vector3 shellCoverEndRot;
	public GameObject triggerGO;
	public float triggerSlide = -0.05f;
	public float triggerRotate = -20f;
	protected Vector3 triggerStartPos;
	protected Vector3 triggerStartRot;
	/// <summary>
	/// When true, the trigger stays pulled until ReloadWeapon releases it; when false, each shot
	/// releases it after a third of the auto-fire cooldown.
	/// </summary>
	public bool triggerIsAutoFire = true;
	public bool isBurstFire;
	public int[] shotsPerBurst = new int[]{3,3};
	public float[] timeBetweenBurstShots = new float[]{0.02f,0.02f};
	/// <summary>
	/// +1 when the boss head is to the right of the gun, -1 when it is to the left; it mirrors the
	/// gun, the shell pop and the clip eject.
	/// </summary>
	protected int flipScale = 1;
	/// <summary>
	/// Spent shells that have been returned and are waiting to be reused by PopBulletShell.
	/// </summary>
	protected Queue<RecycleObject> bulletShellRecycleQueue = new Queue<RecycleObject>();

    #region WeaponManager Overrides

    public override void SelectWeapon()
    {
        base.SelectWeapon();

		// Selecting the weapon fills the clip and caches the shell-cover poses; a missing begin or
		// end transform gives a zero vector.
		ammoLeft = this.ammoCount[this.weaponLevel];
		this.shellCoverBeginPos = this.shellCoverBeginTransform == null ? Vector3.zero : this.shellCoverBeginTransform.localPosition;
		this.shellCoverEndPos = this.shellCoverEndTransform == null ? Vector3.zero : this.shellCoverEndTransform.localPosition;
		this.shellCoverStartRot = this.shellCoverBeginTransform == null ? Vector3.zero : this.shellCoverBeginTransform.localRotation.eulerAngles;
		this.shellCoverEndRot = this.shellCoverEndTransform == null ? Vector3.zero : this.shellCoverEndTransform.localRotation.eulerAngles;
		// The trigger's rest pose is recorded here because EngageTrigger offsets from it and
		// DisengageTrigger restores it.
		if (this.triggerGO != null)
		{
			this.triggerStartPos = this.triggerGO.transform.localPosition;
			this.triggerStartRot = this.triggerGO.transform.localRotation.eulerAngles;
		}
    }

    protected override void Update()
    {
        base.Update();
		// The clip is refilled only once, on the frame the timer crosses zero; after that the
		// timer stays at 0 or below until the next reload.
		if (this.ammoReloadTimer > 0f)
		{
			this.ammoReloadTimer -= Time.deltaTime;
			if (this.ammoReloadTimer <= 0f)
			{
				this.ammoLeft = this.ammoCount[this.weaponLevel];
			}
		}
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
		// Only idle shells are in the queue, so shells still in flight are not destroyed here.
		while (this.bulletShellRecycleQueue.Count > 0)
		{
			RecycleObject recycleScript = this.bulletShellRecycleQueue.Dequeue();
			if (recycleScript != null)
			{
				Object.Destroy(recycleScript.gameObject);
			}
		}
    }

    public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
    {
		bool doAttack = false;
		bool isAutoFire = false;

        // Z is zeroed so the closest boss is found and the direction is measured in the screen
        // plane.
        if (touchType == TouchType.Began)
        {
			Vector3 attackPosition = position;
			attackPosition.z = 0f;
			Vector3 attackDirection = Vector3.zero;
            BossScript closestBoss = Singleton<BossController>.instance.GetClosestBoss(attackPosition);
            if (closestBoss != null)
            {
				// With no boss the direction stays zero, so the gun sits on the touch point and
				// points nowhere in particular.
				attackDirection = (closestBoss.head.transform.position - attackPosition).normalized;
				attackDirection.z = 0f;
            }

			attackPosition.z = this.weaponInFrontOfBoss ? -0.5f : 0.1f;
			// Example: a touch at (0,0) with the boss head at (3,4) gives direction (0.6,0.8);
			// with an offset of 1 and weaponInFrontOfBoss, the gun lands at (0.6,0.8,-0.5).
			this.transform.position = attackPosition + (attackDirection * this.touchDistanceOffset);
            this.RotateLauncher(attackDirection);

            if (closestBoss != null)
            {
				// Only x scale is flipped, and its magnitude is kept, so the gun faces the boss
				// without changing size.
				this.flipScale = closestBoss.head.transform.position.x > this.transform.position.x ? 1 : -1;

				Vector3 newScale = this.transform.localScale;
				newScale.x = (float)this.flipScale * Mathf.Abs(newScale.x);
				this.transform.localScale = newScale;
            }

			this.autoFireTimer = this.coolDownInitialAutoFire;
			// Recorded after the gun has been placed, so recoil and Moved aiming anchor on where
			// the gun actually sits.
			this.recoilOrigin = this.transform.position;
        }
        else if (touchType == TouchType.Moved)
		{
			Vector3 newPosition = position;
			newPosition.z = this.recoilOrigin.z;

			// The gun points from the finger toward its rest position; for example, rest at (1,0)
			// and finger at (0,0) aims along +x, so dragging works like pulling back.
			Vector3 aimVector = this.recoilOrigin - newPosition;
			aimVector.z = 0f;
			this.RotateLauncher(aimVector);

			if (this.recoilStart > 0f)
			{
				// Recoil pushes opposite the aim, back toward the finger; it only advances while
				// Moved events keep arriving.
				this.AnimateRecoil(-aimVector);
			}

			if (this.shellCoverStart > 0f)
			{
				this.AnimateShellCover();
			}

			// Auto-fire happens only on Moved events, once autoFireTimer, reset on Began, has run
			// down.
			if (this.canAutoFire && this.autoFireTimer <= 0f)
			{
				doAttack = true;
				isAutoFire = true;
			}
		}
		else if (touchType == TouchType.Ended)
		{
			if (this.canSingleFire)
			{
				doAttack = true;
			}
		}

		// Auto and single shots share one cooldown timer, but each mode sets its own per-level
		// length.
		if (doAttack && this.coolDownTimer <= 0f)
		{
			this.coolDownTimer = isAutoFire ? this.coolDownAutoFire[this.weaponLevel] : this.coolDownClick[this.weaponLevel];
			// The aim runs from the touch point to the gun; on Ended this runs before the gun is
			// moved off screen, so the release shot still uses the gun's real position.
			Vector3 aimVector = (this.transform.position - position);
			aimVector.z = 0f;
			aimVector = aimVector.normalized;
			this.FireGun(aimVector, isAutoFire);
		}

		// Releasing the touch hides the gun and cancels both animations; the trigger pose is left
		// as it is.
		if (touchType == TouchType.Ended)
		{
	        this.transform.position = GHConst.POS_OFF_SCREEN;
			this.recoilStart = -1f;
			this.shellCoverStart = -1f;
		}
    }

    #endregion

	protected virtual WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
	{
		WeaponScript newWeapon = null;

		Vector3 launchPosition = muzzleTransform.position;
		// Projectiles spawn at z 0.1, whatever depth the muzzle is at.
		launchPosition.z = 0.1f;
		// When the clip is empty no projectile is made, but the burst and reload checks below
		// still run, so an empty click can start a reload.
		if (this.ammoLeft > 0)
		{
			newWeapon = this.CreateWeapon(launchPosition, this.transform.rotation);
		}

		if (newWeapon != null)
		{
			this.ammoLeft--;

			Rigidbody weaponRigidbody = newWeapon.GetComponent<Rigidbody>();
			if (weaponRigidbody != null)
			{
				// The same random angle turns both the launch vector and the projectile body, so
				// the bullet faces the way it flies.
				float randomRotation = Random.Range(-this.accuracyOffset[this.weaponLevel], this.accuracyOffset[this.weaponLevel]);
				Vector3 launchVector = Quaternion.Euler(0f, 0f, randomRotation) * aimVector;
				weaponRigidbody.transform.Rotate(0f, 0f, randomRotation);
				// A VelocityChange force sets speed without regard to the projectile's mass.
				weaponRigidbody.AddForce(this.minimumLaunchForce * this.launchForceMultiplier * launchVector, ForceMode.VelocityChange);
			}

			this.PopBulletShell();
			this.DoShellCover();
			this.DoRecoil();
			// Passing true makes the trigger release itself; an auto-fire trigger stays held until
			// reload.
			this.EngageTrigger(!this.triggerIsAutoFire);
	        GameObject shotPSPrefab = this.shotPSOnBulletCreationPrefab[this.weaponLevel];
	        if (shotPSPrefab != null)
	        {
				Vector3 animationPos = muzzleTransform.position;
				animationPos.z = -1f;
				// Zeroing x and y after LookRotation keeps only the turn in the screen plane, the
				// same way RotateLauncher does.
				Quaternion rotation = Quaternion.LookRotation(aimVector, new Vector3(0f, 0f, -1f));
				rotation.x = 0f;
				rotation.y = 0f;
				GameObject psGO = Singleton<StageController>.instance.CreateManagedPS(shotPSPrefab, animationPos, rotation);
				if (this.attachMuzzleFlashToMuzzle)
				{
					// Parenting makes the flash follow the muzzle while the gun keeps moving.
					psGO.transform.parent = this.muzzleTransform;
				}
	        }
		}

		// Burst mode hands the remaining shotsPerBurst - 1 shots to a coroutine, which also
		// handles the reload afterwards.
		if (this.isBurstFire)
		{
			this.FireBurstShots(aimVector, isAutoFire, this.shotsPerBurst[this.weaponLevel] - 1);
		}
		else if (this.ammoLeft <= 0 && this.ammoReloadTimer <= 0f)
		{
			this.ReloadWeapon();
		}

		return newWeapon;
	}

	public virtual void FireBurstShots(Vector3 aimVector, bool isAutoFire, int burstShots)
	{
		this.StartCoroutine(DoFireBurstShots(aimVector, isAutoFire, burstShots));
	}

	private IEnumerator DoFireBurstShots(Vector3 aimVector, bool isAutoFire, int burstShots)
	{
		// The loop stops early when the clip empties, so a burst never fires more rounds than are
		// left.
		for(int i = 0; i < burstShots && this.ammoLeft > 0; i++)
		{
			// The wait comes before each extra shot, so the first extra shot follows the shot
			// fired in FireGun after timeBetweenBurstShots.
			yield return new WaitForSeconds(this.timeBetweenBurstShots[this.weaponLevel]);

			// Releasing the touch moves the gun off screen, which cancels the rest of the burst.
			if (this.transform.position != GHConst.POS_OFF_SCREEN)
			{
				WeaponScript newWeapon = null;
				Vector3 launchPosition = muzzleTransform.position;
				launchPosition.z = 0.1f;
				newWeapon = this.CreateWeapon(launchPosition, this.transform.rotation);
		
				if (newWeapon != null)
				{
					this.ammoLeft--;
		
					Rigidbody weaponRigidbody = newWeapon.GetComponent<Rigidbody>();
					if (weaponRigidbody != null)
					{
						float randomRotation = Random.Range(-this.accuracyOffset[this.weaponLevel], this.accuracyOffset[this.weaponLevel]);
						Vector3 launchVector = Quaternion.Euler(0f, 0f, randomRotation) * aimVector;
						weaponRigidbody.transform.Rotate(0f, 0f, randomRotation);
						weaponRigidbody.AddForce(this.minimumLaunchForce * this.launchForceMultiplier * launchVector, ForceMode.VelocityChange);
					}
		
					// Extra burst shots do not engage the trigger; they repeat the other effects
					// from FireGun.
					this.PopBulletShell();
					this.DoShellCover();
					this.DoRecoil();
					
					GameObject shotPSPrefab = this.shotPSOnBulletCreationPrefab[this.weaponLevel];
					if (shotPSPrefab != null)
					{
						Vector3 animationPos = muzzleTransform.position;
						animationPos.z = -1f;
						Quaternion rotation = Quaternion.LookRotation(aimVector, new Vector3(0f, 0f, -1f));
						rotation.x = 0f;
						rotation.y = 0f;
						GameObject psGO = Singleton<StageController>.instance.CreateManagedPS(shotPSPrefab, animationPos, rotation);
						if (this.attachMuzzleFlashToMuzzle)
						{
							psGO.transform.parent = this.muzzleTransform;
						}
					}
				}
			}
			else
			{
				break;
			}
		}

		// This is the burst path's only reload check, because FireGun skips its own reload when
		// isBurstFire is set.
		if (this.ammoLeft <= 0 && this.ammoReloadTimer <= 0f)
		{
			ReloadWeapon();
		}

		// Hook for subclasses that runs after every burst, whether it finished or was cut short.
		this.DoneFireBurstShots();
	}

	protected virtual void DoneFireBurstShots()
	{
	}

	protected virtual void RotateLauncher(Vector3 direction)
	{
		// Up is -z, so the turn happens in the screen plane; zeroing x and y drops any tilt out of
		// it.
		Quaternion rotation = Quaternion.LookRotation(direction, new Vector3(0, 0, -1));
		rotation.x = 0;
		rotation.y = 0;
		this.gameObject.transform.rotation = rotation;
	}
	
	protected virtual void DoRecoil()
	{
		// The gun snaps back to its rest position first, so a shot fired during a recoil does not
		// add to the earlier offset.
		this.transform.position = this.recoilOrigin;
		this.recoilStart = Time.time;
	}
	
	protected virtual void AnimateRecoil(Vector3 direction)
	{
		// The recoil offset is recomputed from the current aim on each call, so its direction
		// follows the finger while it plays.
		this.recoilDir = direction.normalized;
		this.recoilDir *= this.recoilDist[this.weaponLevel];
		this.recoilDir.z = 0f;
		// The first 10% of recoilTime moves out by recoilDist and the last 90% returns; with
		// recoilTime 0.5 the gun peaks at 0.05 s and is back at 0.5 s.
		if (Time.time <= (this.recoilStart + this.recoilTime[this.weaponLevel] * .1f))
		{
			this.transform.position = Vector3.Lerp(this.recoilOrigin, this.recoilOrigin + this.recoilDir, (Time.time - this.recoilStart)/(this.recoilTime[this.weaponLevel] * .1f));
		}
		else if (Time.time <= (this.recoilStart + this.recoilTime[this.weaponLevel]))
		{
			this.transform.position = Vector3.Lerp(this.recoilOrigin + this.recoilDir, this.recoilOrigin, (Time.time - (this.recoilStart + this.recoilTime[this.weaponLevel] * .1f))/(this.recoilTime[this.weaponLevel] * .9f));
		}
		else if (Time.time > (this.recoilStart + this.recoilTime[this.weaponLevel]))
		{
			// Once the time is past, the gun is pinned to its rest position and recoilStart is
			// cleared, so the Moved handler stops calling this.
			this.transform.position = recoilOrigin;
			this.recoilStart = -1f;
		}
	}

	public virtual GameObject PopBulletShell()
	{
		// With no shell prefab or no pop point, no casing is made and null is returned.
		if (this.bulletShellPrefab == null || this.bulletShellPopTransform == null)
		{
			return null;
		}
		Vector3 newLoc = this.bulletShellPopTransform.position;
		// Shells sit 0.01 in front of or behind the gun in z, depending on
		// popBulletShellsInfrontOfGun.
		newLoc.z = this.popBulletShellsInfrontOfGun ? this.transform.position.z - 0.01f : this.transform.position.z + 0.01f;
		// Only the gun's roll about z is copied, so the shell starts lined up with the gun in the
		// screen plane.
		float localEuler = this.transform.rotation.eulerAngles.z;
		Quaternion shellRotation = Quaternion.Euler(Vector3.forward * localEuler);

		GameObject bulletShell = null;

		if (this.bulletShellRecycleQueue.Count > 0)
		{
			RecycleObject recycleScript = this.bulletShellRecycleQueue.Dequeue();
			// If a pooled shell has been destroyed, bulletShell stays null and a new one is made
			// below.
			if (recycleScript != null)
			{
				// Get places the pooled shell, and Recycle schedules it to come back after
				// bulletShellLifetime.
				bulletShell = recycleScript.Get(newLoc, shellRotation);
				recycleScript.Recycle(this.bulletShellLifetime);
			}
		}

		if (bulletShell == null)
		{
			bulletShell = Instantiate(this.bulletShellPrefab, newLoc, shellRotation) as GameObject;
			RecycleObject recycleScript = bulletShell.GetComponent<RecycleObject>();
			if (recycleScript != null)
			{
				// Registering the handler makes the new shell come back to this manager's queue
				// when it recycles.
				recycleScript.Init(this.BulletShellRecycleHandler);
				recycleScript.Recycle(this.bulletShellLifetime);
			}
		}

		if (bulletShell != null)
		{
			Singleton<WeaponController>.instance.RegisterWeapon(bulletShell);
			Rigidbody rigidBody = bulletShell.GetComponent<Rigidbody>();
			if (rigidBody != null)
			{
				bulletShell.transform.parent = this.transform;
				// The sideways push flips with flipScale and varies by ±10%; the downward push is
				// 40–60% of bulletShellPopForce.
				rigidBody.AddRelativeForce(Vector3.left * this.bulletShellPopForce * (float)this.flipScale * Random.Range(0.9f, 1.1f), ForceMode.VelocityChange);
				rigidBody.AddRelativeForce(Vector3.down * this.bulletShellPopForce * Random.Range(0.4f, 0.6f), ForceMode.VelocityChange);
				// The maximum angular velocity is raised to bulletShellPopTorque so the random
				// spin below can reach up to that value.
				rigidBody.maxAngularVelocity = this.bulletShellPopTorque;
				rigidBody.angularVelocity = Vector3.forward * Random.Range(-this.bulletShellPopTorque, this.bulletShellPopTorque);
				bulletShell.transform.parent = null;
			}
		}

		return bulletShell;
	}

	protected virtual void BulletShellRecycleHandler(RecycleObject recycleScript)
	{
		if (this.bulletShellRecycleQueue != null)
		{
			// Returned shells wait here until PopBulletShell takes them out again.
			this.bulletShellRecycleQueue.Enqueue(recycleScript);
		}
		else
		{
			Destroy(recycleScript.gameObject);
		}
	}

	protected virtual void DoShellCover()
	{
		// With no shell cover nothing starts, so the Moved handler never calls AnimateShellCover.
		if (this.shellCover != null)
		{
			this.shellCoverStart = Time.time;
		}
	}
	
	protected virtual void AnimateShellCover()
	{
		// Same timing as the recoil: the cover reaches its end pose in the first 10% of
		// shellCoverTime and returns over the remaining 90%.
		if (Time.time <= (this.shellCoverStart + this.shellCoverTime * .1f))
		{
			this.shellCover.transform.localPosition = Vector3.Lerp(this.shellCoverBeginPos, this.shellCoverEndPos, (Time.time - this.shellCoverStart) / (this.shellCoverTime * .1f));
		}
		else if (Time.time <= (this.shellCoverStart + this.shellCoverTime))
		{
			this.shellCover.transform.localPosition = Vector3.Lerp(this.shellCoverEndPos, this.shellCoverBeginPos, (Time.time - (this.shellCoverStart + this.shellCoverTime * .1f)) / (this.shellCoverTime * .9f));
		}
		else if (Time.time > (this.shellCoverStart + this.shellCoverTime))
		{
			// Unlike the recoil, the start time is not cleared here, so each Moved event keeps
			// setting the rest pose until the touch ends.
			this.shellCover.transform.localPosition = this.shellCoverBeginPos;
		}

		// Rotation follows the same timeline, moving between the cached begin and end Euler
		// angles.
		if (this.animateShellRotation)
		{
			if (Time.time <= (this.shellCoverStart + this.shellCoverTime * .1f))
			{
				this.shellCover.transform.localRotation = Quaternion.Euler(Vector3.Lerp(this.shellCoverStartRot, this.shellCoverEndRot, (Time.time - this.shellCoverStart) / (this.shellCoverTime * .1f)));
			}
			else if (Time.time <= (this.shellCoverStart + this.shellCoverTime))
			{
				this.shellCover.transform.localRotation = Quaternion.Euler(Vector3.Lerp(this.shellCoverEndRot, this.shellCoverStartRot, (Time.time - (this.shellCoverStart + this.shellCoverTime * .1f)) / (this.shellCoverTime * .9f)));
			}
			else if (Time.time > (this.shellCoverStart + this.shellCoverTime))
			{
				this.shellCover.transform.localRotation = Quaternion.Euler(this.shellCoverStartRot);
			}
		}
	}

	public virtual void ReloadWeapon()
	{
		// Update refills ammoLeft when this timer runs out; FireGun does not check it, so firing
		// is blocked only by the empty clip.
		this.ammoReloadTimer = this.reloadTime[this.weaponLevel];
        if (this.ammoClip != null)
        {
            this.StartCoroutine(this.executeReloadAnimation());
        }
        else
        {
            // With no clip model, the reload sound plays halfway through the reload instead.
            this.Invoke("PlayReloadSound", this.reloadTime[this.weaponLevel] / 2f);
        }

		// An auto-fire trigger stays pulled from its first shot until the reload releases it here.
		if (this.triggerIsAutoFire)
		{
			this.DisengageTrigger();
		}
	}

    protected virtual void PlayReloadSound()
    {
        AudioController.instance.PlaySound(this.clipReloadSound, this.transform.position);
    }

	protected virtual IEnumerator executeReloadAnimation()
	{
		// A copy stands in for the clip and falls away, while the real clip is hidden off screen
		// and comes back later.
		GameObject oldClip = (GameObject)Instantiate(this.ammoClip);
		Transform clipT = this.ammoClip.transform;
		Transform oldClipT = oldClip.transform;
		Vector3 originalPos = clipT.localPosition;

		oldClipT.parent = this.transform;
        oldClipT.localScale = clipT.localScale;
		oldClipT.localPosition = clipT.localPosition;
		oldClipT.rotation = clipT.rotation;
		clipT.position = GHConst.POS_OFF_SCREEN;

		// Example: with reloadTime 2, the copy drops at 0.2 s and the real clip returns 1 s later,
		// at 1.2 s.
		yield return new WaitForSeconds(this.reloadTime[this.weaponLevel] * .1f);
		
		Rigidbody oldClipRigidbody = oldClip.AddComponent<Rigidbody>();
		CapsuleCollider capsuleCollider = oldClip.AddComponent<CapsuleCollider>();
        capsuleCollider.material = Singleton<WeaponController>.instance.itemDropMaterial;
		// The constraints keep the falling clip in the screen plane and let it spin only about z.
		oldClipRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		oldClipRigidbody.mass = 1f;
		// The downward push flips with flipScale, matching the gun's mirrored orientation.
		oldClipRigidbody.AddRelativeForce(Vector3.down * this.clipEjectForce * (float)this.flipScale, ForceMode.VelocityChange);
		oldClipT.parent = null;
		
		// AutoDestroyObject removes the dropped copy after clipDestroyTime.
		AutoDestroyObject script = oldClip.AddComponent<AutoDestroyObject>();
		script.destroyTime = this.clipDestroyTime;
		Singleton<WeaponController>.instance.RegisterWeapon(oldClip);

		AudioController.instance.PlaySound(this.clipEjectSound, this.transform.position);

		yield return new WaitForSeconds(this.reloadTime[this.weaponLevel] * .5f);
		clipT.localPosition = originalPos;

		AudioController.instance.PlaySound(this.clipReloadSound, this.transform.position);
	}

	private void EngageTrigger(bool selfDisengage)
	{
		if (this.triggerGO != null)
		{
			// The pulled pose is measured from the rest pose saved in SelectWeapon, moved along
			// local up and rolled about z.
			this.triggerGO.transform.localPosition = this.triggerStartPos + (this.triggerSlide * Vector3.up);
			this.triggerGO.transform.localRotation = Quaternion.Euler(this.triggerStartRot + (this.triggerRotate * Vector3.forward));

			if (selfDisengage)
			{
				// Example: an auto-fire cooldown of 0.3 releases the trigger after 0.1 s.
				this.StartCoroutine(this.DisengageTriggerSoon(this.coolDownAutoFire[this.weaponLevel] / 3f));
			}
		}
	}

	private IEnumerator DisengageTriggerSoon(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		this.DisengageTrigger();
	}

	private void DisengageTrigger()
	{
		if (this.triggerGO != null)
		{
			this.triggerGO.transform.localPosition = this.triggerStartPos;
			this.triggerGO.transform.localRotation = Quaternion.Euler(this.triggerStartRot);
		}
	}
}

/*
 * Runs a record launcher that keeps two discs: a holder disc parented at one spot, and a shooter
 * disc that has slid to the firing spot and spins. A touch start places the launcher near the
 * finger, aimed toward the closest boss head, and begins loading. Dragging aims away from the
 * touch origin and may auto-fire, and release fires once and fades the looping record music out.
 * Firing frees the shooter disc with a velocity kick and restarts MoveWeapon, which slides the
 * holder into place and creates a new holder.
 */
using UnityEngine;
using System.Collections;

public class RecordGunWeaponManager : WeaponManager
{
	public GameObject recordNeedle;
	public Transform discSpotHolder;
	public Transform discSpotShooter;

	public float touchDistanceOffset;
	public Vector3 recoilOrigin;

	RecordGunWeaponScript holderWeapon;
	RecordGunWeaponScript shooterWeapon;

	public AudioClip recordMusic;

	/// <summary>
	/// True while a disc slides from the holder spot to the shooter spot; firing and a second load
	/// are refused during this 0.2 s.
	/// </summary>
	bool isMovingRecord = false;

	AudioSource recordMusicSource;

	public float[] coolDownAutoFireMax = new float[2];
	public float fadeTimeMultiplier = 0.5f;
	bool fadingIn = false;
	bool fadingOut = false;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Destroy (recordMusicSource);
	}

	protected override void Update()
	{
		base.Update();
		if(fadingIn)
		{
			if(recordMusicSource != null)
			{
				// Volume climbs by fadeTimeMultiplier per second from its current level, so at 0.5
				// a fade from 0 to 1 takes 2 s.
				float newVol= recordMusicSource.volume + fadeTimeMultiplier * Time.deltaTime;
				if(newVol >= 1)
				{
					recordMusicSource.volume = 1;
					fadingIn = false;
				}
				else
					recordMusicSource.volume = newVol;
			}
		}
		else if(fadingOut)
		{
			if(recordMusicSource != null)
			{
				float newVol = recordMusicSource.volume - fadeTimeMultiplier * Time.deltaTime;
				if(newVol <= 0)
				{
					recordMusicSource.volume = 0;
					fadingOut = false;
					// A finished fade-out pauses the source rather than stopping it, so PlayMusic
					// or FadeInMusic can resume the same loop.
					PauseMusic();
				}
				else
					recordMusicSource.volume = newVol;
			}
		}
	}

	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		//whatever happens, rotate the current weapon towards the last touched point
		//when you hold down, move the holderWeapon to the middle
		//when you release, shoot the holderWeapon out.

		bool actuallyFireWeapon = false;
		bool isAutoFire = false;
		if(touchType == TouchType.Began)
		{
			//move the slider there
			StartCoroutine(MoveWeapon());

			Vector3 finalFingerPos = position;
			finalFingerPos.z = 0;
			Vector3 otherDir = Vector3.zero;
			BossScript boss = Singleton<BossController>.instance.GetClosestBoss(finalFingerPos);
			if(boss != null)
			{
				otherDir = (boss.head.transform.position - finalFingerPos).normalized;
				otherDir.z = 0;
			}

			finalFingerPos.z = 0.1f;

			// The launcher sits touchDistanceOffset from the finger, along the direction toward
			// the closest boss head; with no boss, otherDir stays zero and it sits on the finger.
			transform.position = finalFingerPos + otherDir * touchDistanceOffset;
			RotateLauncher(otherDir);

			autoFireTimer = coolDownInitialAutoFire; //set the time until auto fire turns on after touching
			recoilOrigin = transform.position;

			if(shooterWeapon != null && !isMovingRecord)
				FadeInMusic();
		}
		else if(touchType == TouchType.Moved)
		{ 
			Vector3 fingerPosition = position;
			fingerPosition.z = recoilOrigin.z;
			// Aim points from the finger back to where the touch began, slingshot style, so
			// dragging down-left aims up-right.
			Vector3 direction = recoilOrigin- fingerPosition;
			direction.z = 0;

			RotateLauncher(direction);

			if(canAutoFire)
			{
				if(autoFireTimer <= 0)
				{
					actuallyFireWeapon = true;
					isAutoFire = true;
				}
			}
			//gun otherwise can't be fireable.
		}
		else if(touchType == TouchType.Ended)
		{
			if(canSingleFire)
			{
				actuallyFireWeapon = true;
			}

			FadeOutMusic();
		}

		if(actuallyFireWeapon)	//can really start moving
		{
			if(coolDownTimer <= 0)
			{
				// Each shot draws its cooldown at random between coolDownAutoFire and
				// coolDownAutoFireMax for the current level.
				coolDownTimer = GetCoolDownTime();
				// The launch direction runs from the touch point to the launcher. On release this
				// happens before the launcher is moved off screen below.
				Vector3 lastFinger = transform.position - position;
				lastFinger.z = 0;
				lastFinger = lastFinger.normalized;
				FireRecord(lastFinger, isAutoFire);

			}
		}

		if(touchType == TouchType.Ended)
		{
			// Parking the launcher off screen happens only after any release shot, since that shot
			// needs its last position.
			transform.position = GHConst.POS_OFF_SCREEN;
		}
	}

	RecordGunWeaponScript CreateHolderWeapon()
	{
		if(holderWeapon == null)
		{
			// Created at the holder spot and parented to the launcher, so it moves with it until
			// fired.
			WeaponScript newWS = CreateWeapon(discSpotHolder.position, transform.rotation);
			if(newWS != null)
			{
				newWS.transform.parent= transform;
				newWS.transform.position = discSpotHolder.position;
				holderWeapon = newWS.GetComponent<RecordGunWeaponScript>();
			}
		}


		return holderWeapon;
	}

	float GetCoolDownTime()
	{
		return Random.Range(coolDownAutoFire[weaponLevel], coolDownAutoFireMax[weaponLevel]);
	}

	IEnumerator MoveWeapon()
	{
		if(!isMovingRecord)
		{
			if(holderWeapon == null)
				CreateHolderWeapon();

			if(holderWeapon != null && shooterWeapon == null)
			{
				float moveTime = 0.2f;

				holderWeapon.gameObject.transform.position = new Vector3(discSpotHolder.position.x, discSpotHolder.position.y, discSpotHolder.position.z - 0.01f);

				GHTool.MoveTo(holderWeapon.gameObject, discSpotShooter.localPosition, moveTime);

				// The hand-off happens before the wait, so a fresh holder disc can be created at
				// once while the shooter slides.
				shooterWeapon = holderWeapon;
				holderWeapon = null;

				CreateHolderWeapon();
				isMovingRecord = true;
				yield return new WaitForSeconds(moveTime);
				// After the slide, the disc spins, the needle drops to 45 degrees and the music
				// starts or resumes.
				shooterWeapon.StartRotating();
				isMovingRecord = false;
				recordNeedle.transform.localRotation = Quaternion.Euler(0,0,45);

				PlayMusic();
			}
		}
	}

	protected virtual WeaponScript FireRecord(Vector3 aimVector, bool isAutoFire)
	{
		
		//All the visuals are to be taken care of by the WEAPON, not the record gun manager
		WeaponScript newWeapon =  null;
		// Only a loaded shooter disc that is not mid-slide can fire. Otherwise this returns null,
		// but it still starts a load below.
		if(shooterWeapon != null && !isMovingRecord)
		{
		//pull out the held weapon, launch in the aimVector direction, create a new held weapon immediately
			newWeapon = shooterWeapon.GetComponent<WeaponScript>();

			Vector3 newPos = discSpotShooter.transform.position;
			newPos.z = 0.1f;
			Rigidbody rigidbody = shooterWeapon.GetComponent<Rigidbody>(); //physical part of the record
			if(rigidbody != null)
			{
				shooterWeapon.transform.parent = null;
				shooterWeapon.transform.position = newPos;
				// VelocityChange ignores mass, so the disc leaves at minimumLaunchForce times
				// launchForceMultiplier along the unit aim vector.
				rigidbody.isKinematic = false;
				shooterWeapon = null;

				Vector3 launchVect = aimVector;
				rigidbody.AddForce(minimumLaunchForce * launchForceMultiplier * launchVect, ForceMode.VelocityChange);
				// The needle swings to 90 degrees and the music pauses while no disc is loaded.
				recordNeedle.transform.localRotation = Quaternion.Euler(0,0,90);

				PauseMusic();
			}
		}

		StartCoroutine(MoveWeapon());
		return newWeapon;
	}

	protected virtual void RotateLauncher(Vector3 direction)
	{
		// Zeroing the x and y components leaves only a turn about the z axis, keeping the launcher
		// flat in the play plane.
		Quaternion newRotation = Quaternion.LookRotation(direction, Vector3.back);
		newRotation.x = 0;
		newRotation.y = 0;
		gameObject.transform.rotation = newRotation;
	}

	void PlayMusic()
	{
		if(recordMusicSource == null)
		{
			// The source is created once at full volume and set to loop; later calls only unpause
			// it.
			recordMusicSource = AudioController.instance.PlaySound(recordMusic, null, 1);
			recordMusicSource.loop = true;
		}
		else
		{
			recordMusicSource.UnPause();
		}

	}

	void PauseMusic()
	{
		if(recordMusicSource != null)
		recordMusicSource.Pause();
	}

	void FadeInMusic()
	{
		if(recordMusicSource != null)
		{
			// Cancelling a fade-out keeps the two fade flags exclusive. With no source yet, the
			// music starts at full volume without a fade.
			if(fadingOut)
			{
				fadingOut = false;
			}

			recordMusicSource.UnPause();
			fadingIn = true;
		}
		else
			PlayMusic();
	}

	void FadeOutMusic()
	{
		if(recordMusicSource != null)
		{
			// Cancels any fade-in in progress; with no source yet, nothing happens.
			if(fadingIn)
			{
				fadingIn = false;
			}

			fadingOut = true;
		}
	}
}

/*
 * Runs a cashier that, every 30–39 seconds, creates a throwable weapon and keeps it on a tracked
 * item of its Attack1 animation. When Attack1 finishes, the weapon is launched with physics. The
 * weapon spawns kinematic and follows the animation while isThrowing is true. LaunchWeapon then
 * clears the flag, makes the weapon dynamic and pushes it up and to the left. Each throw replaces
 * throwWeapon with the new weapon.
 */
using UnityEngine;
using System.Collections;

public class TheaterCashierScript : MonoBehaviour 
{
	public GameObject weaponPrefab;
	public LWFSprite cashierLWF;

	public float launchForce = 100f;

	TheaterCashierWeaponScript throwWeapon;
	bool isThrowing;

	void Start()
	{
		cashierLWF.PlayAnimation("Idle", LWFAnimationClipType.Loop);
		cashierLWF.animationCompleteDelegate += AnimationCompleteHelper;
		StartCoroutine(ThrowWeaponLoop());
	}
	
	void Update()
	{
		if (isThrowing)
		{
			UpdateWeaponPosition();
		}
	}
	
	IEnumerator ThrowWeaponLoop()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(30, 40));
			StartThrowWeapon();
		}
	}
	
	TheaterCashierWeaponScript CreateWeapon()
	{
		// The weapon spawns at x = -100 and stays kinematic, so physics does not move it before
		// launch.
		GameObject weapon = Instantiate(weaponPrefab, new Vector3(-100.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
		weapon.SetActive(true);
		TheaterCashierWeaponScript theaterCashierWeapon = null;
		if (weapon != null)
		{
			theaterCashierWeapon = weapon.GetComponent<TheaterCashierWeaponScript>();
			if (theaterCashierWeapon != null)
			{
				theaterCashierWeapon.InitWeapon(0);
				theaterCashierWeapon.weaponRigidbody.isKinematic = true;
				Singleton<WeaponController>.instance.RegisterWeapon(weapon);
			}
			else
			{
				Debug.LogError("Unable to find WeaponScript in <" + weapon + ">");
			}
		}
		
		return theaterCashierWeapon;
	}

	private void StartThrowWeapon()
	{
		cashierLWF.PlayAnimation("Attack1", LWFAnimationClipType.PlayOnce);
		cashierLWF.QueueAnimation("Attack2", LWFAnimationClipType.PlayOnce);
		cashierLWF.QueueAnimation("Idle", LWFAnimationClipType.Loop);

		throwWeapon = CreateWeapon();
		isThrowing = true;
	}

	private void UpdateWeaponPosition()
	{
		// A zero tracked position is treated as no data, and the weapon stays where it is.
		if (cashierLWF.GetTrackedItemPosition() != Vector3.zero)
		{
			// The tracked position is scaled by 10 into local units, and z comes from the prefab's
			// own local z.
			throwWeapon.transform.localPosition = cashierLWF.GetTrackedItemPosition() * 10f + (Vector3.forward * weaponPrefab.transform.localPosition.z);
			throwWeapon.transform.rotation = Quaternion.Euler(cashierLWF.GetTrackeItemRotation());
		}
	}

	private void LaunchWeapon()
	{
		isThrowing = false;
		if (throwWeapon != null)
		{
			throwWeapon.transform.localRotation = Quaternion.identity;
			throwWeapon.ThrowWeapon();
			// With the default launchForce of 100, this direction gives a force of (-25, 75, 0).
			Vector3 force = new Vector3(-0.25f, 0.75f, 0.0f);
			throwWeapon.weaponRigidbody.isKinematic = false;
			throwWeapon.weaponRigidbody.AddForce(launchForce * force);
		}
	}

	public void AnimationCompleteHelper(string animationName)
	{
		// Only the end of Attack1 launches the weapon; Attack2 and Idle were queued to play after
		// it.
		if (animationName == "Attack1")
		{
			LaunchWeapon();
		}
	}
}

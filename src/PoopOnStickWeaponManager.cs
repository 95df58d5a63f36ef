/*
 * Gives a held stick weapon a two-stage smack. A manual fire starts a coroutine that winds the
 * weapon up, swings it to just below the target, and only then fires the real hit through the base
 * weapon manager. FireWeapon, the coroutine and LateUpdate share two flags, isSmacking and
 * isCancelable, so a new smack cannot start until the previous swing and its recovery delay have
 * both finished.
 */
using UnityEngine;
using System.Collections;

public class PoopOnStickWeaponManager : FPSWeaponManager
{
	public tk2dSprite weaponSprite;
	public ParticleSystem smackPS1;

	bool isSmacking = false;

	bool isCancelable = true;

	Vector3 startSmackPos = new Vector3(2,-5,0);

	protected override void Awake()
	{
		base.Awake ();

	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();


	}

	protected override void LateUpdate()
	{
		// Base late-update is held off for the whole swing, including the 0.2 s recovery after the
		// hit.
		if(!isSmacking)
			base.LateUpdate();
	}


	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition)
	{
		base.TouchAction (touchedObject, touchIndex, touchType, touchPosition);
		if(touchType == TouchType.Began)
		{
			GHTool.ScaleTo(weaponSprite.gameObject, 1.2f * Vector3.one, 0.1f);
		}
	}

	protected override void FireWeapon (Vector3 targetPosition, bool isAutoFire)
	{
		//actually shake the weapon then call fire

		if(!isSmacking && isCancelable && coolDownTimer <= 0 && !isAutoFire)
		{
			// Only a manual fire with the cooldown done starts a swing. The coroutine calls back
			// with isAutoFire true, which skips this branch and reaches base.FireWeapon with
			// false.
			isSmacking = true;
			isCancelable = false;
			StopCoroutine("AttackAtPosition");
			StartCoroutine("AttackAtPosition", targetPosition);
		}
		else if(isAutoFire)
			base.FireWeapon(targetPosition, false);
	}


	IEnumerator AttackAtPosition(Vector3 position)
	{
		GHTool.MoveTo(gameObject, startSmackPos, 0.1f);
		GHTool.RotateTo(gameObject, 80 * Vector3.forward, 0.1f);
		yield return new WaitForSeconds(0.1f);
		GHTool.MoveTo(gameObject, position + 2.5f * Vector3.down, 0.05f);
		GHTool.RotateTo(gameObject, Vector3.zero, 0.05f);
		GHTool.ScaleTo(weaponSprite.gameObject, 0.9f * Vector3.one, 0.05f);
		yield return new WaitForSeconds(0.05f);
		// The hit lands 0.15 s after the swing starts (0.1 s wind-up plus 0.05 s strike), and the
		// next swing can start at 0.35 s.
		FireWeapon(muzzle.transform.position, true);
		smackPS1.Emit(5);
		GHTool.ScaleTo(weaponSprite.gameObject, Vector3.one, 0.1f);
		isCancelable = true;

		yield return new WaitForSeconds(0.2f);
		isSmacking = false;
	}
}

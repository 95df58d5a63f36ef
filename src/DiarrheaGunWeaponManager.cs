/*
 * Handles the diarrhea gun launcher, driven by touch phases. On touch start it moves near the
 * finger, faces the closest boss and begins a timed charge; on move it aims and animates; on end
 * it stops every effect and goes off screen. FireGun can launch a hidden projectile alongside each
 * shot, and DiarrheaGunWeaponScript turns hidden projectiles into puddles.
 */
using UnityEngine;
using System.Collections;

public class DiarrheaGunWeaponManager : GunWeaponManager
{
	public GameObject lid;
	public ParticleSystem diarrheaPs;
	public ParticleSystem cardPS;
	public GameObject rotContainer;
	
	private AudioSource splatterAudio;

	public float minTimePoop = 1f;
	public float maxTimePoop = 2f;
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(splatterAudio != null)
		{
			Destroy(splatterAudio);
		}
	}
	
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{	
		if (touchType == TouchType.Began)
		{
			// Both bounds get one extra second, so the first shot waits longer than later ones.
			// With the defaults that is 2–3 s instead of 1–2 s.
			coolDownTimer = Random.Range(minTimePoop + 1f, maxTimePoop + 1f);
			
			lid.transform.localEulerAngles = Vector3.zero;
			
			Vector3 movePos = position;
			movePos.z = 0f;
			
			Vector3 difference = Vector3.zero;

			BossScript closestBoss = Singleton<BossController>.instance.GetClosestBoss(movePos);
			if (closestBoss != null)
			{
				// The launcher is offset from the finger toward the boss head, and the direction
				// is flattened to the xy plane.
				difference = (closestBoss.head.transform.position - movePos).normalized;
				difference.z = 0f;
			}
			
			movePos.z = weaponInFrontOfBoss ? -.5f : .1f;
			
			transform.position = movePos + difference * touchDistanceOffset;
			RotateLauncher(difference);

			if (closestBoss != null)
			{
				// Mirrors the launcher so it faces the boss head, keeping the magnitude of the
				// scale.
				flipScale = closestBoss.head.transform.position.x > transform.position.x ? 1 : -1;

				Vector3 scale = transform.localScale;
				scale.x = flipScale * Mathf.Abs(scale.x);
				transform.localScale = scale;
			}
			
			autoFireTimer = coolDownInitialAutoFire;
			recoilOrigin = transform.position;
			StartCoroutine("ChargeDaPooPoo");
		}
		else if (touchType == TouchType.Moved)
		{
			Vector3 difference = recoilOrigin - position;
			difference.z = 0f;
			RotateLauncher(difference);

			
			if (recoilStart > 0f)
			{
				AnimateRecoil(-difference);
			}

			if (shellCoverStart > 0f)
			{
				AnimateShellCover();
			}
		}
		else if (touchType == TouchType.Ended)
		{
			// These names must match the strings given to StartCoroutine, or the charge and lid
			// loops would keep running after release.
			StopCoroutine("ChargeDaPooPoo");
			StopCoroutine("FlapLid");

			if(splatterAudio != null)
			{
				Destroy(splatterAudio);
			}

			lid.transform.localEulerAngles = Vector3.zero;
			
			diarrheaPs.Stop(true);
			cardPS.Stop(true);

		}
		
		//Ignore auto fire timer. Allow fast spam poopin'
		if (coolDownTimer <= 0f)
		{
			coolDownTimer = Random.Range(minTimePoop, maxTimePoop);

			Vector3 aimVector = transform.position - position;
			aimVector.z = 0f;
			aimVector = aimVector.normalized;

			FireGun(aimVector, true);
		}
		
		if (touchType == TouchType.Ended)
		{
			transform.position = GHConst.POS_OFF_SCREEN;
			recoilStart = -1f;
			shellCoverStart = -1f;
		}
	}
	
	protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
	{
		// Half the time an extra projectile fires first with its sprite hidden. A visible one is
		// always fired and returned.
		if (Random.value > 0.5f)
		{
			WeaponScript script = base.FireGun(aimVector, isAutoFire);
			
			//Hide substance
			script.transform.FindChild("WeaponSprite").GetComponent<Renderer>().enabled = false;
		}
		
		return base.FireGun(aimVector, isAutoFire);
	}
	
	private IEnumerator ChargeDaPooPoo()
	{
		// The charge runs as 0.3 s idle, then 1.3 s of shaking, then the flush, the looping
		// splatter, the flapping lid and the particles.
		yield return new WaitForSeconds(0.3f);
		
		GHTool.Shake(rotContainer, 3 * Vector3.forward, 15f, 1.3f, 0f);

		AudioController.instance.PlaySound(SoundEnum.Shaking, 0.7f);
		
		yield return new WaitForSeconds(1.3f);

		AudioController.instance.PlaySound(SoundEnum.ToiletFlush, (GameObject)null, 1f);
		// The looping source is kept so that touch end or OnDestroy can destroy it.
		splatterAudio = AudioController.instance.PlaySound(SoundEnum.SplatterLoop, (GameObject)null, 1f);
		splatterAudio.loop = true;
		
		StartCoroutine("FlapLid");

		// The card burst and the royal flush objective need at least 10 poker cards attached to
		// the boss.
		if (PokerCardWeaponScript.numCardsAttachedToBoss >= 10)
		{
			cardPS.Play(true);
			Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objRoyalFlush, 1);
		}
		diarrheaPs.Play(true);
	}
	
	private IEnumerator FlapLid()
	{
		GHTool.RotateTo(lid, Vector3.forward * 90f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		// Loops until the touch ends and stops it by name.
		while(true)
		{
			GHTool.RotateTo(lid, Vector3.forward * 75f, 0.2f);
			yield return new WaitForSeconds(0.2f);
			GHTool.RotateTo(lid, Vector3.forward * 90f, 0.08f);
			yield return new WaitForSeconds(0.08f);
		}
	}
}

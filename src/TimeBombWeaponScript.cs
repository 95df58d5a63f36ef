/*
 * Grenade variant that replaces the grenade's timed explosion with a three-second countdown,
 * beeping and swapping the timer sprite each second before exploding. Its DoExplosion override
 * spawns the effect and sound, then pushes, damages or detonates whatever its overlap sphere
 * finds, and can blow up stage clocks.
 */
using UnityEngine;
using System.Collections;

public class TimeBombWeaponScript : GrenadeWeaponScript {
	
	public tk2dSprite timerSprite;
	public AudioClip beep;
	
	public override void InitWeapon (int weaponLevel){
		base.InitWeapon(weaponLevel);
		//stop grenade's explosion
		CancelInvoke("DoExplosion");
		// Countdown: beep and CD2 at 1 s, beep and CD1 at 2 s, beep and explosion at 3 s.
		StartCoroutine(DoTimerSequence());
	}
	
	private IEnumerator DoTimerSequence(){
		yield return new WaitForSeconds(1.0f);
		AudioController.instance.PlaySound(beep, this.gameObject, 0.5f);
		timerSprite.SetSprite("TimebombCD2");
		yield return new WaitForSeconds(1.0f);
		AudioController.instance.PlaySound(beep, this.gameObject, 0.5f);
		timerSprite.SetSprite("TimebombCD1");
		yield return new WaitForSeconds(1.0f);
		AudioController.instance.PlaySound(beep, this.gameObject, 0.5f);
		DoExplosion();
	}

	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode = ForceMode.Force) {
		GameObject m_ExplosionPSGO = null;

		// An explosion within explosionCooldown of the last one is ignored and returns null.
		if((lastExplosionTime + explosionCooldown) > Time.time){
			return m_ExplosionPSGO;
		}
		lastExplosionTime = Time.time;
		
		if(iExplosionPrefab != null){
			Vector3 pos = iPosition;
			// With explosionPSInFrontOfBoss set, the effect moves to z -1; otherwise it keeps the
			// given z.
			pos.z = (explosionPSInFrontOfBoss)? -1.0f : pos.z;
			m_ExplosionPSGO = Singleton<StageController>.instance.CreateManagedPS(iExplosionPrefab, pos, Quaternion.identity);
		}
		AudioController.instance.PlayWeaponSound(explosionSounds, iPosition);
		// The overlap query is skipped when nothing would use it: no force, no torque, no boss
		// damage and no detonation.
		if(iForce > 0 || iTorque > 0 || damagesBoss || canDetonateOtherObject){
			Vector3 center = iPosition;
			// The sphere is centred at z 0 whatever the input z.
			center.z = 0;
			Collider[] colliders = Physics.OverlapSphere(center, iRadius, GHConst.MASK_NO_EXPLOSION);
			for(int i=0; i < colliders.Length; i++){
				Rigidbody rb = colliders[i].gameObject.GetComponent<Rigidbody>();
				if(rb != null){
					rb.AddTorque(0, 0, iTorque);
					rb.AddExplosionForce(iForce, center, iRadius, iUpwardMult, iForceMode);
				}
				
				if (damagesBoss && colliders[i].gameObject.tag == GHConst.TAG_BODY_PART) {
				BodyPart bodyPart = colliders[i].gameObject.GetComponent<BodyPart>();
					//only one explosion per colliding body part
					AttackBoss(bodyPart, bodyPart.transform.position);
				}
				
				if(canDetonateOtherObject){
					var detonatedObject = colliders[i].gameObject.GetComponent<DetonatableObject>();
					if(detonatedObject != null){
						detonatedObject.Detonate(this);
					}
				}

				// Clocks are checked whenever the query runs, even with canDetonateOtherObject
				// off, and each hit clock also counts toward the clock objective.
				if(colliders[i].gameObject.tag == "Stage1Clock"){
					var collidedClock = colliders[i].gameObject.GetComponent<Stage1Clock>();
					if(collidedClock != null){
						collidedClock.BlowUpClock();
						Singleton<ObjectiveController>.instance.TryAndSetProgress(ObjectiveID.objClockKiller, 1);
					}
				}

			}
		}
		
		if(destroyOnExplosion){
			DestroyWeapon();
		}

		// Returns the spawned effect, or null if there was no prefab.
		return m_ExplosionPSGO;
	}
}

/*
 * Alternates a stage hazard between flashing eyes and a fire breath. The eyes pulse in alpha
 * through a ping-pong tween. A breath stops the tween, shows the eyes fully, enables the damage
 * trigger and plays the particles for 5 seconds, and StopFireBreath then schedules the next breath
 * 90 to 150 seconds later. While the trigger is on, body parts inside take burn damage at most
 * once per 0.5 second shared cooldown, and any collider with a rigidbody is pushed away from the
 * particle origin. Collider lookups are cached in two dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage27FireBreathing : StageFeatureScript
{
	public tk2dSprite eyes;
	public float breathFireDamage = 1f;
	public float breathForce = 1f;
	public ParticleSystem breathPS;
	public Collider breathDamageArea;
	Dictionary<Collider, BodyPart> bossColliderPartMap = new Dictionary<Collider, BodyPart> ();
	Dictionary<Collider, Rigidbody> colliderRigidbodyMap = new Dictionary<Collider, Rigidbody> ();
	float breathDamageTimer;

	readonly float eyeFlashHalfInterval = 1.5f;
	readonly float breathDuration = 5f;
	readonly float breathBreakTime = 120f;
	readonly float breathBreakTimeVariation = 30f;
	readonly float breathDamageCD = 0.5f;
	
	void Update ()
	{
		// Holding Left Alt and pressing Q starts a breath at once, outside the timer.
		if (Input.GetKey (KeyCode.LeftAlt) && Input.GetKeyDown (KeyCode.Q)) {
			StartFireBreath ();
		}
		if (breathDamageTimer > 0f) breathDamageTimer -= Time.deltaTime;
	}
	
	protected override void OnFeatureEnabled ()
	{
		StartEyeFlashing ();
		breathDamageArea.enabled = false;
		// The first breath comes after 15 to 30 seconds, half to all of the 30-second variation.
		Invoke ("StartFireBreath", breathBreakTimeVariation * Random.Range (0.5f, 1f));
	}
	
	void StartEyeFlashing ()
	{
		LeanTween.cancel (eyes.gameObject);
		// Alpha runs from 0 to 0.6 over 1.5 seconds and back, giving a 3-second flash cycle.
		LeanTween.value (eyes.gameObject, UpdateEyesAlpha, 0f, 0.6f, eyeFlashHalfInterval)
			.setLoopPingPong ();
	}

	void UpdateEyesAlpha (float alpha)
	{
		eyes.color = new Color (1f, 1f, 1f, alpha);
	}

	void StartFireBreath ()
	{
		LeanTween.cancel (eyes.gameObject);
		UpdateEyesAlpha (1f);
		breathDamageArea.enabled = true;
		breathPS.Play ();
		Invoke ("StopFireBreath", breathDuration);
	}

	void StopFireBreath ()
	{
		breathDamageArea.enabled = false;
		breathPS.Stop ();
		StartEyeFlashing ();
		// For example, 120 plus a value in -30..30 gives a 90 to 150 second pause.
		Invoke ("StartFireBreath", breathBreakTime + Random.Range (-breathBreakTimeVariation, breathBreakTimeVariation));
	}
	
	void OnTriggerStay (Collider collider)
	{
		if (breathDamageTimer <= 0f && collider.gameObject.tag == GHConst.TAG_BODY_PART) {
			BodyPart bp;
			if (!bossColliderPartMap.TryGetValue (collider, out bp)) {
				bp = collider.gameObject.GetComponent<BodyPart> ();
				bossColliderPartMap [collider] = bp;
			}
			// The cooldown is shared, so across all parts only one hit lands per 0.5 seconds.
			breathDamageTimer = breathDamageCD;
			bp.bossScript.AttackBoss (breathFireDamage, 0f, WoundID.Burn, WeaponID.StageWeapon, bp, BossActionStateID.Ouch);
		}

		Rigidbody rb;
		// Null results are cached too, so a collider without a rigidbody is looked up only once.
		if (!colliderRigidbodyMap.TryGetValue (collider, out rb)) {
			rb = collider.GetComponent<Rigidbody> ();
			colliderRigidbodyMap [collider] = rb;
		}

		if (rb != null) {
			Vector3 dir = collider.transform.position - breathPS.transform.position;
			// The direction runs from the particle system to the collider, so parts are pushed
			// away from the breath source with a constant 300.
			rb.AddForce (dir.normalized * 300f, ForceMode.Force);
		}
	}
}

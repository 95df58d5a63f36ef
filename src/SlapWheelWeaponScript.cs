/*
 * Held spinning slapper whose spin speed rises linearly from 0 to 540°/s over a level-dependent
 * time: 5 s at level 0 and 3 s at level 1. The current speed drives both the animation and
 * collisionBossCooldown, which is the time for a quarter turn. Hits below a quarter of full speed
 * do nothing.
 */
using UnityEngine;
using System.Collections;

public class SlapWheelWeaponScript : HeldWeaponScript {

	public tk2dSprite slapper;
	public tk2dSprite spinner;

	private float[] spinUpTime = new float[]{5, 3};
	private float currentSpinSpeed;
	private float maxSpinSpeed = 540.0f;

	protected override void StartAttack()
	{
		base.StartAttack();
		
		currentSpinSpeed = 0.0f;
		StartCoroutine(RampUpSpinSpeed());

		// At full speed a quarter turn takes 1/(540/90) = 1/6 s, which sets the time between hits.
		collisionBossCooldown = 1.0f/(maxSpinSpeed/90.0f);
	}

	protected virtual void OnCollisionStay(Collision collision)
	{
		if(collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			if(collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
			{
				BodyPart bodyPart = collision.collider.GetComponent<BodyPart>();
				// Only the first contact point is used as the hit position.
				AttackBoss(bodyPart, collision.contacts[0].point);
			}
		}
	}
	
	void Update () {
		
		if(currentSpinSpeed > 0.0f){
			// For example, at 270°/s the cooldown is 1/3 s.
			collisionBossCooldown = 1.0f/(currentSpinSpeed/90.0f);
			
			Vector3 slapperEulerAngles = slapper.transform.localRotation.eulerAngles;
			slapperEulerAngles.z -= currentSpinSpeed * Time.deltaTime;
			slapper.transform.localRotation = Quaternion.Euler(slapperEulerAngles);
			
			Vector3 spinnerEulerAngles = spinner.transform.localRotation.eulerAngles;
			spinnerEulerAngles.z += 0.5f * currentSpinSpeed* Time.deltaTime;
			spinner.transform.localRotation = Quaternion.Euler(spinnerEulerAngles);
		}
	}
	
	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		if(currentSpinSpeed < maxSpinSpeed/4.0f){
			return false;
		}
		
		bool attackBoss = base.AttackBoss(bodyPart, position);
		
		if(attackBoss){
			// At full speed a hit has a 2% chance to make the boss dizzy. A level-1 BuzzSaw
			// hitting the head then has a further 10% chance to cut it in half.
			if(currentSpinSpeed >= maxSpinSpeed && Random.value < 0.02f){
				bodyPart.bossScript.bossActionMachine.PlayState(BossActionStateID.Dizzy, null);
				
				if(weaponID == WeaponID.BuzzSaw && weaponLevel == 1 && Random.value < 0.1 && bodyPart.bodyPartType == BodyPartType.Head){
					bodyPart.bossScript.CutInHalf(BodyPartType.Head, 5.0f);
				}
			}
		}
		
		if(attackBoss){
			Rigidbody bpRigidBody = bodyPart.GetComponent<Rigidbody>();
			if(bpRigidBody != null){
				// Knocks the part away from the wheel with an instant velocity change of 5–15
				// times the offset.
				bpRigidBody.AddForce((bpRigidBody.position - (Vector3)transform.position)*Random.Range(5f, 15f), ForceMode.VelocityChange);
			}
		}
		
		return attackBoss;
	}

	IEnumerator RampUpSpinSpeed() {
		currentSpinSpeed = 0.0f;
		
		float timer = 0.0f;
		float time = spinUpTime[weaponLevel];
		
		while(timer < time){
			currentSpinSpeed = (timer/time)*maxSpinSpeed;
			timer += Time.deltaTime;
			
			yield return null;
		}
		
		currentSpinSpeed = maxSpinSpeed;
	}
}

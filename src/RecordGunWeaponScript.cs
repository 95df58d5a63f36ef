/*
 * Drives a launched record disc. It spins while loaded, keeps a minimum speed, and on each trigger
 * contact bounces off walls and boss body parts, counting bounces until totalBounces destroys it.
 * After enough bounces, a head hit may instead pin the disc to the head and start Drill, which
 * sinks it inward, damages the part in rounds and then destroys it. OnRecycle clears the per-shot
 * state so a pooled disc starts over.
 */
using UnityEngine;
using System.Collections;

public class RecordGunWeaponScript : WeaponScript
{
	public Rigidbody weaponRigidbody;

	bool isRotating = false;
	public float rotationTime = 0.25f;
	float rotationTimer = 0.0f;
	public float minVel = 5;

	public GameObject bouncePS;

	protected int bounces;

	protected Vector3 oldPos;

	public int totalBounces = 10;

	public float hitCoolDownTime = 1.0f;

	public float bossHitForce= 100f;

	public GameObject[] drillPSPrefab;
	public float[] drillChance = {0.1f, 0.25f};
	public int drillCount = 2;
	public Transform weaponTransform;

	public float bossHeadRadius = 0.32f;
	public float drillTime = 0.5f;
	public float timeBetweenDrills = 0.5f;

	bool hasCollided;

	protected bool drilling = false;

	public AudioClip[] drillSound;

	protected override void Update()
	{
		base.Update();

		if(isRotating)
		{
			rotationTimer += Time.deltaTime;
			if(rotationTimer > rotationTime)
			{
				rotationTimer -= rotationTime;
			}
			Vector3 rot = transform.localRotation.eulerAngles;
			// One full turn per rotationTime: with 0.25 s, a timer of 0.1 s gives 144 degrees.
			float z = 360 * (rotationTimer/rotationTime);
			rot.z = z;
			transform.localRotation = Quaternion.Euler(rot);
		}
		if(!drilling)
		{
		// Speed below minVel is scaled up to minVel in the same direction; a zero velocity stays
		// zero, since normalizing it gives zero. This is skipped while drilling, when the body is
		// kinematic.
		if(weaponRigidbody.velocity.magnitude < minVel)
		{
			Vector3 newVel = weaponRigidbody.velocity;
			newVel.Normalize();
			newVel *= minVel;
			weaponRigidbody.velocity = newVel;
		}

		//attempted infinite bounce fix
		oldPos = transform.position;
		}
	}

	public void StartRotating()
	{
		isRotating = true;
	}

	protected override void OnRecycle()
	{
		base.OnRecycle();
		isRotating = false;
		weaponRigidbody.isKinematic = false;
		hasCollided = false;
		drilling = false;

		bounces = 0;
	}

	protected void OnTriggerEnter(Collider iCollider)
	{
		// While drilling, contacts are ignored entirely, including the bounce effect and the
		// bounce count.
		if(drilling)
			return;

		Singleton<StageController>.instance.CreateManagedPS(bouncePS, transform.position, Quaternion.identity);

		// Drilling needs the boss head, a per-level roll (10% at level 0 and 25% at level 1 by
		// default), and at least 5 earlier bounces.
		if(iCollider.gameObject.tag == GHConst.TAG_BODY_PART && iCollider.gameObject.name == "head" && Random.value < drillChance[weaponLevel] && bounces >= 5)
		{
			Transform bossHeadT = iCollider.gameObject.transform;
			Vector3 newPos = bossHeadT.position;	//need a new V3 else your referencing yourself as you go.
			Vector3 collideVect = transform.position - bossHeadT.position;

			// Places the disc on the head's surface, bossHeadRadius from the centre along the line
			// toward the disc, at z 0.1, and parents it to the head.
			Vector3 posOnBossHead = newPos + collideVect.normalized * bossHeadRadius;
			posOnBossHead.z = 0.1f;

			transform.position = posOnBossHead;
			transform.parent = iCollider.gameObject.transform;
			drilling = true;
			// With default values, drilling takes 0.5 + 2 × (0.5 + 0.5) = 2.5 s, inside the 7 s
			// destroy timer.
			ResetDestroyTimer(7);
			StartCoroutine(Drill(iCollider));
		}
		else if(iCollider.gameObject.tag == GHConst.TAG_BODY_PART && !hasCollided)
		{
			AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position, 1);
			BodyPart bodyPart = iCollider.gameObject.GetComponent<BodyPart>();
			if(bodyPart!= null)
			{
				SendBossDamage(bodyPart, 1, 1, actionStateID);
				// hasCollided blocks further body-part damage and bounces until HitCoolDown clears
				// it after hitCoolDownTime.
				hasCollided = true;
				StartCoroutine(HitCoolDown());

				Vector3 bounceDir = weaponRigidbody.velocity;
				// The boss part is pushed along the disc's incoming direction, while the disc
				// reverses both its x and y velocity.
				bodyPart.rigidbody.AddForce(bounceDir.normalized * bossHitForce, ForceMode.Impulse);

				bounceDir.x *= -1;
				bounceDir.y *= -1;
				weaponRigidbody.velocity = bounceDir;
			}
			// A bounce is counted even when the collider has no BodyPart component.
			bounces++;
		}
		else if(iCollider.gameObject.tag == GHConst.TAG_WALL)
		{
			Vector3 bounceVect = weaponRigidbody.velocity;
			// Walls are told apart by name: Left and Right flip x, Top and Bottom flip y, and any
			// other wall keeps the velocity but still counts.
			if(iCollider.gameObject.name == "Left" || iCollider.gameObject.name == "Right")
			{bounceVect.x *= -1;}
			else if(iCollider.gameObject.name == "Top" || iCollider.gameObject.name == "Bottom")
			{bounceVect.y *= -1;}

			weaponRigidbody.velocity = bounceVect;
			AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1);
			bounces++;
		}

		if(bounces >= totalBounces)
		{
			DestroyWeapon();
		}
	}

	protected virtual IEnumerator HitCoolDown()
	{
		yield return new WaitForSeconds(hitCoolDownTime);
		hasCollided = false;
	}


	protected virtual IEnumerator Drill(Collider iCollider)
	{
		BodyPart bodyPart = iCollider.gameObject.GetComponent<BodyPart>();
		if(bodyPart != null)
		{
		Transform bossHeadT = iCollider.gameObject.transform;

		weaponRigidbody.isKinematic = true;	//stop moving, make sure the drill doesnt take us somewhere else
		Singleton<StageController>.instance.CreateManagedPS(drillPSPrefab[weaponLevel], transform.position, bossHeadT.rotation);

			// With defaults, (0.32 - 0.1) × 0.5 = 0.11 units inward.
			float drillAmount = (bossHeadRadius - 0.1f)*0.5f;

		//create a local pos that brings the drill towards the center of the boss head in local coords
		Vector3 localPosMag = transform.localPosition;
		// Shortens the disc's offset from the head centre by drillAmount while keeping its local
		// z.
		Vector3 newLocalPos = transform.localPosition.normalized * (localPosMag.magnitude - drillAmount);
		newLocalPos.z = transform.localPosition.z;
		
		// The move lasts drillTime × drillCount (1 s with defaults), overlapping the first wait
		// and the damage rounds.
		GHTool.MoveTo(gameObject, newLocalPos, drillTime * drillCount);
		gameObject.transform.parent = bossHeadT;

			if(drillSound != null)
				AudioController.instance.PlayWeaponSound(drillSound, transform.position, 1);

		yield return new WaitForSeconds(drillTime);
		//PS
		for( int i = 0; i < drillCount; i ++)
		{
				Singleton<StageController>.instance.CreateManagedPS(drillPSPrefab[weaponLevel], transform.position, bossHeadT.rotation);
			if(drillSound != null)
				AudioController.instance.PlayWeaponSound(drillSound, transform.position, 1);

			yield return new WaitForSeconds(drillTime);
			// Each of the drillCount rounds deals one damage hit after drillTime, then waits
			// timeBetweenDrills.
			SendBossDamage(bodyPart, 1, 1, actionStateID);
		yield return new WaitForSeconds(timeBetweenDrills);
		}
		}
		// Without a BodyPart component, the coroutine reaches this point at once.
		transform.parent = null;
		DestroyWeapon();
	}
}

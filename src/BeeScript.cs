/*
 * Drives one bee as a small physics boid that starts hidden and Waiting. The hive calls Spawn to
 * put it back at its start point as Flying, and Attack to switch it to Attacking. While Flying,
 * Update pushes it away from nearby flying siblings and toward a jittered point below the hive.
 * While Attacking, it is pushed toward the local boss's head. Touching a body part hides it, drops
 * three coins and resets it to Waiting so the hive can reuse it.
 */
using UnityEngine;

public class BeeScript : MonoBehaviour 
{
	public enum BeeState
	{
		Flying = 1,
		Attacking,
		Waiting,
	};
	
	public BeeState state = BeeState.Waiting;

	public Transform hive;
	public BeeHiveScript hiveScript;
	public Transform wingFront;
	public Transform wingBack;

	bool wingsUp = true;
	Vector3 wingOrigin;

	float randomRange = 3.0f;
	float beeAcc = 15.0f;
	float alignFactor = 0.2f;
	float separateFactor = 0.7f;
	float maxSeparateDist = 1.0f;

	float maxSpeed = 0.99f;

	bool movingRight;
	Rigidbody theBody;
	Transform bossHead;
	Vector3 originPos;

	void Start()
	{
		movingRight = true;
		theBody = GetComponent<Rigidbody>();

		// originPos is both the spawn point and the reset point, and it is captured before the
		// object is deactivated.
		originPos = transform.position;

		StartWings();
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (state == BeeState.Flying)
		{
			Moving();
		}
		else if (state == BeeState.Attacking)
		{
			Attacking();
		}
	}

	void Destroy()
	{
		StopWings();
	}
	
	/// <summary>
	/// Any collider tagged as a body part ends this bee's run: it is hidden, pays three coins and
	/// returns to originPos as Waiting, ready for SpawnBee.
	/// </summary>
	public void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.CompareTag(GHConst.TAG_BODY_PART)) 
		{
			gameObject.SetActive(false);
			state = BeeState.Waiting;
			Singleton<StageController>.instance.DropCoins(3, gameObject.transform.position);
			gameObject.transform.position = originPos;
		}
	}
	
	void Moving()
	{
		Vector3 flockDiff = new Vector3(0, 0, 0), pos; //flocking vector
		Vector3 posDiff = new Vector3(0, 0, 0), boidPos, sepDiff = new Vector3(0, 0, 0);
		Vector3 hivePos;
		
		pos = transform.position;
		
		foreach (BeeScript b in hiveScript.bees) 
		{
			if ((b.state == BeeState.Flying) && (b != this) && (b != null))
			{
				boidPos = b.transform.position;
				float dist = (boidPos - pos).magnitude;
				if (dist < maxSeparateDist)
				{
					// Repulsion grows as distance shrinks. A neighbour at 0.5 adds a unit vector
					// times 2, and one at 0.9 adds about 1.1; neighbours at 1.0 or farther add
					// nothing.
					sepDiff += (pos - boidPos).normalized / dist;
				}
			}
		}

		// The summed repulsion is rescaled to a fixed strength of separateFactor (0.7), however
		// many neighbours contributed. Normalize leaves a near-zero sum at zero when nobody is
		// close.
		if (hiveScript.bees.Count > 1)
		{
			sepDiff.Normalize();
			sepDiff *= separateFactor;
			flockDiff += sepDiff;
		}

		hivePos = hive.position;
		hivePos.y -= 0.5f;
		// The target jitters by up to 3 units in x and y every frame around a point 0.5 below the
		// hive, so the bees wander instead of converging on one spot.
		hivePos += new Vector3(Random.Range(-randomRange, randomRange), Random.Range(-randomRange, randomRange), 0);
		posDiff = hivePos - pos;
		posDiff.Normalize();
		// The pull toward the hive has magnitude 15 × 0.2 = 3, against 0.7 for separation, so the
		// hive pull dominates.
		posDiff *= beeAcc;
		posDiff *= alignFactor;
		flockDiff += posDiff;

		theBody.AddForce(flockDiff);

		//velocity indicates velocity is changing direction
		if (theBody.velocity.x > 0.1 && !movingRight)
		{
			// Negating x scale mirrors the sprite. The ±0.1 dead zone keeps it from flickering
			// while horizontal speed hovers near zero.
			movingRight = true;
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
		else if (theBody.velocity.x < -0.1 && movingRight)
		{
			movingRight = false;
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
		
		// Caps the current velocity at maxSpeed (0.99) while keeping its direction.
		if (theBody.velocity.magnitude > maxSpeed)
		{
			theBody.velocity = theBody.velocity.normalized * maxSpeed;
		}
	}

	void Attacking()
	{
		Vector3 flockDiff = new Vector3(0, 0, 0), pos; //flocking vector
		Vector3 posDiff = new Vector3(0, 0, 0);
		Vector3 bTransform;
		
		pos = transform.position;

		// The boss head transform is looked up on the first attacking frame and then stays cached,
		// including for later attacks.
		if (bossHead == null)
		{
			bossHead = Singleton<BossController>.instance.GetLocalBoss().head.transform;
		}
		bTransform = bossHead.position;

		// This is the same 3-unit pull as in Moving, but with no separation or jitter, so
		// attacking bees home straight in.
		posDiff = bTransform - pos;
		posDiff.Normalize();
		posDiff *= beeAcc;
		posDiff *= alignFactor;
		flockDiff += posDiff;
		
		theBody.AddForce(flockDiff);

		//velocity indicates velocity is changing direction
		if (theBody.velocity.x > 0.1 && !movingRight)
		{
			movingRight = true;
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
		else if (theBody.velocity.x < -0.1 && movingRight)
		{
			movingRight = false;
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}

		if (theBody.velocity.magnitude > maxSpeed)
		{
			theBody.velocity = theBody.velocity.normalized * maxSpeed;
		}
	}

	public void Spawn()
	{
		transform.position = originPos;
		gameObject.SetActive(true);
		state = BeeState.Flying;
		// Velocity is cleared so a reused bee does not carry momentum from its previous flight.
		theBody.velocity = Vector3.zero;
	}

	public void Attack()
	{
		state = BeeState.Attacking;
	}

	public void StartWings()
	{
		// Flapping is only scheduled when both wings are assigned, since FlapWings uses both
		// without checks.
		if (wingFront != null && wingBack != null)
		{
			wingOrigin = wingFront.localPosition;
			InvokeRepeating("FlapWings", 0.0f, 0.1f);
		}
	}

	public void StopWings()
	{
		CancelInvoke("FlapWings");
	}

	/// <summary>
	/// Every 0.1 s the front wing's y scale flips, and both wings alternate between the front
	/// wing's original height and y = 0. The back wing keeps its own x and z.
	/// </summary>
	void FlapWings()
	{
		Vector3 frontScale = wingFront.transform.localScale;
		frontScale.y *= -1;
		wingFront.transform.localScale = frontScale;
		Vector3 curPos = wingOrigin;
		if (wingsUp)
		{
			curPos.y = 0.0f;
		}

		wingFront.transform.localPosition = curPos;
		Vector3 backWingsPos = wingBack.transform.localPosition;
		backWingsPos.y = curPos.y;
		wingBack.transform.localPosition = backWingsPos;
		wingsUp = !wingsUp;
	}
}

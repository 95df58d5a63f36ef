/*
 * Drives the dragon head's fire attack: after timeAway it repeatedly moves the head on screen,
 * plays the attack animations on head and body, emits fire while launching ten bullets, then moves
 * the head back out. Optional sleeps before and after the breath lengthen each pass, and the
 * repeat interval grows by the same amounts.
 */
using UnityEngine;
using System.Collections;

public class DragonHeadScript : MonoBehaviour
{
	public LWFSprite lwf;
	public DragonBodyScript bodyScript;
	public ParticleSystem firePS;
	public ParticleSystem innerFirePS;

	// The dragon will sleep before breathing fire.
	public bool sleepBeforeBreath;
	// The dragon will sleep after breathing fire.
	public bool sleepAfterBreath;
	// The amount of time the dragon waits before breathing fire.
	public float timeAway;
	// The amount of time the dragon is off screen.
	public float timeSleeping;
	//breath fire bullet
	public GameObject fireBulletPrefab;

	/// <summary>
	/// Emission is off before Start so no fire shows until a breath.
	/// </summary>
	void Awake ()
	{
		firePS.enableEmission = false;
		innerFirePS.enableEmission = false;
	}

	// Use this for initialization
	void Start ()
	{
		lwf.PlayAnimation ("Idle_Head", LWFAnimationClipType.Loop, 0);
		StartCoroutine ("DelayStart");
	}
	
	IEnumerator DelayStart ()
	{
		yield return new WaitForSeconds (timeAway);
		// With timeAway 5, timeSleeping 2 and both sleep flags set, a pass starts every 5 + 2 + 2
		// = 9 seconds.
		float lRepeatTime = timeAway;
		if (sleepBeforeBreath)
			lRepeatTime += timeSleeping;
		if (sleepAfterBreath)
			lRepeatTime += timeSleeping;
		
		InvokeRepeating ("StartBreathFire", 0f, lRepeatTime);
	}

	void Destroy ()
	{
		StopCoroutine ("DelayStart");
		StopCoroutine ("StartBreathFireEnum");
	}

	private void StartBreathFire ()
	{
		StartCoroutine ("StartBreathFireEnum");
	}

	private IEnumerator StartBreathFireEnum ()
	{
		if (sleepBeforeBreath) {
			yield return new WaitForSeconds (timeSleeping);
			// The head moves to the origin over 1 second after a sleep, or over 0.5 seconds
			// otherwise.
			GHTool.MoveTo (this.gameObject, new Vector3 (0f, 0f, 0f), 1.0f);
		}
		else
			GHTool.MoveTo (this.gameObject, new Vector3 (0f, 0f, 0f), 0.5f);

		lwf.PlayAnimation ("AttackHead_Head", LWFAnimationClipType.PlayOnce, 0);
		bodyScript.Attack ();
		lwf.QueueAnimation ("Idle_Head", LWFAnimationClipType.Loop, 0);

		// Fire starts 1.2 seconds into the attack animation.
		yield return new WaitForSeconds (1.2f);
		firePS.enableEmission = true;
		innerFirePS.enableEmission = true;

		Transform lSpawn = firePS.transform;
		// Ten bullets, one each 0.1 seconds, each pushed along the spawn point's local y axis with
		// an impulse of 15.
		for (int i = 0; i < 10; i++) {
			GameObject bulletGO = Instantiate (fireBulletPrefab, lSpawn.position, lSpawn.rotation) as GameObject;
			bulletGO.GetComponent<Rigidbody> ().AddRelativeForce (0f, 15f, 0f, ForceMode.Impulse);
			yield return new WaitForSeconds (0.1f);
		}

		firePS.enableEmission = false;
		innerFirePS.enableEmission = false;

		if (sleepAfterBreath) {
			yield return new WaitForSeconds (timeSleeping);
			GHTool.MoveTo (this.gameObject, new Vector3 (7f, 0f, 0f), 1.0f);
		}
		else
			GHTool.MoveTo (this.gameObject, new Vector3 (7f, 0f, 0f), 0.5f);

	}

}

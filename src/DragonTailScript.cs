/*
 * Runs the dragon tail's attack loop: after a random wait it slides the tail in, swings
 * numOfAttacks times and slides it out. Each swing opens a half-second hit window through canHit,
 * starting half a second after the swing, and the trigger callbacks damage a boss body part only
 * inside that window.
 */
using UnityEngine;
using System.Collections;

public class DragonTailScript : MonoBehaviour
{
	public LWFSprite lwf;

	public float minTimeBetween;
	public float maxTimeBetween;
	public int numOfAttacks;
	public float timeBetweenAttacks;

	private bool canHit;

	// Use this for initialization
	void Start ()
	{
		lwf.PlayAnimation ("Idle_Tail", LWFAnimationClipType.Loop, 0);
		StartCoroutine ("StartTailAttack");
	}

	void Destroy ()
	{
		StopCoroutine ("StartTailAttack");
	}

	public IEnumerator StartTailAttack ()
	{
		while (true) {
			yield return new WaitForSeconds (Random.Range (minTimeBetween, maxTimeBetween));

			ComeIn ();
			yield return new WaitForSeconds (0.5f);
			canHit = true;
			yield return new WaitForSeconds (0.5f);
			canHit = false;

			for (int i = 0; i < numOfAttacks; i++) {
				// Each swing step lasts timeBetweenAttacks - 0.75 + 1 seconds; with
				// timeBetweenAttacks 2 a swing starts every 2.25 seconds.
				yield return new WaitForSeconds (timeBetweenAttacks - 0.75f);
				Attack ();
			
				yield return new WaitForSeconds (0.5f);
				canHit = true;
				yield return new WaitForSeconds (0.5f);
				canHit = false;
			}

			yield return new WaitForSeconds (1f);
			GoOut ();


		}
	}

	public void ComeIn ()
	{
		lwf.PlayAnimation ("AttackTail_Tail", LWFAnimationClipType.PlayOnce, 0);
		lwf.QueueAnimation ("Idle_Tail", LWFAnimationClipType.Loop, 0);
		GHTool.MoveTo (this.gameObject, new Vector3 (0f, 0f, 0f), 0.5f);
	
	}

	public void GoOut ()
	{
		GHTool.MoveTo (this.gameObject, new Vector3 (-4f, 0f, 0f), 0.5f);
	
	}

	public void Attack ()
	{
		lwf.PlayAnimation ("AttackTail_Tail", LWFAnimationClipType.PlayOnce, 0);
		lwf.QueueAnimation ("Idle_Tail", LWFAnimationClipType.Loop, 0);
	}

	void OnTriggerEnter (Collider iCollider)
	{

		// Entering is handled like staying, so contact on the first frame also counts.
		OnTriggerStay (iCollider);
	}

	void OnTriggerStay (Collider iCollider)
	{
		if (canHit && iCollider.tag == GHConst.TAG_BODY_PART) {
			BodyPart lBodyPart = iCollider.GetComponent<BodyPart> ();
			BossScript lBossScript = iCollider.GetComponentInParent<BossScript> ();
			if (lBodyPart != null && lBossScript != null) {
				lBossScript.AttackBoss (10.0f, 3.0f, WoundID.Cut, WeaponID.None, lBodyPart, 3.0f, BossActionStateID.Ouch);
				lBodyPart.AddForce (new Vector3 (1200, 1200, 0), ForceMode.Acceleration);
			
			}
			// Clearing canHit after a body part contact limits each window to one hit.
			canHit = false;
		}
	}

}

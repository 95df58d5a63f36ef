/*
 * Animates an alien that rocks its hand each frame while typing and sometimes laughs when a boss
 * dies. Start shows the forward head, turns typing on and subscribes DeadBossHelper to the
 * boss-death delegate. On a coin flip, DeadBossHelper starts the Laugh coroutine, and the
 * isLaughing flag keeps two laughs from overlapping.
 */
using UnityEngine;
using System.Collections;

public class AlienScript : MonoBehaviour {
	public GameObject head;
	public GameObject headForward;
	public GameObject headBack;

	public GameObject shoulder;

	public GameObject hand;

	private bool isTyping = false;
	private float typeCycle = 1f;
	private float typeDegree = 15f;

	private float currentSinPercent = 0f;

	private bool isLaughing = false;

	private void Start() {
		LookForward();
		isTyping = true;
        Singleton<BossController>.instance.bossDeathDelegate += DeadBossHelper;
	}

	private void Destroy() {
		StopCoroutine("Laugh");
        Singleton<BossController>.instance.bossDeathDelegate -= DeadBossHelper;
	}

	private void Update() {
		float deltaTime = Time.deltaTime;

		if (isTyping) {	
			currentSinPercent += deltaTime / typeCycle;
			if (currentSinPercent > 1) {
				currentSinPercent -= 1;
			}

			Quaternion q = Quaternion.identity;
			Vector3 euler = Vector3.zero;
			// The hand angle follows a sine of the cycle fraction times typeDegree, giving one
			// full swing per typeCycle seconds. For example, at 0.25 of a cycle z = sin(90°) × 15
			// = 15°, and at 0.75 it is -15°.
			euler.z = (Mathf.Sin(Mathf.Deg2Rad * (currentSinPercent * 360f)) * typeDegree);
			q.eulerAngles = euler;
	        hand.transform.rotation = q;
		}
	}

	private void LookBack() {
		headForward.SetActive(false);
		headBack.SetActive(true);
	}

	private void LookForward() {
		headBack.SetActive(false);
		headForward.SetActive(true);
	}

	private IEnumerator Laugh() {
		if (!isLaughing) {
			isLaughing = true;

			Vector3 newRot = Vector3.zero;
			newRot.z = 25f;
			GHTool.RotateBy(head.gameObject, -newRot, 1f);
			yield return new WaitForSeconds(1f);

			AudioController.instance.PlaySound(SoundEnum.EvilLaugh1, null, 1);

			newRot.z = 10f;
			GHTool.RotateBy(head.gameObject, newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);
			GHTool.RotateBy(head.gameObject, -newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);
			GHTool.RotateBy(head.gameObject, newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);
			GHTool.RotateBy(head.gameObject, -newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);
			GHTool.RotateBy(head.gameObject, newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);
			GHTool.RotateBy(head.gameObject, -newRot, 0.1f);
			yield return new WaitForSeconds(0.1f);

			newRot.z = 25f;
			GHTool.RotateBy(head.gameObject, newRot, 1f);
			yield return new WaitForSeconds(1f);

			// The three shakes cancel out (+10 then -10, three times), and the final +25 undoes
			// the first -25 tilt. Snapping to identity clears any drift left by the timed
			// rotations.
			head.gameObject.transform.rotation = Quaternion.identity;

			isLaughing = false;
		}

		yield return new WaitForSeconds(0.1f);
	}

    public void DeadBossHelper(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		// Unity's overloaded null comparison is true for a destroyed component, so a death event
		// that arrives after this alien is gone starts no coroutine.
		if (this != null) {
			if (Random.value > 0.5f) {
				StartCoroutine("Laugh");
			}
		}
	}
}

/*
 * A jellyfish that crosses the screen at a random height while bobbing, and shocks the boss on
 * contact. Update advances a bob phase and moves the child and the capsule center together so the
 * hit area follows the visible body; MoveAcross picks a side and height for each crossing; a
 * cooldown keeps shocks at least shockCoolDown seconds apart.
 */
using UnityEngine;
using System.Collections;

public class JellyFishScript : MonoBehaviour
{
	public float minTimeBetweenMove;
	public float maxTimeBetweenMove;
	public float moveTime = 10f;
	public GameObject child;
	public float sinYAmp = 1f;
	public float sinYTime = 4f;
	public float timeRaito = 0.25f;
	public float topLine = 7f;
	public float bottomLine = 0f;
	public float shockCoolDown = 3f;
	private Vector3 origin;
	private float currentSinYPos;
	private float currentCoolDown;
	private CapsuleCollider cap;

	// Use this for initialization
	void Start ()
	{
		cap = GetComponent<CapsuleCollider> ();
		origin = transform.position;
		StartCoroutine ("DelayStart");
	}

	IEnumerator DelayStart ()
	{
		yield return new WaitForSeconds (Random.Range (minTimeBetweenMove, maxTimeBetweenMove));
		// The interval is drawn once here, so every crossing uses the same random gap.
		InvokeRepeating ("MoveAcross", 0.0f, Random.Range (minTimeBetweenMove, maxTimeBetweenMove));
	}

	void Destroy ()
	{
		StopCoroutine ("DelayStart");
	}

	void Update ()
	{
		float lRealDeltaTime = Time.deltaTime;
		if (currentCoolDown > 0)
			currentCoolDown -= lRealDeltaTime;

		//sin Y pos
		float lIncreaseAmount = lRealDeltaTime / sinYTime;
		// The phase runs faster over the rising half of the sine and slower over the falling half;
		// with timeRaito 0.25 and sinYTime 4, rising takes 1.6 seconds and falling about 2.67.
		if (currentSinYPos < 0.25 || currentSinYPos > 0.75)
			currentSinYPos += lIncreaseAmount * (1 + timeRaito);
		else
			currentSinYPos += lIncreaseAmount * (1 - timeRaito);

		if (currentSinYPos > 1)
			currentSinYPos -= 1;
		
		// Phase 0 to 1 maps to 0 to 360 degrees, one full bob per cycle.
		float lSin = Mathf.Sin (Mathf.Deg2Rad * (currentSinYPos * 360));
		child.transform.localPosition = new Vector3 (0f, sinYAmp * lSin, 0f);
		cap.center = child.transform.localPosition;
	}

	void MoveAcross ()
	{
		// The jellyfish jumps to x -12 or 12 at random and moves to the opposite side at the new
		// height.
		origin.y = Random.Range (bottomLine, topLine);
		if (Random.value > 0.5f) {
			origin.x = -12f;
			transform.position = origin;
			origin.x = 12f;
		} else {
			origin.x = 12f;
			transform.position = origin;
			origin.x = -12f;
		}
		GHTool.MoveTo (gameObject, origin, moveTime);
	}

	void OnTriggerEnter (Collider iCollider)
	{
		// A positive cooldown blocks the shock, so staying in contact cannot repeat it early.
		if (currentCoolDown <= 0 && iCollider.tag == GHConst.TAG_BODY_PART) {
			BodyPart lBodyPart = iCollider.GetComponent<BodyPart> ();
			BossScript lBossScript = iCollider.GetComponentInParent<BossScript> ();
			if (lBodyPart != null && lBossScript != null) {
				currentCoolDown = shockCoolDown;
				Singleton<StageController>.instance.DropCoins (3, child.transform.position);
				lBossScript.AttackBoss (10.0f, 0.0f, WoundID.NoWound, WeaponID.None, lBodyPart, BossActionStateID.Flap);
				lBossScript.PlayShockAction (2.0f);
			}
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Each fireball absorbs hitsPerBall hits before one goes out; the collider shrinks to fit the
/// balls still lit.
/// </summary>
public class FireballSwordWeaponScript : MeleeWeaponScript {

	// Fireball sword when idle.
	public GameObject[] fireballs;

	// Used to track damage from bosses.
	private int totalBalls = 0;
	private int currentBalls = 0;
	private int hitsLeft = 0;
	private readonly float fireballWidth = 0.7f;
	private readonly float fireballHeight = 0.6f;

	public AudioClip sizzleSound;
	public int hitsPerBall = 4;

	// The box collider that we change accordingly.
	BoxCollider boxCollider;

	// Awake.
	protected override void Awake() {
		base.Awake();
		boxCollider = GetComponent<BoxCollider>();
	}

	// Use this for initialization
	void Start () {
		foreach (GameObject fireball in fireballs) {
			LeanTween.rotateAroundLocal(fireball, Vector3.forward, 360f, 1f).setLoopClamp();				
		}

		ResetSword();
	}

	// Send damage to boss.
	protected override void SendBossDamage(BodyPart bodyPart, float coinMultiplier, float damageMultiplier, BossActionStateID actionState) {
		base.SendBossDamage(bodyPart, coinMultiplier, damageMultiplier, actionState);

		AudioController.instance.PlayWeaponSound(sizzleSound, transform.position);

		// Balls go out from the top of the array down, so fireballs must be ordered bottom to top
		// to match the collider, which grows upward from the first ball.
		hitsLeft--;
		if (hitsLeft <= 0) {
			currentBalls--;
			fireballs[currentBalls].SetActive(false);

			hitsLeft = hitsPerBall;
			AdjustFireballCollider();

			if (currentBalls == 0)  {
				// When the last ball goes out the collider is already off, so the sword deals no
				// damage until the reset three seconds later.
				Invoke("ResetSword", 3);
			}
		}
	}
		
	// Reset the sword again.
	void ResetSword() {
		totalBalls = fireballs.Length;
		currentBalls = totalBalls;
		hitsLeft = hitsPerBall;

		// Deactivate all fireballs.
		foreach (GameObject fireball in fireballs) {
			fireball.SetActive(false);
		}

		// Generate the balls again.
		StartCoroutine("GenerateBalls");

		// Adjust the fireball balls.
		AdjustFireballCollider();
	}

	// Generate the balls again.
	IEnumerator GenerateBalls() {
		int totalBalls = fireballs.Length;
		for (int ctr = 0; ctr < totalBalls; ctr++) {
			GameObject fireball = fireballs[ctr];
			fireball.SetActive(true);

			// Balls light one after another, 0.06 s apart; with 5 balls the whole sword is lit
			// after 0.3 s.
			yield return new WaitForSeconds(0.06f);
		}
	}

	// Adjust the fireball collider.
	void AdjustFireballCollider() {
		boxCollider.enabled = currentBalls > 0;
		boxCollider.size = new Vector3(fireballWidth, fireballHeight * currentBalls, 1f);
		// Keeps the bottom edge on the first ball: with 3 balls the size is 1.8 high and the
		// centre sits at 0.9 - 0.3 = 0.6.
		boxCollider.center = new Vector3(0f, (boxCollider.size.y / 2) - (fireballHeight / 2), 0);
	}
}

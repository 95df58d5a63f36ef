/*
 * A mine pushed each physics step by a force derived from the stage gravity, which explodes on
 * touching a boss body part and deals 20 cut damage to the boss body. Init records the side it
 * came from and mirrors the x of the force through moveVector.
 */
using UnityEngine;

public class MineScript : MonoBehaviour
{
	public GameObject explosionPs;

	private Rigidbody rigidBody;
	private bool isLeft = true;
	private Vector3 moveVector = Vector3.right;
	private Vector3 gravityVector = Vector3.zero;
	public float moveForce = 100f;

	// Use this for initialization
	void Start ()
	{
		rigidBody = GetComponent<Rigidbody> ();
	}

	void FixedUpdate ()
	{
		// With stage gravity (0, -49), gravityVector is (1, 0.5); a left mine gets force (100, 50,
		// 0) and a right mine (-100, 50, 0).
		gravityVector.x = Mathf.Abs (Singleton<StageController>.instance.stageGravity.y) / 49.0f;
		gravityVector.y = Singleton<StageController>.instance.stageGravity.x / 49.0f * (isLeft ? 1f : -1f);
		gravityVector.x += Singleton<StageController>.instance.stageGravity.x / 98.0f;
		gravityVector.y += -Singleton<StageController>.instance.stageGravity.y / 98.0f;
		rigidBody.AddForce (Vector3.Scale (gravityVector, moveVector) * moveForce, ForceMode.Force);
	}

	void OnTriggerEnter (Collider collider)
	{
		if (collider.tag.Equals (GHConst.TAG_BODY_PART)) {
			Instantiate (explosionPs, transform.position, Quaternion.identity);
			Singleton<BossController>.instance.GetLocalBoss ().AttackBoss (20.0f, 0.0f, WoundID.Cut, WeaponID.None, Singleton<BossController>.instance.GetLocalBoss ().body, BossActionStateID.Ouch);
			Destroy (this.gameObject);
		}
	}

	public void Init (bool isLeft)
	{
		this.isLeft = isLeft;
		if (isLeft) {
			moveVector = Vector3.one;
		} else {
			moveVector = new Vector3 (-1f, 1f, 1f);
		}
	}
}

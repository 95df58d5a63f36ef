using UnityEngine;

public class Stage9MovingEyes : MonoBehaviour {
	public GameObject eyesGO;
	public float eyesRadius = 0.09f;

	private Vector3 eyesPosition;

	private GameObject bossToFollow;
	// Use this for initialization
	void Start () {
		// Rest position captured once. Each frame the eyes sit eyesRadius away from it, pointing
		// toward the boss head.
		eyesPosition = eyesGO.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if(bossToFollow != null) {
			Vector3 movement = bossToFollow.transform.position - transform.position;
			eyesGO.transform.localPosition = eyesPosition + eyesRadius * movement.normalized;
		} else {
			// With no target yet, fetch the closest boss head; the eyes hold still on that frame,
			// and until a boss is there.
			BossScript boss = BossController.instance.GetClosestBoss(transform.position);
			if(boss != null) {
				bossToFollow = boss.head.gameObject;
			}
		}
	}
}

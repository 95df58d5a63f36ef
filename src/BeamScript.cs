/*
 * Captures a boss caught in the teleporter's beam. While the teleporter has set canTeleport and a
 * glass container is free, a boss body part in the trigger lifts the boss's head each physics
 * step. Once the head nears the teleporter, the boss is hidden, pinned into a container and the
 * beam is retracted.
 */
using UnityEngine;

public class BeamScript : MonoBehaviour {
	public TeleporterScript teleporter;

	public bool canTeleport = false;

	public GlassContainerScript glassContainer;
	public GlassContainerScript glassContainer2;

	private Vector3 teleporterPos;

	private Vector3 upVelocity = new Vector3(0f, 5f, 0f);

	private void Start() {
		teleporterPos = teleporter.transform.position;
	}

	public void OnTriggerStay(Collider iCollider) {
		if (canTeleport) {
			if (iCollider.tag == GHConst.TAG_BODY_PART) {
				if (!glassContainer.showBoss || !glassContainer2.showBoss) {
				
					BossScript boss = iCollider.GetComponentInParent<BossScript>();
					if (boss) {
						if (!boss.isHidding) {
							boss.head.GetComponent<Rigidbody>().velocity = upVelocity;
				
							// Capture fires once the head is within 2 units below the teleporter;
							// for example, a teleporter at y 8 needs the head above 6. Clearing
							// canTeleport first stops later trigger calls from capturing again.
							if (boss.head.transform.position.y > teleporterPos.y - 2f) {
								canTeleport = false;
								boss.HideBoss();

								// A coin flip picks the preferred container. If that one is
								// occupied, the other must be free, because the outer check only
								// lets a boss through when at least one is empty.
								if (Random.value >= 0.5f) {
									if (!glassContainer.showBoss) {
										boss.Pin(glassContainer.GetComponent<Rigidbody>(), true);
										
										glassContainer.ShowBoss(boss);
									} else {
										boss.Pin(glassContainer2.GetComponent<Rigidbody>(), true);
										
										glassContainer2.ShowBoss(boss);
									}
								} else {
									if (!glassContainer2.showBoss) {
										boss.Pin(glassContainer2.GetComponent<Rigidbody>(), true);
										
										glassContainer2.ShowBoss(boss);
									} else {
										boss.Pin(glassContainer.GetComponent<Rigidbody>(), true);
										
										glassContainer.ShowBoss(boss);
									}
								}
								
								teleporter.StopBeamEarly();
							}
						}
					}
				}
			}
		}
	}
}

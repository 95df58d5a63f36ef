/*
 * Periodically lowers a beam that BeamScript uses to capture a boss. PlayTeleportEnum waits a
 * random interval, lowers the beam, then raises it after teleporterStayTime. Lowering sets
 * canTeleport here and on BeamScript, raising clears both, and BeamScript can retract the beam
 * early through StopBeamEarly.
 */
using UnityEngine;
using System.Collections;

public class TeleporterScript : MonoBehaviour {
	public GameObject teleporter;
	public GameObject beam;
	
	public float minTimeBetween = 60f;
	public float maxTimeBetween = 120f;
	
	public float teleporterMoveTime = 1f;
	public float teleporterStayTime = 10f;
	
	public float beamMaxY = 125f;
	public float beamMaxX = 10f;
	
	public float beamCycleTime = 2f;
	
	private bool canTeleport;
	
	private float sinPos = 0f;
	private float beamDelta;

	private BeamScript beamScript;

	private void Start() {
		beamScript = beam.GetComponent<BeamScript>();

		// The beam width swings between 1 and beamMaxX. With 10, beamDelta is 4.5 and Update sets
		// the width to 4.5 × sin + 5.5, giving a range of 1 to 10.
		beamDelta = (beamMaxX - 1)/2;
		StartCoroutine("PlayTeleportEnum");
	}

	private void Destroy() {
		StopCoroutine("PlayTeleportEnum");
		StopCoroutine("PlayBeamDownEnum");
		StopCoroutine("PlayBeamUpEnum");
	}

	private void Update() {
		float deltaTime = Time.deltaTime;

		if (canTeleport) {
			// Width pulsing pauses during battle and finisher sequences, but capture stays
			// enabled.
			if (!Singleton<BossBattleController>.instance.isDoingBattleSequence) {
				if (!Singleton<FinisherController>.instance.isDoingFinisherSequence) {
					sinPos += deltaTime / beamCycleTime;
					if (sinPos > 1f) {
						sinPos -= 1;
					}
					
					float sinVal = Mathf.Sin(Mathf.Deg2Rad * (sinPos * 360));

					beam.transform.localScale = new Vector3((beamDelta*sinVal)+(beamDelta+1), beamMaxY, 1f);
				}
			}
		}
	}

	private IEnumerator PlayTeleportEnum() {
		while (true) {
			//Random duration
			float duration = Random.Range(minTimeBetween, maxTimeBetween);
			yield return new WaitForSeconds(duration);
			
			//Play beam down animation
			StartCoroutine("PlayBeamDownEnum");
			yield return new WaitForSeconds(teleporterStayTime);
			
			//Play beam up animation
			StartCoroutine("PlayBeamUpEnum");
		}
	}

	private IEnumerator PlayBeamDownEnum() {
		Vector3 scaleTo = Vector3.one;
		scaleTo.y = beamMaxY;
		
		GHTool.ScaleTo(beam, scaleTo, 0.1f);
		yield return new WaitForSeconds(0.15f);

		canTeleport = true;
		beamScript.canTeleport = true;
	}

	public void StopBeamEarly() {
		StartCoroutine("PlayBeamUpEnum");
	}

	private IEnumerator PlayBeamUpEnum() {
		// Stopping a pending beam-down keeps it from turning capture back on after an early
		// retraction.
		StopCoroutine("PlayBeamDownEnum");

		canTeleport = false;
		beamScript.canTeleport = false;

		GHTool.ScaleTo(beam, Vector3.one, 0.1f);
		yield return new WaitForSeconds(0.1f);
	}
}

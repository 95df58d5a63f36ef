/*
 * Runs a loop where, after a random delay, one randomly chosen smoke object becomes touchable and
 * emits particles. Touching it hides the smoke again and places the harp at a random anchor, and
 * the harp's despawn event starts the next delay. The `smoke` field holds the active smoke between
 * ProduceSmoke and SmokeTouched, so only one smoke is live at a time.
 */
using UnityEngine;

public class Stage26SmokeHarps : StageFeatureScript {

	public GameObject[] smokes;
	private GameObject smoke;
	public float smokeAppearTimeMin;
	public float smokeAppearTimeMax;
	public Stage26Harp harp;
	public Transform[] harpPos;


	protected override void Awake () {
		base.Awake ();
		// Subscribed once here, so each despawn of the harp schedules the next smoke.
		harp.onDespawn += HarpDespawned;
	}
	
	protected override void OnFeatureEnabled () {

		base.OnFeatureEnabled ();

		// Cancelling first stops a re-enable from leaving two pending ProduceSmoke calls.
		CancelInvoke ("ProduceSmoke");
		Invoke ("ProduceSmoke", Random.Range (smokeAppearTimeMin, smokeAppearTimeMax));
	}


	private void ProduceSmoke () {

		smoke = smokes [Random.Range (0, smokes.Length)];
		smoke.GetComponent<BoxCollider> ().enabled = true;
		smoke.GetComponent<TouchableObject> ().touchEventDelegate += SmokeTouched;
		smoke.GetComponentInChildren<ParticleSystem> ().enableEmission = true;
	}


	private void SmokeTouched (int touchIndex, TouchType touchType, Vector3 position) {

		smoke.GetComponent<BoxCollider> ().enabled = false;
		smoke.GetComponent<TouchableObject> ().touchEventDelegate -= SmokeTouched;
		smoke.GetComponentInChildren<ParticleSystem> ().enableEmission = false;

		Vector3 harpPosition = harpPos [Random.Range (0, harpPos.Length)].position;
		// A fixed depth puts the harp at z 0.1, whatever the anchor's own z is.
		harpPosition.z = 0.1f;
		harp.transform.position = harpPosition;
		harp.gameObject.SetActive (true);
	}


	private void HarpDespawned () {

		CancelInvoke ("ProduceSmoke");
		Invoke ("ProduceSmoke", Random.Range (smokeAppearTimeMin, smokeAppearTimeMax));
	}
}

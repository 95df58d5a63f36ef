/*
 * Steps the object up and down by stepSize between step 1 and step numOfSteps-1. It waits between
 * steps for cycleTime/numOfSteps times |sin| of the step's fraction of a turn.
 */
using UnityEngine;

public class GlowLightScript : MonoBehaviour {
	public float cycleTime = 2f;
	public float stepSize = 0.29f;
	public int numOfSteps = 12;

	private float currentTime;
	private int currentStep = 1;

	private bool goingUp = true;

	private void Start() {
		currentStep = Random.Range(1, numOfSteps);
		if (currentStep != 1) {
			Vector3 newPos = gameObject.transform.position;
			newPos.y += stepSize * (currentStep - 1);
			gameObject.transform.position = newPos;
		}

		if (Random.value > 0.5f) {
			goingUp = false;
		}

		// For example, step 3 of 12 waits 2/12 × |sin 90°| ≈ 0.17 s. Step 6 gives sin 180° = 0, so
		// it moves on the next frame.
		currentTime = cycleTime/numOfSteps * Mathf.Abs(Mathf.Sin( Mathf.Deg2Rad * ( (float)currentStep/numOfSteps * 360) ));
	}
	
	private void Update() {
		float deltaTime = Time.deltaTime;

		if (currentTime > 0) {
			currentTime -= deltaTime;
		} else {
			Vector3 newPos = gameObject.transform.position;

			if (goingUp) {
				newPos.y += stepSize;
				gameObject.transform.position = newPos;

				currentStep += 1;
				if (currentStep >= numOfSteps-1) {
					goingUp = false;
				}
			} else {
				newPos.y -= stepSize;
				gameObject.transform.position = newPos;

				currentStep -= 1;
				if (currentStep <= 1) {
					goingUp = true;
				}
			}

			currentTime = cycleTime/numOfSteps * Mathf.Abs(Mathf.Sin( Mathf.Deg2Rad * ( (float)currentStep/numOfSteps * 360) ));
		}
	}
}

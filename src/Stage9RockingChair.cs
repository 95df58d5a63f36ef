/*
 * After a wait of 5 to 15 seconds, rocks the object around z by up to 3.1 degrees for two to four
 * full swings, then levels it and waits again. Two swings take 4π / 1.4, about 9 s.
 */
using UnityEngine;
using System.Collections;

public class Stage9RockingChair : MonoBehaviour {

	float rockAmount = 3.1f;
	float sineSpeed = 1.4f;

	// Use this for initialization
	void Start () {
		StartCoroutine(WaitToRock());
	}
	
	IEnumerator WaitToRock() {
		yield return new WaitForSeconds(UnityEngine.Random.Range(5f,15f));
		StartCoroutine(RockChair());
	}

	IEnumerator RockChair() {
		float sineTimer = UnityEngine.Random.Range(2,5) * 2 * Mathf.PI;
		while(sineTimer > 0) {
			sineTimer -= sineSpeed * Time.deltaTime;
			transform.localRotation = Quaternion.Euler(Mathf.Sin(sineTimer) * rockAmount * Vector3.forward);
			yield return null;
		}
		transform.localRotation = Quaternion.identity;
		StartCoroutine(WaitToRock());
	}
}

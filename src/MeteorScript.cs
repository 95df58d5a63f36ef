/*
 * Runs periodic meteor showers. When a random countdown ends, MeteorShower pulses the alarm,
 * switches both alien heads to the eye sprite and spawns maxMeteors meteor prefabs as children
 * with random gaps. Two seconds after the last one, it restores the heads, fades the alarm out and
 * sets a new countdown.
 */
using UnityEngine;
using System.Collections;

public class MeteorScript : MonoBehaviour {
	public GameObject meteorPrefab;

	public GameObject alarm;

	public tk2dSprite AlienHeadLeft;
	public tk2dSprite AlienHeadRight;

	public float minTimeBetween = 60f;
	public float maxTimeBetween = 120f;

	public float minTimeBetweenMeteorHits = 0.5f;
	public float maxTimeBetweenMeteorHits = 2f;

	public float showerLength = 10f;

	public int maxMeteors = 5;

	public float alarmCycleTime = 2f;

	private float currentTime;

	private bool meteorShowerActive;

	private void Start() {
		currentTime = Random.Range(minTimeBetween, maxTimeBetween);

		alarm.SetActive(true);
		// The alarm stays active but is faded to zero at once, so RedLight only has to change its
		// alpha.
		GHTool.FadeTo(alarm, 0f, 0f);
	}

	private void Destroy() {
		StopCoroutine("MeteorShower");
		StopCoroutine("RedLight");
	}

	private void Update() {
		currentTime -= Time.deltaTime;
		
		// The countdown keeps going negative during a shower. meteorShowerActive stops a new
		// shower from starting every frame until MeteorShower resets both.
		if (currentTime <= 0f && !meteorShowerActive) {
			StartCoroutine("MeteorShower");
			meteorShowerActive = true;
		}
	}

	private IEnumerator MeteorShower() {
		int numMeteors = 0;
		StartCoroutine("RedLight");
		
		GHTool.ChangeSprite(AlienHeadLeft, "Stage18_AHeadEye");
		GHTool.ChangeSprite(AlienHeadRight, "Stage18_AHeadEye");

		while (numMeteors < maxMeteors) {
			numMeteors += 1;
			
			var meteorGO = Instantiate(meteorPrefab, new Vector3(0, 0, 0), new Quaternion()) as GameObject;
			meteorGO.transform.parent = gameObject.transform;

			yield return new WaitForSeconds(Random.Range(minTimeBetweenMeteorHits, maxTimeBetweenMeteorHits));
		}

		yield return new WaitForSeconds(2f);
		
		meteorShowerActive = false;
		StopCoroutine("RedLight");
		
		GHTool.ChangeSprite(AlienHeadLeft, "Stage18_AHead");
		GHTool.ChangeSprite(AlienHeadRight, "Stage18_AHead");
		
		if (alarm.GetComponent<tk2dSprite>().color.a > 0) {
			GHTool.FadeTo(alarm, 0f, alarmCycleTime / 2);
		}

		currentTime = Random.Range(minTimeBetween, maxTimeBetween);
	}

	private IEnumerator RedLight() {
		while (true) {
			// Each pulse fades to 0.4 alpha over half of alarmCycleTime and back to 0 over the
			// other half. The loop ends only through StopCoroutine.
			GHTool.FadeTo(alarm, 0.4f, alarmCycleTime / 2);
			yield return new WaitForSeconds(alarmCycleTime / 2);
			GHTool.FadeTo(alarm, 0f, alarmCycleTime / 2);
			yield return new WaitForSeconds(alarmCycleTime / 2);
		}
	}
}

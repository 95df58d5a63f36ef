/*
 * Runs a repeating alarm cycle: after a quiet wait it plays an earthquake sound, shows the tint,
 * starts roof dust and a camera shake, blinks the lights with an alarm sound and sends the local
 * boss running around the screen, then turns everything off and starts over. SetOffAlarm drives
 * the cycle and starts and stops BlinkLights by name, and the two share currentAlarm so that the
 * last alarm sound can be stopped.
 */
using UnityEngine;
using System.Collections;

public class AlertLightsScript : MonoBehaviour
{
	public GameObject tubeLights;
	public GameObject accentLights;
	public GameObject tint;

	public ParticleSystem dustRoofPS;
	public Transform regularDustPos;
	public Transform iPadDustPos;

	private AudioSource currentAlarm;

	// Use this for initialization
	void Start ()
	{
		tubeLights.SetActive (false);
		accentLights.SetActive (false);
		tint.SetActive (false);
		// The dust emitter is placed at the spawn point for the device type, then stopped until
		// the quake.
		if (GameModel.IsIPad ())
			dustRoofPS.transform.position = iPadDustPos.position;
		else
			dustRoofPS.transform.position = regularDustPos.position;

		dustRoofPS.Stop ();
	
	
		StartCoroutine ("SetOffAlarm");
	}

	IEnumerator SetOffAlarm ()
	{
		yield return new WaitForSeconds (10f);
		AudioController.instance.PlaySound (SoundEnum.Earthquake, gameObject, 1.5f);
		tint.SetActive (true);
		dustRoofPS.Play ();
		StartCoroutine ("BlinkLights");

		MainCameraScript lMainCamera = Singleton<MainCameraScript>.instance;
		lMainCamera.shakeCamera (0.3f, 0.0005f);

		yield return new WaitForSeconds (1f);
		Singleton<BossController>.instance.GetLocalBoss ().bossActionMachine.PlayState (BossActionStateID.RunAroundScreen, null);

		yield return new WaitForSeconds (12f);
		dustRoofPS.Stop ();

		yield return new WaitForSeconds (8f);
		tint.SetActive (false);
		StopCoroutine ("BlinkLights");
		if (currentAlarm != null) {
			currentAlarm.Stop ();
			currentAlarm = null;
		}
		tubeLights.SetActive (false);
		accentLights.SetActive (false);

		// Restarting itself loops the cycle forever; each round lasts 10 + 1 + 12 + 8 = 31
		// seconds.
		StartCoroutine ("SetOffAlarm");
	}

	IEnumerator BlinkLights ()
	{
		while (true) {
			// Both lights toggle together and stay in step; lit turns last 3 seconds with an
			// alarm, dark turns last 1.
			tubeLights.SetActive (!tubeLights.active);
			accentLights.SetActive (!accentLights.active);
			if (tubeLights.active) {
				currentAlarm = AudioController.instance.PlaySound (SoundEnum.Alarm0, this.gameObject, 0.3f);
				yield return new WaitForSeconds (3);
			} else {
				yield return new WaitForSeconds (1);
			}
		}
	}
}

/*
 * Runs a recurring blackout scene. After a random wait of 18 to 35 seconds, DoLightsSequence
 * flickers a darkness overlay, starts the clown moving, flashes a window glow with thunder, fades
 * back to dark, stops the clown and clears the overlay. It then starts WaitToLights again to
 * schedule the next run. The two coroutines hand off to each other, so one cycle runs at a time,
 * paced by fixed 0.1 s steps and a few random waits.
 */
using UnityEngine;
using System.Collections;

public class Stage9DarkSwitch : MonoBehaviour {
	public tk2dSprite darknessSprite;
	public tk2dSprite windowGlow;
	public Stage9Clown theClown;

	/// <summary>
	/// These are overlay tints: white at 0.85 and at 0.5 alpha. empty is transparent black, so any
	/// fade toward it also darkens the colour channels.
	/// </summary>
	private Color full = new Color(1,1,1,0.85f);
	private Color middle = new Color(1,1,1,0.5f);
	private Color empty = Vector4.zero;

	// Use this for initialization
	void Start () {
		StartCoroutine(WaitToLights());
	}

	IEnumerator WaitToLights() {
		yield return new WaitForSeconds(UnityEngine.Random.Range(18f,35f));
		StartCoroutine(DoLightsSequence());
	}

	IEnumerator DoLightsSequence() {
		darknessSprite.gameObject.SetActive(true);
		darknessSprite.color = full;
		AudioController.instance.PlaySound(SoundEnum.LightFlicker1);
		yield return new WaitForSeconds(0.1f);
		darknessSprite.color = empty;
		yield return new WaitForSeconds(0.1f);
		darknessSprite.color = full;
		AudioController.instance.PlaySound(SoundEnum.LightFlicker2);
		yield return new WaitForSeconds(0.1f);
		darknessSprite.color = empty;
		yield return new WaitForSeconds(0.1f);
		darknessSprite.color = full;
		// The clown moves only while the room is dark; StopClownMove comes after the lightning and
		// the fade.
		theClown.MakeClownMove();
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.9f,1.3f));
		AudioController.instance.PlaySound(SoundEnum.Thunder);
		windowGlow.gameObject.SetActive(true);
		windowGlow.color = full;
		darknessSprite.color = middle;
		yield return new WaitForSeconds(0.1f);
		windowGlow.color = empty;
		darknessSprite.color = full;
		yield return new WaitForSeconds(0.1f);
		windowGlow.color = full;
		darknessSprite.color = middle;
		yield return new WaitForSeconds(0.1f);
		windowGlow.color = empty;
		darknessSprite.color = full;
		yield return new WaitForSeconds(0.1f);
		windowGlow.color = full;
		darknessSprite.color = middle;
		yield return new WaitForSeconds(0.1f);
		// Over 1.5 s the darkness rises from 0.5 back to 0.85 alpha while the glow fades to
		// transparent. The end values are then set exactly, because the last frame's percent can
		// pass 1.
		Vector4 darkDiff = (full - middle);
		Vector4 glowDiff = (empty - full);
		float fadeTime = 1.5f;
		float fadeTimer = 0;
		while(fadeTimer < fadeTime) {
			fadeTimer += Time.deltaTime;
			float percent = fadeTimer/fadeTime;
			darknessSprite.color = middle + (Color)(percent * darkDiff);
			windowGlow.color = full + (Color)(percent * glowDiff);
			yield return null;
		}
		darknessSprite.color = full;
		windowGlow.color = empty;
		yield return new WaitForSeconds(1);
		AudioController.instance.PlaySound((UnityEngine.Random.value < 0.5f)? SoundEnum.FootstepDungeon6 : SoundEnum.FootstepDungeon7);
		AudioController.instance.PlaySound(SoundEnum.FadingHum);
		theClown.StopClownMove();
		darkDiff = (empty - full);
		fadeTime = 1.5f;
		fadeTimer = 0;
		while(fadeTimer < fadeTime) {
			fadeTimer += Time.deltaTime;
			float percent = fadeTimer/fadeTime;
			darknessSprite.color = middle + (Color)(percent * darkDiff);
			yield return null;
		}
		darknessSprite.color = empty;
		darknessSprite.gameObject.SetActive(false);
		windowGlow.gameObject.SetActive(false);
		yield return null;
		StartCoroutine(WaitToLights());
	}

}

/*
 * Flies one meteor from the origin toward a random screen point while it grows and spins, then
 * explodes there. On arrival it hides the sprite, shakes the camera and spawns the explosion as a
 * child. It also shows a screen crack that starts fading after a second, and destroys itself five
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class MeteorAttackScript : MonoBehaviour {
	public GameObject explode;
	public tk2dSprite meteorSprite;
	
	public GameObject ScreenCrack;
	
	private float meteorTime; //Time the current meteor has been flying
	private float totalTime; //How long it'll take the current meteor to travel
	
	private float rockScale;
	
	private float scale;
	
	private float rockSpin;
	
	private float minDestinationX = -6.75f;
	private float maxDestinationX = 6.75f;
	private float destinationX;
	
	private float minDestinationY = -1.5f;
	private float maxDestinationY = 0.82f;
	private float destinationY;
	
	private MeteorState meteorState = MeteorState.Start;
	
	private bool exploded;
	
	private enum MeteorState {
		Start,
		Exploded,
		End
	}
	
	private float posX;
	private float posY;
	
	private void Start() {
		ScreenCrack.SetActive(false);
		
		destinationX = Random.Range(minDestinationX, maxDestinationX);
		destinationY = Random.Range(minDestinationY, maxDestinationY);

		transform.position = new Vector3(0f, 0f, 4.6f);
		transform.localScale = new Vector3(0f, 0f, 0f);

		ResetMeteorValues();
	}
	
	private void Update() {
		if (!exploded) {
			// Progress t = meteorTime³ / totalTime, which Mathf.Lerp clamps to 1. The meteor
			// therefore speeds up and arrives when meteorTime reaches the cube root of totalTime,
			// about 1.39 s for a totalTime of 2.7.
			posX = Mathf.Lerp(0f, destinationX, ((meteorTime * meteorTime * meteorTime) / totalTime));
			posY = Mathf.Lerp(0f, destinationY, ((meteorTime * meteorTime * meteorTime) / totalTime));
			
			scale = Mathf.Lerp(0f, 1f, ((meteorTime * meteorTime * meteorTime) / totalTime));
			
			meteorTime += Time.deltaTime;
			
			transform.localScale = new Vector3(scale * rockScale, scale * rockScale, 0f);
			
			transform.position = new Vector3(posX, posY, 4.6f);
			transform.Rotate(0f, 0f, rockSpin);
			
			// Exact equality works here: with t clamped to 1, a Lerp from 0 returns the
			// destination value exactly.
			if ((posX == destinationX) && (posY == destinationY)) {
				
				meteorSprite.color = new Color(meteorSprite.color.r,
				                               meteorSprite.color.g,
				                               meteorSprite.color.b,
				                               0f);
				
				Singleton<MainCameraScript>.instance.shakeCamera(0.5f, 0.03f);
				
				GameObject explodingAnim = (GameObject)Instantiate(explode);
				explodingAnim.transform.parent = transform;
				explodingAnim.transform.localPosition = Vector3.zero;
				
				meteorState = MeteorState.Exploded;
				
				ScreenCrack.SetActive(true);
				// Reparenting makes the crack a child, so it is destroyed together with the meteor
				// when DestroySoon runs.
				ScreenCrack.transform.parent = transform;
				StartCoroutine(FadeCrack(ScreenCrack));
				
				Invoke("DestroySoon", 5f);
				
				exploded = true;
			}
		}
	}
	
	private IEnumerator FadeCrack(GameObject gO) {
		yield return new WaitForSeconds(1f);
		GHTool.FadeTo(gO, 0f, 5f);
	}
	
	private void DestroySoon() {
		Destroy(gameObject);
	}
	
	private void ResetMeteorValues() {
		meteorTime = 0f; //Reset meteorTime for the new meteor
		totalTime = Random.Range(2f, 4f);
		// Integer Random.Range gives 40 to 129 degrees, negated half the time. rockSpin is an
		// integer from -10 to 9 degrees, added every frame in Update.
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Random.Range(40,130) * (Random.Range(0f, 1f) < 0.5f ? -1f : 1f)));
		rockScale = Random.Range(2.8f, 3.3f);
		rockSpin = Random.Range(-10,10);
	}
}

/*
 * Sends a randomly chosen sprite floating across the scene at random intervals. WaitToGeist waits
 * 5 to 20 seconds and starts Geist, which parks the sprite when it is done and starts WaitToGeist
 * again. Each trip runs from a random point on one side edge, between the two left or the two
 * right corner transforms, to a random point on the opposite edge. The sprite travels in a
 * straight line with a vertical sine wobble and a matching tilt.
 */
using System;
using System.Collections;
using UnityEngine;

public class Stage9Poltergeist : MonoBehaviour
{
	public Transform lowerLeft;

	public Transform upperLeft;

	public Transform lowerRight;

	public Transform upperRight;

	public tk2dSprite poltergeistObject;

	private void Start()
	{
		// Between trips the sprite is hidden by zero alpha and parked at (99, 99, 99).
		poltergeistObject.color = Vector4.zero;
		poltergeistObject.gameObject.transform.position = 99f * Vector3.one;
		StartCoroutine(WaitToGeist());
	}

	private IEnumerator WaitToGeist()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 20f));
		StartCoroutine(Geist());
	}

	private IEnumerator Geist()
	{
		bool goRight = UnityEngine.Random.value < 0.5f;
		// Integer Random.Range excludes its upper bound, so the suffix is 1 to 6.
		poltergeistObject.SetSprite("Stage9Poltegeist" + UnityEngine.Random.Range(1, 7));
		Vector3 startPosition;
		Vector3 difference;
		Vector3 endPosition;
		if (goRight)
		{
			difference = upperLeft.position - lowerLeft.position;
			startPosition = lowerLeft.position + UnityEngine.Random.value * difference;
			difference = upperRight.position - lowerRight.position;
			endPosition = lowerRight.position + UnityEngine.Random.value * difference;
		}
		else
		{
			difference = upperLeft.position - lowerLeft.position;
			endPosition = lowerLeft.position + UnityEngine.Random.value * difference;
			difference = upperRight.position - lowerRight.position;
			startPosition = lowerRight.position + UnityEngine.Random.value * difference;
		}
		Vector3 movement = endPosition - startPosition;
		float time = UnityEngine.Random.Range(2f, 4.5f);
		// This integer Range gives 1 or 2, so the path has one or two full sine waves, and the
		// tilt of up to 30 degrees follows the same wave.
		float sineCycles = UnityEngine.Random.Range(1, 3)*2 * (float)Math.PI;
		float sineMagnitude = UnityEngine.Random.Range(0.3f, 0.9f);
		float timer = 0;
		poltergeistObject.gameObject.transform.position = startPosition;
		// The sprite moves to the start while still invisible and appears half a second later.
		yield return new WaitForSeconds(0.5f);
		poltergeistObject.color = Color.white;
		while (timer < time)
		{
			timer += Time.deltaTime;
			float percent = timer / time;
			poltergeistObject.gameObject.transform.position = startPosition + percent * movement + Mathf.Sin(percent * sineCycles) * sineMagnitude * Vector3.up;
			poltergeistObject.gameObject.transform.rotation = Quaternion.Euler(Mathf.Sin(percent * sineCycles) * 30f * Vector3.forward);
			yield return null;
		}
		poltergeistObject.gameObject.transform.position = endPosition;
		poltergeistObject.color = Vector4.zero;
		yield return new WaitForSeconds(0.75f);
		poltergeistObject.gameObject.transform.position = 99f * Vector3.one;
		StartCoroutine(WaitToGeist());
	}
}

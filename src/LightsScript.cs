/*
 * Every deltaTime seconds, hides the last active light and shows one picked at random; picking the
 * same one again leaves it on.
 */
using System;
using UnityEngine;

public class LightsScript : MonoBehaviour
{

	public GameObject[] lights;
	GameObject currentLight;
	public float deltaTime = 1f;

	// Use this for initialization
	void Start ()
	{
		InvokeRepeating("SwitchLight", 0f, deltaTime);
	}

	void SwitchLight ()
	{
		if(currentLight != null)
			currentLight.SetActive(false);
		
		// The integer Range excludes lights.Length, so the index is always in bounds when the
		// array is not empty.
		currentLight = lights[UnityEngine.Random.Range(0, lights.Length)];
		currentLight.SetActive(true);
	}
}

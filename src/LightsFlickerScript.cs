/*
 * Makes a mesh go dark at random times. After waitTimeMin to waitTimeMax seconds it hides the mesh
 * for flickerTimeMin to flickerTimeMax seconds. If shouldSpark is set it spawns sparkPS at
 * sparkPosition, parented to this object, then shows the mesh and schedules the next flicker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightsFlickerScript : MonoBehaviour
{
	
	MeshRenderer meshComp;

	public Transform sparkPosition;
	public bool shouldSpark;
	public GameObject sparkPS;

	public float waitTimeMin = 0.2f;
	public float waitTimeMax = 10.0f;
	public float flickerTimeMin = 0.25f;
	public float flickerTimeMax = 0.5f;

	// Use this for initialization
	void Start ()
	{
		meshComp = GetComponent<MeshRenderer>();
		StartCoroutine("FlickerRandomly", UnityEngine.Random.Range(waitTimeMin, waitTimeMax));
	}

	IEnumerator FlickerRandomly(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		meshComp.enabled = false;

		yield return new WaitForSeconds(UnityEngine.Random.Range(flickerTimeMin, flickerTimeMax));

		if(shouldSpark)
		{
			GameObject go = Instantiate(sparkPS, sparkPosition.position, Quaternion.identity) as GameObject;
			go.transform.parent = transform;
		}

		meshComp.enabled = true;

		// The new coroutine starts as the old one ends, so only one flicker chain runs at a time.
		StartCoroutine("FlickerRandomly", UnityEngine.Random.Range(waitTimeMin, waitTimeMax));
	}
}

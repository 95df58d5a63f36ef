/*
 * Swings a set of stage lights back and forth between per-light minimum and maximum z rotations.
 * Every 60–89 seconds it flickers one random light's beam off for about ten seconds, then flickers
 * it back on. Awake limits numLights to the shortest of the four inspector arrays so every index
 * used stays in range. offLight records which beam is off, with -1 meaning none.
 */
using UnityEngine;
using System.Collections;

public class TheaterLightsScript : MonoBehaviour 
{
	//to make it simpler, we are going to use one transform/script for a set of left/right lights
	public GameObject[] theaterLights;
	public GameObject[] theaterLightsBeam;
	public float[] theaterLightsMinRotationAngle;
	public float[] theaterLightsMaxRotationAngle;

	Quaternion[] theaterLightsMinRotation;
	Quaternion[] theaterLightsMaxRotation;
	int numLights;
	float timer;
	float moveTime = 0.4f;
	bool goingUp = true;
	int offLight = -1;

	void Awake()
	{
		//make sure there are no index out of range
		numLights = Mathf.Min(Mathf.Min(theaterLights.Length, theaterLightsBeam.Length), Mathf.Min(theaterLightsMinRotationAngle.Length, theaterLightsMaxRotationAngle.Length));
		// The angles are converted to quaternions once here, so Update only has to slerp.
		theaterLightsMinRotation = new Quaternion[numLights];
		theaterLightsMaxRotation = new Quaternion[numLights];

		for (int i = 0; i < numLights; i++)
		{
			theaterLightsMinRotation[i] = Quaternion.Euler(0.0f, 0.0f, theaterLightsMinRotationAngle[i]);
			theaterLightsMaxRotation[i] = Quaternion.Euler(0.0f, 0.0f, theaterLightsMaxRotationAngle[i]);
		}

		StartCoroutine(LightOnOffLoop());
	}

	void Update () 
	{
		// The direction flips to down once the blend passes 1 and to up once it drops below 0, so
		// the blend bounces between roughly 0 and 1. With moveTime 0.4, timer must reach 2.5 for a
		// full sweep, which takes 2.5 seconds.
		if((timer * moveTime) > 1.0f)
		{
			goingUp = false;
			timer -= Time.deltaTime;
		}
		else if ((timer * moveTime) < 0.0f)
		{
			goingUp = true;
			timer += Time.deltaTime;
		}
		else if (!goingUp)
		{
			//going down
			timer -= Time.deltaTime;
		}
		else
		{
			//going up
			timer += Time.deltaTime;
		}
		
		float nextSlerp = timer * moveTime;
		
		for (int i = 0; i < numLights; i++)
		{
			// Slerp clamps its blend to 0..1, so a small overshoot past either end holds the light
			// at its limit for that frame.
			theaterLights[i].transform.localRotation = Quaternion.Slerp(theaterLightsMinRotation[i], theaterLightsMaxRotation[i], nextSlerp);
		}
	}
	
	IEnumerator LightOnOffLoop()
	{
		while(true)
		{
			// The integer Random.Range excludes 90, so the gap between outages is 60 to 89
			// seconds.
			yield return new WaitForSeconds(Random.Range(60, 90));
			StartCoroutine(TurnLightOff());
		}
	}
	
	IEnumerator TurnLightOff()
	{
		// The -1 check keeps a second outage from starting while a beam is already off.
		if (offLight == -1)
		{
			offLight = Random.Range(0, numLights);
			
			theaterLightsBeam[offLight].SetActive(false);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(false);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(false);
			yield return new WaitForSeconds(10f);
			StartCoroutine(TurnLightOn());
		}
	}
	
	IEnumerator TurnLightOn()
	{
		if (offLight != -1)
		{
			theaterLightsBeam[offLight].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(false);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(true);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(false);
			yield return new WaitForSeconds(0.1f);
			theaterLightsBeam[offLight].SetActive(true);
		}
		
		// Resetting offLight to -1 lets the next outage pick any light again.
		offLight = -1;
	}
}

/*
 * Sways an object back and forth about z, with an integer amplitude of 7–9 degrees and a swing
 * time of 3 or 4 seconds, because the integer Random.Range excludes its maximum.
 */
using UnityEngine;

public class FlowerScript : MonoBehaviour 
{
	float rndDuration;
	float rndDegrees;

	bool goingRight;
	bool firstPass = true;

	void Start()
	{
		goingRight = true;
		if(Random.value > 0.5f)
		{
			goingRight = false;
		}

		rndDegrees = Random.Range(7, 10);
		rndDuration = Random.Range(3, 5);

		InvokeRepeating("Flow", 0.0f, rndDuration);
	}

	void Flow()
	{
		goingRight = !goingRight;
		Vector3 originalRotation = transform.rotation.eulerAngles;
		Vector3 newRotation =  originalRotation;

		// The first swing goes rndDegrees from rest to one side, and later swings cover twice
		// that, from one extreme to the other (for example 8, then ±16). Each rotation lasts
		// exactly one repeat interval.
		if (firstPass)
		{
			if (goingRight)
			{
				newRotation.z -= rndDegrees;
			}
			else
			{
				newRotation.z += rndDegrees;
			}

			firstPass = false;
		}
		else
		{
			if (goingRight)
			{
				newRotation.z -= (rndDegrees*2.0f);
			}
			else
			{
				newRotation.z += (rndDegrees*2.0f);
			}
		}
		 
		GHTool.Rotate (gameObject, originalRotation, newRotation, rndDuration);
	}
}

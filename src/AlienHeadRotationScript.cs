using System;
using UnityEngine;

/// <summary>
/// Sways 10 to 19 degrees each way with a period of about 6.3 seconds; a random 0 to 49 second
/// phase offset keeps heads out of step.
/// </summary>
public class AlienHeadRotationScript : MonoBehaviour
{
	float animDelay;
	float animSpeed;

	// Use this for initialization
	void Start ()
	{
		animDelay = UnityEngine.Random.Range(0, 50);
		animSpeed = UnityEngine.Random.Range(10, 20);
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin((Time.time + animDelay) * 1) * animSpeed));
	}
}

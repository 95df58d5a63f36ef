/*
 * Turns the object by degree about Y every travelTime seconds; each turn also takes travelTime, so
 * the turns run back to back.
 */
using UnityEngine;

public class DiceScript : MonoBehaviour
{
	public float degree = 10f;
	public float travelTime = 1f;


	// Use this for initialization
	void Start ()
	{
		InvokeRepeating("RotateDiceJoint", 0, travelTime);
	}

	void RotateDiceJoint()
	{
		GHTool.RotateBy(gameObject, new Vector3(0, degree, 0), travelTime);
	}
}

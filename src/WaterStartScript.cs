/*
 * Half a second after the stage starts, tells the water volume to move its water in.
 */
using UnityEngine;
using System.Collections;

public class WaterStartScript : MonoBehaviour
{
	public WaterVolumeScript waterVolume;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine ("MoveWaterInSoon");
	}
	
	IEnumerator MoveWaterInSoon ()
	{
		yield return new WaitForSeconds (0.5f);
		waterVolume.MoveWaterIn ();
	}
}

/*
 * Runs a touchable hive that releases one waiting bee every 20 seconds from its bees list. On each
 * new touch, if it is not already shaking, it wobbles about its z axis and sends one flying bee to
 * attack. The bees also read this same list to steer apart from each other, so the list is shared
 * flock state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeeHiveScript : MonoBehaviour 
{
	public List<BeeScript> bees = new List<BeeScript>();

	TouchableObject toucher;
	bool isShaking;
	
	void Start () 
	{
		isShaking = false;
		toucher = GetComponent<TouchableObject>();
		if (toucher)
		{
			toucher.touchEventDelegate += Touched;
		}

		// The first spawn fires with zero delay, then repeats every 20 seconds; if no bee is
		// Waiting the call does nothing.
		InvokeRepeating("SpawnBee", 0.0f, 20.0f);
	}
	
	void Destroy()
	{
		if (toucher)
		{
			toucher.touchEventDelegate -= Touched;
		}

		StopCoroutine("Shake");
	}
	
	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		// Because of the isShaking guard, touches during the 0.9-second wobble neither restart it
		// nor send another attacker.
		if (iTouchType == TouchType.Began && !isShaking)
		{
			StartCoroutine("Shake");
			BeeAttack();
		}
	}
	
	/// <summary>
	/// The z steps are +5, -10, +10, -10, +10, -5 degrees, which sum to zero, so the hive ends at
	/// its starting angle. Each wait matches its rotation's duration so the rotations never
	/// overlap.
	/// </summary>
	IEnumerator Shake()
	{
		isShaking = true;

		Vector3 origin = transform.rotation.eulerAngles;
		Vector3 destination = origin;
		destination.z += 5;
		GHTool.Rotate (gameObject, origin, destination, 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		origin = destination;
		destination.z -= 10;
		GHTool.Rotate (gameObject, origin, destination, 0.2f);
		yield return new WaitForSeconds(0.2f);
		
		origin = destination;
		destination.z += 10;
		GHTool.Rotate (gameObject, origin, destination, 0.2f);
		yield return new WaitForSeconds(0.2f);
		
		origin = destination;
		destination.z -= 10;
		GHTool.Rotate (gameObject, origin, destination, 0.2f);
		yield return new WaitForSeconds(0.2f);
		
		origin = destination;
		destination.z += 10;
		GHTool.Rotate (gameObject, origin, destination, 0.2f);
		yield return new WaitForSeconds(0.2f);
		
		origin = destination;
		destination.z -= 5;
		GHTool.Rotate (gameObject, origin, destination, 0.1f);
		yield return new WaitForSeconds(0.1f);

		isShaking = false;
	}
	
	void SpawnBee()
	{
		bool spawned = false;
		
		// Only the first Waiting bee in list order is spawned; the flag skips every later match.
		foreach (BeeScript b in bees)
		{
			if (!spawned && b.state == BeeScript.BeeState.Waiting)
			{
				b.Spawn();
				spawned = true;
			}
		}
	}

	void BeeAttack()
	{
		bool attack = false;
		foreach (BeeScript b in bees)
		{
			if (!attack && b.state == BeeScript.BeeState.Flying)
			{
				b.Attack();
				attack = true;
			}
		}
	}
}

/*
 * Controls a set of FloorLight meshes. Lights with a box collider switch on while a body part
 * touches them. Every half second a coroutine redraws the others by mode, either alternating odd
 * and even lights or choosing each at random. Start hooks each light's events and sets
 * RandomLights before the loop begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorLightsScript : MonoBehaviour
{
	public enum FloorMode
	{
		None,
		EverySecondLight,
		RandomLights
	}

	FloorMode mode = FloorMode.None;

	public FloorLight[] allLights;

	bool ignoreBossCollisions = false;

	// Use this for initialization
	void Start ()
	{
		for( int i=0; i<allLights.Length; i++ )
		{
			allLights[i].OnBossTouch += OnFloorLightCollideBoss;
			allLights[i].OnBossLeave += OnFloorLightLeaveBoss;
		}
        mode = FloorMode.RandomLights;
		StartCoroutine("AlternateLights");
	}

	void OnFloorLightCollideBoss ( FloorLight light )
	{
		if( !ignoreBossCollisions )
			light.meshRend.enabled = true;
	}

	void OnFloorLightLeaveBoss ( FloorLight light )
	{
		if( !ignoreBossCollisions )
			light.meshRend.enabled = false;
	}

	IEnumerator AlternateLights()
	{
		int changeCount = 0;
		while( true )
		{
			yield return new WaitForSeconds( 0.5f );

			for( int i=0; i < allLights.Length; i++ )
			{
				// Boss-touchable lights are left to the touch handlers unless ignoreBossCollisions
				// is set.
				if( !allLights[i].isBossCollidable || ignoreBossCollisions )
				{					
					// When changeCount is even, odd indexes light (1, 3, …); when it is odd, even
					// indexes light (0, 2, …).
					if( mode == FloorMode.EverySecondLight)
						allLights[i].meshRend.enabled = ( changeCount%2 == 0 ) ? (i+1)%2==0 : i%2==0;
					else if( mode == FloorMode.RandomLights )
						allLights[i].meshRend.enabled = ( UnityEngine.Random.value > 0.5f );
				}
			}
			

			changeCount++;
		}
	}
		
}

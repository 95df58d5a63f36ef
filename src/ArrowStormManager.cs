/*
 * Drops arrows from above the touch point. A release fires one arrow and then clickArrows more at
 * half-second gaps. A held, moving touch fires single arrows at the auto-fire rate once
 * autoFireTimer, set when the touch starts, has run out. Each arrow spawns at height 10 near the
 * touch x and is launched downward with a small sideways tilt.
 */
using UnityEngine;
using System.Collections;

public class ArrowStormManager : WeaponManager 
{
	public 	int[] clickArrows;
	
	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		//send multiple arrows
		bool shootMultiple = false;
		bool isAutoFire = false;
		
		if (touchType == TouchType.Began)
		{
			autoFireTimer = coolDownInitialAutoFire;
		}
		else if (touchType == TouchType.Moved)
		{
			if (canAutoFire && autoFireTimer <= 0)
			{
				shootMultiple = true;
				isAutoFire = true;
			}
		}
		else if (touchType == TouchType.Ended &&
			canSingleFire)
		{
			shootMultiple = true;
		}
		
		// Both paths share coolDownTimer; which path fired decides whether the auto-fire or the
		// click cooldown is used.
		if (shootMultiple && coolDownTimer <= 0)
		{
			//reset the cooldown timer
			coolDownTimer = isAutoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
		
			Vector3 launchVector = Vector3.down;
			launchVector.x += Random.Range(-0.1F, 0.1F);
			
			Quaternion rotation = Quaternion.identity; 
			
			Vector3 newPosition = position;
			// Spawn height is fixed at 10 whatever the touch y; only x follows the touch, within
			// one unit.
			newPosition.y = 10;
			newPosition.x += Random.Range(-1f, 1f);
		
			WeaponScript weapon = CreateWeapon(newPosition, rotation);
			
			if (weapon != null)
			{
				Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
				
				if (weaponRigidbody != null)
				{
					Vector3 launchVectorForce = launchVector * launchForceMultiplier;
					
					// Launch force never falls below minimumLaunchForce. With a multiplier of 5
					// and a vector of length about 1, a minimum of 8 raises it to length 8 in the
					// same direction.
					launchVectorForce = launchVectorForce.magnitude < minimumLaunchForce ? 
						launchVectorForce.normalized * minimumLaunchForce : launchVectorForce;
					
					weaponRigidbody.AddForce(launchVectorForce, ForceMode.VelocityChange);
				}
			}
			
			if (!isAutoFire)
			{
				// Only releases queue the extra arrows, and all of them use this same touch
				// position.
				StartCoroutine("FireMoreArrows", position);
			}
		}
	}
	
	// Only on Ended can be doubled
	IEnumerator FireMoreArrows(Vector3 position)
	{
		for (int i = 0; i < clickArrows[weaponLevel]; i++)
		{
			yield return new WaitForSeconds(0.5f);
			
			Vector3 launchVector = Vector3.down;
			
			// The spread is wider than for the first arrow: the x tilt is within ±0.3 instead of
			// ±0.1.
			launchVector.x += UnityEngine.Random.Range(-0.3F, 0.3F);
			
			Quaternion rotation = Quaternion.identity; 
			
			Vector3 newPosition = position;
			
			newPosition.y = 10;
			
			newPosition.x += UnityEngine.Random.Range(-1f, 1f);
		
			WeaponScript weapon = CreateWeapon(newPosition, rotation);
			
			if (weapon != null)
			{
				Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
				
				if (weaponRigidbody != null)
				{
					Vector3 launchVectorForce = launchVector * launchForceMultiplier;
					
					launchVectorForce = launchVectorForce.magnitude < minimumLaunchForce ? 
						launchVectorForce.normalized * minimumLaunchForce : launchVectorForce;
					
					weaponRigidbody.AddForce(launchVectorForce, ForceMode.VelocityChange);
				}
			}
		}
	}
}

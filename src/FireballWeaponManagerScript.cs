/*
 * Turns touch phases into fireball launches. A press arms the auto-fire delay, a drag can
 * auto-fire once that delay has run out, and a release fires a single shot. A shot goes out only
 * after the shared cooldown has elapsed. It spawns a weapon at the touch point, marks fast swipes
 * as thrown, resets the cooldown by fire mode and level, and pushes the weapon along the swipe
 * velocity.
 */
using UnityEngine;

public class FireballWeaponManagerScript : WeaponManager
{
	#region implemented abstract members of WeaponManager

	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		bool shouldFireWeapon = false;
		bool isAutoFire = false;

		if (touchType == TouchType.Began)
		{		
			autoFireTimer = coolDownInitialAutoFire;
		}
		else if (touchType == TouchType.Moved)
		{
			if (canAutoFire && (autoFireTimer <= 0))
			{
				shouldFireWeapon = true;
				isAutoFire = true;
			}
		}
		else if (touchType == TouchType.Ended)
		{
			if (canSingleFire)
			{
				shouldFireWeapon = true;
			}
		}

		if (shouldFireWeapon)
		{
			if (coolDownTimer <= 0)
			{
				Vector3 launchVector = TouchController.instance.GetTouchVelocity(touchIndex);

				// Under auto aim, a slow swipe is replaced by a unit vector toward the nearest
				// boss head; with no boss the raw velocity stays.
				if (autoAim && (launchVector.magnitude <= AUTO_AIM_THRESHOLD))
				{
					BossScript closeestBoss = BossController.instance.GetClosestBoss(position);
					if (closeestBoss != null)
					{
						launchVector = (closeestBoss.head.transform.position - position).normalized;
					}
				}

				Quaternion rotation = Quaternion.identity;
				if (autoAim)
				{
					// Zeroing the x and y components keeps only a turn about the screen's z axis.
					rotation = Quaternion.LookRotation(launchVector, Vector3.back);
					rotation.x = 0;
					rotation.y = 0;
				}

				WeaponScript weapon = CreateWeapon(position, rotation);
				if (weapon != null)
				{					
					Debug.Log("Velocity: " + launchVector.magnitude);
					// This is checked before the force multiplier, so an auto-aimed unit vector
					// (magnitude 1) never counts as thrown; the cast requires the spawned weapon
					// to be a FireballWeaponScript.
					if (launchVector.magnitude > 5)
					{
						FireballWeaponScript fireball = (FireballWeaponScript)weapon;
						fireball.Throw();
					}

					if (isAutoFire)
					{
						coolDownTimer = coolDownAutoFire[weaponLevel];
					}
					else
					{
						coolDownTimer = coolDownClick[weaponLevel];
					}

					//prevent dragging after creating melee weapon
					DraggableObject melee = weapon.GetComponentInChildren<DraggableObject>();
					if(melee != null)
					{
						melee.SetDraggable(false, 0);
						melee.SetDraggable(true, disableDragOnCreateTime);
					}

					Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
					if (weaponRigidbody != null)
					{
						launchVector *= launchForceMultiplier;
						// Weak launches are raised to the minimum along the same direction, e.g. a
						// scaled magnitude of 2 with a minimum of 6 becomes 6.
						launchVector = (launchVector.magnitude < minimumLaunchForce) ? launchVector.normalized*minimumLaunchForce : launchVector;

						weaponRigidbody.AddForce(launchVector, ForceMode.VelocityChange);

						if ((torqueOnLaunchMax != 0) || (torqueOnLaunchMin != 0)) 
						{
							weaponRigidbody.AddTorque(0,0,Random.Range(torqueOnLaunchMin, torqueOnLaunchMax), ForceMode.VelocityChange);
						}
					}
				}
			}
		}
	}
	#endregion


}

/*
 * Fires a row of touch-spawned weapons instead of one. Began restarts the auto-fire delay, Moved
 * fires once that delay and the cooldown have run out, and Ended fires a single shot. Each shot
 * spawns countToSpawn[weaponLevel] weapons along a line turned by the aim rotation. Each weapon
 * briefly cannot be dragged and is pushed by the touch velocity.
 */
using UnityEngine;

/// <summary>
/// another extension of the weapon manager class
/// it spawns several touch controlled weapons at once,
/// lined up side by side around the touch position.
/// </summary>
public class SpawnMultiWeaponManager : WeaponManager
{
    /// <summary>
    /// Indexed by weaponLevel, so it needs an entry for every level in use.
    /// </summary>
    public int[] countToSpawn = { 3, 3 };   // 0, 1

    public override void TouchAction(TouchableObject touchedObject, int touchIndex,
        TouchType touchType, Vector3 position)
    {
        bool createWeapon = false;

        bool autoFire = false;

        if (touchType == TouchType.Began)
        {
            autoFireTimer = coolDownInitialAutoFire;
        }
        else if (touchType == TouchType.Moved)
        {
            if (canAutoFire && autoFireTimer <= 0)
            {
                createWeapon = true;
                autoFire = true;
            }
        }
        else if (touchType == TouchType.Ended)
        {
            if (canSingleFire)
                createWeapon = true;
        }

		if (createWeapon && coolDownTimer <= 0)
		{
			Vector3 touchVelocity = TouchController.instance.GetTouchVelocity(touchIndex);

	        // Auto-aim only redirects slow touches toward the nearest boss's head; a fast swipe
	        // keeps its own direction.
	        if (autoAim && touchVelocity.magnitude <= AUTO_AIM_THRESHOLD)
	        {
	            BossScript bossToBeTargeted = BossController.instance.GetClosestBoss(position);

	            if (bossToBeTargeted != null)
	                touchVelocity = (bossToBeTargeted.head.transform.position - position).normalized;
	        }


	        Quaternion weaponRotation = Quaternion.identity;

	        if (autoAim)
	        {
	            weaponRotation = Quaternion.LookRotation(touchVelocity, Vector3.back);
	            // Zeroing x and y keeps only the z and w parts, so the spawned weapons only turn
	            // in the screen plane.
	            weaponRotation.x = 0;
	            weaponRotation.y = 0;
	        }


            for(int i = 0; i < countToSpawn[weaponLevel]; i++)
            {
                // With a count of 3, x is -1.5, -0.5 and 0.5, so the weapons sit at -0.75, -0.25
                // and 0.25 units along the rotated up axis from the touch.
                float x = (float)i - (float)countToSpawn[weaponLevel] / 2f;

                WeaponScript weapon = CreateWeapon(position + x * 0.5f * (weaponRotation * Vector3.up), weaponRotation);

	            if (weapon != null)
	            {
	                // Every successful spawn writes the same cooldown, so it is set once per
	                // volley in effect.
	                coolDownTimer = autoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];

	                DraggableObject draggableWeapon = weapon.GetComponentInChildren<DraggableObject>();

	                if (draggableWeapon != null)
	                {
	                    // Turns dragging off first, then passes disableDragOnCreateTime to the
	                    // re-enable call.
	                    draggableWeapon.SetDraggable(false, 0);
	                    draggableWeapon.SetDraggable(true, disableDragOnCreateTime);
	                }

	                Rigidbody weaponBody = weapon.GetComponent<Rigidbody>();

	                if (weaponBody != null)
	                {
						Vector3 weaponVelocity = touchVelocity * launchForceMultiplier;
	                    // Slow launches are raised to minimumLaunchForce in the same direction. A
	                    // zero touch velocity normalizes to zero, so it stays zero.
	                    weaponVelocity = (weaponVelocity.magnitude < minimumLaunchForce) ? 
	                    	weaponVelocity.normalized * minimumLaunchForce  : weaponVelocity;
	                    weaponBody.AddForce(weaponVelocity, ForceMode.VelocityChange);
	                }
	            }	
			}
        }
    }
}

/*
 * Launches fireworks from just off screen and counts how many in a row climb past the top of the
 * view. Start caches the camera's visible area as bounds. TouchAction applies the usual press,
 * drag and release firing rules and cooldowns, but walks the spawn point backward out of those
 * bounds. CreateWeapon links each firework back here, and the fireworks report through
 * SetPassedCeiling, which rewards a streak with sparks on the boss and objective progress.
 */
using UnityEngine;

public class FireworksWeaponManagerScript : WeaponManager
{
	private float cameraHeight;
	private float cameraWidth;
	private Bounds cameraBounds;

    public GameObject sparksPS;
    public AudioClip   sparkleSound;
    int numHits;
    int numHitsRequired = 5;


	#region Unity Lifecycle

	protected virtual void Start ()
	{
		cameraHeight = Camera.main.orthographicSize * 2.0f;
		// Width and height are full view sizes, since orthographicSize is half the height; the
		// depth of 250 is centered on the camera, and Bounds.Contains checks it too.
		cameraWidth = Camera.main.aspect * cameraHeight;
		// The size puts width on x and height on y.
		cameraBounds = new Bounds(Camera.main.transform.position, new Vector3(cameraWidth, cameraHeight, 250));
	}

	#endregion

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
					rotation = Quaternion.LookRotation(launchVector, Vector3.back);
					rotation.x = 0;
					rotation.y = 0;
				}
				
				// Steps from the touch point opposite the launch direction in 0.2 unit steps until
				// it leaves the camera bounds, so the firework enters from the screen edge behind
				// the swipe. For an upward swipe from the center, each step adds (0,-0.2,0) until
				// the point is below the bottom edge. A zero launch vector normalizes to zero, and
				// the firework then spawns at the touch.
				Vector3 spawnVelocity = launchVector .normalized * -0.2f;

                Vector3 spawnPos = position;

				while (spawnVelocity != Vector3.zero && cameraBounds.Contains(spawnPos))
				{
								spawnPos = spawnPos + spawnVelocity;
				}

				WeaponScript weapon = CreateWeapon(spawnPos, rotation );

				if (weapon != null)
				{			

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
					if (melee != null)
					{
						melee.SetDraggable(false, 0);
						melee.SetDraggable(true, disableDragOnCreateTime);
					}
										
					Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
					if (weaponRigidbody != null)
					{
						launchVector *= launchForceMultiplier;
						launchVector = (launchVector.magnitude < minimumLaunchForce) ? launchVector.normalized * minimumLaunchForce : launchVector; 
						weaponRigidbody.AddForce(launchVector, ForceMode.VelocityChange);
					}

				}
			}
		}
	}

    public override WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation)
    {
        
        WeaponScript weaponScript = base.CreateWeapon(spawnPos, rotation);
        if (weaponScript != null)
        {
            FireworksWeaponScript fireworksWeaponScript = weaponScript.GetComponent<FireworksWeaponScript>();
            if(fireworksWeaponScript != null)
            {
                // The link lets the firework report its ceiling result back to this manager.
                fireworksWeaponScript.SetManager(this);
            }
        }
        return weaponScript;
    }

    /// <summary>
    /// A true result adds to the streak and a false one clears it. With numHitsRequired at 5, the
    /// fifth consecutive crossing spawns sparks parented to the local boss body and plays the
    /// sound. It then adds objective progress and restarts the count at zero; the progress is added
    /// even when there is no boss.
    /// </summary>
    public void SetPassedCeiling(bool passedCeiling)
    {
        if (passedCeiling)
        {
            numHits++;

            if (numHits >= numHitsRequired)
            {
                numHits = 0;
                BossScript boss = BossController.instance.GetLocalBoss();
                if (boss != null)
                {
                    GameObject    ps  = StageController.instance.CreateManagedPS(sparksPS,Vector3.zero, Quaternion.identity);
                    if (ps != null)
                    {
                        AudioController.instance.PlaySound(sparkleSound,null);
                        ps.transform.parent = boss.body.transform;
                        ps.transform.localPosition = new Vector3(0, 0, -0.5f);
                    }
                }
                ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objFireworks,1);
            }
        }
        else
        {
            numHits = 0;
        }
    }
	#endregion


}

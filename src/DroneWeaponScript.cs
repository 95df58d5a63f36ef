/*
 * Flies a drone across the upper part of the screen on a randomized, gently bobbing path while it
 * carries a randomly chosen package weapon, and releases that package once the drone passes the x
 * position where it was spawned. InitWeapon sets the path, the timing and the held package. Update
 * then moves the drone, calls DropPackage at most once, and destroys the drone after its flight
 * time. AttachPackage and DropPackage switch the package's weapon script, physics and collider off
 * and back on around parenting. A gun bullet entering the trigger calls ShootDown, which ends the
 * scripted flight, hands the drone to physics and extends its lifetime.
 */
using UnityEngine;

public class DroneWeaponScript : WeaponScript 
{

	//////////////////////////////////////////////////////////////////////////////
    // INSPECTOR SETTINGS
    //////////////////////////////////////////////////////////////////////////////

    public GameObject[] allPackages;



    //////////////////////////////////////////////////////////////////////////////
    // Private
    //////////////////////////////////////////////////////////////////////////////

    protected GameObject package;

    // Movement things
    protected int direction = 1;
    /// <summary>
    /// Path endpoints from InitWeapon; Update lerps between them over duration seconds.
    /// </summary>
    protected Vector3 startPos;
    protected Vector3 endPos;
    protected float startTime;
    /// <summary>
    /// Update destroys the drone once Time.time passes endTime; ShootDown pushes this to five
    /// seconds after the hit.
    /// </summary>
    protected float endTime;
    protected float duration;
    protected float sinAmp;
    /// <summary>
    /// Multiplies Time.time inside Mathf.Sin, so larger values bob faster; sinAmp sets the height
    /// of the bob.
    /// </summary>
    protected float sinPeriod;

    // drop things
    protected float dropX;
    /// <summary>
    /// Keeps the drop check in Update from calling DropPackage more than once per flight.
    /// </summary>
    protected bool packageDropped;

    /// <summary>
    /// Set by ShootDown; while true, Update skips both the scripted motion and the drop check.
    /// </summary>
    private bool shotDown;

    
	public override void InitWeapon(int weaponLevel)
	{
        base.InitWeapon(weaponLevel);
        startTime = Time.time;
        duration = Random.Range(2.5f, 3.0f);
        sinAmp = Random.Range(0.1f, 0.2f);
        sinPeriod = Random.Range(4f, 6f);
        direction = Random.value < 0.5f ? 1 : -1;

        // The spawn x becomes the drop point; the drone itself is only moved to startPos at the
        // end of this method.
        dropX = transform.position.x;
        packageDropped = false;

        endTime = startTime + duration;
        shotDown = false;
        // Kinematic, so the scripted path in Update moves the body rather than gravity or
        // collisions.
        GetComponent<Rigidbody>().isKinematic = true;

        // Start and End
        startPos = Camera.main.transform.position;
        // Puts the start just past the camera edge on the side opposite the flight direction; with
        // orthographicSize 5 and aspect 1.6 the offset is 5*1.6+2 = 10 units, so direction 1
        // starts at camera x - 10.
        startPos.x += (Camera.main.orthographicSize * Camera.main.aspect + 2) * -direction;
        startPos.y = Camera.main.orthographicSize * Random.Range(0.5f, 0.7f);
        startPos.z = transform.position.z;
        endPos = startPos;
        // Mirrors the start around world x = 0, so the drone ends off-screen on the other side
        // when the camera sits at x = 0.
        endPos.x *= -1;

        package = Instantiate(allPackages[Random.Range(0, allPackages.Length)], GHConst.POS_OFF_SCREEN, Quaternion.identity) as GameObject;
        // The package is created off-screen and only appears once it is parented under the drone.
        AttachPackage(package);

        transform.position = startPos;
	}

    protected override void Update()
    {
        base.Update();

        if(!shotDown)
        {
            // Sin Motion
            Vector3 enemyMove = Vector3.Lerp(startPos, endPos, (Time.time - startTime) / duration);
            enemyMove.y += Mathf.Sin(Time.time * sinPeriod) * sinAmp;
            transform.position = enemyMove;

            // Package Drop
            if (!packageDropped)
            {
                // Flying right the drop fires once x reaches dropX from below; flying left, once
                // it reaches it from above.
                if (direction > 0)
                {
                    if (transform.position.x >= dropX)
                    {
                        DropPackage();
                    }
                }
                else
                {
                    if (transform.position.x <= dropX)
                    {
                        DropPackage();
                    }
                }
            }
        }

        // Check Fly Time
        if (Time.time > endTime)
        {
            // Runs even after ShootDown, so the falling drone is removed when the extended endTime
            // passes.
            DestroyWeapon();
        }
    }

    protected void AttachPackage(GameObject package)
    {
        if (package == null)
        {
            return;
        }

        // Disable Weapon
        WeaponScript weaponScript = package.GetComponent<WeaponScript>();
        if (weaponScript != null)
        {
            weaponScript.enabled = false;
            // The package script stays disabled while carried but is initialised now at the
            // drone's level, so it is ready when DropPackage enables it.
            weaponScript.InitWeapon(weaponLevel);
        }

        // Disable Physics
        Rigidbody body = package.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.detectCollisions = false;
            // Kinematic with collisions off, so the carried package rides its parent instead of
            // falling or hitting anything.
            body.isKinematic = true;
        }
        Collider col = package.GetComponent<Collider>();
        if(col != null)
        {
            col.enabled = false;
        }

        // Attach to Drone
        package.transform.parent = transform;
        package.transform.localPosition = new Vector3(0, -0.2f, 0.1f);
        packageDropped = false;
    }

    protected void DropPackage()
    {
        if (package == null)
        {
            return;
        }

        // Enable Weapon
        WeaponScript weaponScript = package.GetComponent<WeaponScript>();
        if (weaponScript != null)
        {
            weaponScript.enabled = true;
        }

        // Enable Physics
        Rigidbody body = package.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.detectCollisions = true;
            body.isKinematic = false;
        }
        Collider col = package.GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = true;
        }

        // Detach from Drone
        package.transform.parent = null;
        packageDropped = true;
    }

	protected void OnTriggerEnter(Collider iCollider)
    {
        // The shotDown check means objective progress and the sound happen once per drone.
        if (!shotDown &&
            (iCollider.GetComponent<GunWeaponScript>() != null || 
            iCollider.GetComponent<FPSGunWeaponScript>() != null))
        {
            ShootDown();
        }
    }

    public void ShootDown()
    {
        Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objDroneShot, 1);
        endTime = Time.time + 5;
        Rigidbody body = GetComponent<Rigidbody>();
        // Non-kinematic, so gravity and the torque below take over; a package not yet dropped is
        // still parented and falls with the drone.
        body.isKinematic = false;
        body.AddTorque(0f,0f,100f);
        shotDown = true;
        AudioController.instance.PlaySound(SoundEnum.Impact17);
    }
}

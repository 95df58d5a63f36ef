using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wall-mounted turret that aims at the boss head while firing and shoots pooled bullets at a rate
/// of fireSpeed per second.
/// </summary>
public class WallWeaponScript : MonoBehaviour {
	
    public Transform muzzle;
    public Transform midPoint;
    public GameObject weaponPrefab; //gets fired from the wall
    public GameObject shotPSPrefab;
    public BigJoeController bigJoe;

    private bool isLeftSide = false;
    private bool firingAtBoss = false;
    
    //For firing
    public float rotationThreshold = 1.0f; //stops wall from constatnly adjusting weapon dir for finer movement
    public float fireSpeed = 1.0f;
    private BossScript currentBoss;
    private float weaponZ = 2.98f;

    //Recycle
    private Queue<RecycleObject> recycleQueue = new Queue<RecycleObject>();
    private List<WeaponScript> allBullets = new List<WeaponScript>();

//________________________________________________________________________________________
    void Start()
    {
    }

    /// <summary>
    /// Bullets are not parented to this weapon, so they are destroyed explicitly along with it.
    /// </summary>
    void OnDestroy ()
    {
        foreach (WeaponScript bullet in allBullets) {
            if (bullet != null) {
                Destroy(bullet.gameObject);
            }
        }
    }
//________________________________________________________________________________________
    void Update () 
    {
        float rotateAngle = 0.0f;
        if (firingAtBoss)
        {
            if (currentBoss == null)
            {
                // Cached on the first firing frame; there is no null check if no local boss
                // exists.
                currentBoss = Singleton<BossController>.instance.GetLocalBoss();
            }

            Vector3 dirBossToWall = currentBoss.head.transform.position - transform.position;
            if (dirBossToWall.sqrMagnitude > rotationThreshold) { //just check how close the weapon is to the boss
                rotateAngle = Mathf.Atan2(dirBossToWall.y, dirBossToWall.x) * Mathf.Rad2Deg;
                // The right weapon is mirrored by Init, so its angle is shifted by 180 degrees to
                // point the barrel toward the boss.
                rotateAngle -= (isLeftSide ? 0.0f : 180.0f); //angle is off depending on left or right side

                //don't let weapon aim at boss's body if possible
                if ((!isLeftSide) && (currentBoss.head.transform.position.y > 0.0f) && (rotateAngle < -35.0f)) {
                    rotateAngle = -35.0f;
                }else if ((isLeftSide) && (currentBoss.head.transform.position.y > 0.0f) && (rotateAngle > 35.0f)) {
                    rotateAngle = 35.0f;
                }

                //rotate weapon towards thhe boss
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(rotateAngle, Vector3.forward),10 * Time.deltaTime);
            }
        }
        else //go back to forward direction
        {
            // rotateAngle is still 0 here, so the weapon eases back to its rest rotation.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(rotateAngle, Vector3.forward),10 * Time.deltaTime);
        }
    }
//_________________________________________________________________________________________

    public void Init(bool leftSide)
    {
        isLeftSide = leftSide;
        // Places the weapon at x 11 on the right or -11 on the left; a scale of -1 mirrors the
        // left one to face inward.
        float weaponX = 11.0f;
        float weaponScaleX = 1.0f;
        if (leftSide == true) {
            weaponX = -11.0f;
            weaponScaleX = -1.0f;
        }
        transform.position = new Vector3(weaponX, -1.5f, weaponZ);
        transform.localScale = new Vector3(weaponScaleX, 1, 1);
    }


	public void StartFiring()
    {
        firingAtBoss = true;
        StartCoroutine("FirePeriodically");
    }

    public void StopFiring()
    {
        firingAtBoss = false;
        StopCoroutine("FirePeriodically");
    }

    private void FireBullet()
    {
        // No shots are fired while the finisher runs, even if the firing coroutine is still going.
        if(bigJoe.isRunningFinisher)
            return;

        //muzzle value: global position of the end of the barrel at work currently
        Vector3 dirMuzzelToMid = muzzle.position - midPoint.position;
        // Flattening z keeps the shot in the play plane before normalizing, so the speed stays 30
        // whatever the barrel's length or scale.
        dirMuzzelToMid.z = 0.0f; //shoot straight
        //Normalize it because we want the fire weapon to be CONSTANT REGARDLESS of the muzzle distance/direction
        //If we had magnitude, the length of the vector is being muliplied to the scale, too.
        dirMuzzelToMid = dirMuzzelToMid.normalized; 

        GameObject newObj = null;
        WeaponScript newWeapon = null;
        //create PS at the end of the weapon barrel
        Quaternion PSRotation = Quaternion.EulerAngles(0.0f, 0.0f, transform.localEulerAngles.z + (isLeftSide ? 90.0f: -90.0f));

        //fire the weapon
        if (recycleQueue.Count > 0) {
            RecycleObject recycleWeapon = recycleQueue.Dequeue();
            if (recycleWeapon != null)
            {
                newObj = recycleWeapon.Get(muzzle.position, transform.rotation);
			}
        }

        if (newObj == null) {
            // Create the weapon
            newObj = GameObject.Instantiate(weaponPrefab, muzzle.position, transform.rotation) as GameObject;
            // Set the weapon recycle callback
            if (newObj != null)
            {
                RecycleObject recycleObject = newObj.GetComponent<RecycleObject>();
                if (recycleObject != null)
                     recycleObject.Init(new Action<RecycleObject>(RecycleObjectsHandler));
            }
        }

        //fire/roate bullet
        if (newObj != null) {
            newWeapon = newObj.GetComponent<WeaponScript>();
            if (newWeapon != null) {
                newWeapon.InitWeapon(0);
                // Recycled bullets are already listed, so this check stops duplicates from being
                // added.
                if (!allBullets.Contains(newWeapon)) {
                    allBullets.Add(newWeapon);
                }
            }
            //fire the weapon
            Rigidbody rigidbody = newObj.GetComponent<Rigidbody>();
            if (rigidbody != null) {
                // Up to one degree of random spread, applied both to the force direction and to
                // the bullet's own rotation.
                float dirRandomness = UnityEngine.Random.Range(-1.0f, 1.0f);
                Vector3 dirEndToMid = Quaternion.Euler(0, 0, dirRandomness) * dirMuzzelToMid;
                rigidbody.transform.Rotate(0, 0, dirRandomness);
                // VelocityChange ignores mass, so every bullet leaves at 30 units per second.
                rigidbody.AddForce(30 * dirEndToMid, ForceMode.VelocityChange);
            }
            //WHILE BULLET IS FLYING, TURN IT TOWARDS THE BOSS
            newObj.transform.localEulerAngles = newObj.transform.localEulerAngles + (Vector3.forward * (isLeftSide ? -90.0f : 90.0f));

            //Spawn PS at the end of the barrel that is pointing at the traveling direction
            if (shotPSPrefab != null)
            {
                Vector3 PSPosition = muzzle.position;
                PSPosition.z = -1.0f;
                Quaternion PSBulletFiringDirection = Quaternion.LookRotation(dirMuzzelToMid, Vector3.back);
                PSRotation.x = 0.0f;
                PSRotation.y = 0.0f; //keep it flat to the ground
                GameObject PS = Singleton<StageController>.instance.CreateManagedPS(shotPSPrefab, PSPosition, PSBulletFiringDirection);
            }
        }
    }

//___________________________________________________________________
    public void RecycleObjectsHandler (RecycleObject recycleObj)
    {
        // The queue is created with the object, so this branch always takes the pooling path.
        if (recycleQueue != null) {
			recycleQueue.Enqueue (recycleObj);
		} else {
            Destroy(recycleObj.gameObject);
		}
    }
//___________________________________________________________________

    public IEnumerator FirePeriodically()
    {
        while (true)
        {
            FireBullet();
            // Delay is the inverse of fireSpeed, for example 2 gives 0.5 seconds; a fireSpeed of 0
            // divides by zero.
            yield return new WaitForSeconds(1.0f / fireSpeed);
        }
    }

}

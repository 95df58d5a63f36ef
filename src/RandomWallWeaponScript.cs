/*
 * Every 15 seconds this picks a wall side at random and, unless BigJoe is running a finisher, runs
 * a firing sequence. The sequence slides that side's blocker aside and spawns a random wall
 * weapon. It then slides the weapon in 2.5 units, fires it for 3 seconds, slides it back, destroys
 * it and closes the blocker. The coroutines are started by string name so OnDestroy can stop them
 * by the same names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomWallWeaponScript : MonoBehaviour
{
    public GameObject[] weaponsAvailable;
    public GameObject leftWallBlocker, rightWallBlocker;
    public BigJoeController bigJoe;

	void Start () 
    {
        // It is started by name so that StopCoroutine with the same string in OnDestroy can stop
        // it.
        StartCoroutine("WaitAndFireWeapon");
	}

    IEnumerator WaitAndFireWeapon() 
    {
        float fireFrequency = 15f;
        while(true)
        {
            yield return new WaitForSeconds(fireFrequency);
            // Random.value lies in 0 to 1, so each side is picked about half the time.
            if(Random.value > 0.5f)
            {
                // During a finisher this cycle is skipped, and the next chance comes 15 seconds
                // later.
                if(!bigJoe.isRunningFinisher)
                    StartCoroutine("FireLeftWall");
            }
            else
            {
                if(!bigJoe.isRunningFinisher)
                    StartCoroutine("FireRightWall");
            }
        }
    }

    void OnDestroy () 
    {
        StopCoroutine("WaitAndFireWeapon");
        StopCoroutine("FireLeftWall");
        StopCoroutine("FireRightWall");
    }

    IEnumerator FireLeftWall()
    {
        // The sequence takes 1.5 + 1 + 3 + 0.3 + 1 = 6.8 seconds of waits. That is less than the
        // 15-second period between runs.
        GHTool.MoveBy(leftWallBlocker, Vector3.left, 1.0f);
        yield return new WaitForSeconds (1.5f);

        WallWeaponScript script = CreateWeapon(true);
        script.gameObject.transform.parent = transform;
        // The weapon reads bigJoe.isRunningFinisher before each shot and skips firing while a
        // finisher runs.
        script.bigJoe = bigJoe;

        // The 2.5-unit move in is matched by the 2.5-unit move out below, so the weapon ends where
        // it spawned before it is destroyed.
        GHTool.MoveBy(script.gameObject, Vector3.right * 2.5f, 1.0f);
        yield return new WaitForSeconds (1.0f);
        
        script.StartFiring();
        
        yield return new WaitForSeconds (3.0f);
        // StopFiring ends the periodic shots and lets the weapon ease back to its forward angle.
        script.StopFiring();
        yield return new WaitForSeconds (0.3f);

        GHTool.MoveBy(script.gameObject, Vector3.left * 2.5f, 1.0f);
        yield return new WaitForSeconds (1.0f);

        //delete them here
        Destroy(script.gameObject);
        GHTool.MoveBy(leftWallBlocker, Vector3.right , 1.0f);
        yield return null;
    }

    /// <summary>
    /// This mirrors FireLeftWall with every direction flipped.
    /// </summary>
    IEnumerator FireRightWall()
    {
        GHTool.MoveBy(rightWallBlocker, Vector3.right, 1.0f);
        yield return new WaitForSeconds(1.5f);

        WallWeaponScript script = CreateWeapon(false);
        script.gameObject.transform.parent = transform;
        script.bigJoe = bigJoe;

        GHTool.MoveBy(script.gameObject, Vector3.left * 2.5f, 1.0f);
        yield return new WaitForSeconds(1.0f);

        script.StartFiring();

        yield return new WaitForSeconds(3.0f);        
        script.StopFiring();
        yield return new WaitForSeconds(0.3f);

        GHTool.MoveBy(script.gameObject, Vector3.right * 2.5f, 1.0f);
        yield return new WaitForSeconds(1.0f);

        Destroy(script.gameObject);
        GHTool.MoveBy(rightWallBlocker, Vector3.left, 1.0f);
        yield return null;

    }

    /// <summary>
    /// The prefab is instantiated 100 units below the origin, and Init then moves it to x of -11 or
    /// 11 at y -1.5. The method returns null when the new object has no WallWeaponScript.
    /// </summary>
    WallWeaponScript CreateWeapon(bool leftSide)
    {
        // Create the weapon
        GameObject newObj = GameObject.Instantiate(weaponsAvailable[Random.Range(0, weaponsAvailable.Length)], Vector3.down * 100.0f, Quaternion.identity) as GameObject;
        // Start the weapon
        WallWeaponScript newWeapon = null;
        if (newObj != null)
            newWeapon = newObj.GetComponent<WallWeaponScript>();

        if (newWeapon != null)
            newWeapon.Init(leftSide);

        return newWeapon;
    }

}

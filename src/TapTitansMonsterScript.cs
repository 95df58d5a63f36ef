/*
 * Animates a monster that swings its arms in opposite directions every 2 seconds. Every 20 to 30
 * seconds it draws its head back, snaps it forward and spits something out. About one spit in five
 * is a coin dropped at the spit point. The rest are weapons pushed along +x and registered with
 * WeaponController. Each spit runs as its own coroutine, so its 1.1 seconds of animation don't
 * delay the spit timer.
 */
using UnityEngine;
using System.Collections;

public class TapTitansMonsterScript : MonoBehaviour {

    public Transform spitPosition;
    public GameObject spitWeaponPrefab;
    public GameObject spitCoinPrefab;
    public GameObject monsterHead; //to grab for rotation
    public GameObject monsterArm1;
    public GameObject monsterArm2;
    private float launchForce = 100.0f;
    /// <summary>
    /// Euler angles in degrees. Only z is set, which tilts the head back in the 2D plane.
    /// </summary>
    private Vector3 HeadBackRotation = new Vector3(0.0f, 0.0f, 21.8f);
//________________________________________________________________________
	void Start () {
        StartCoroutine(SpitObjectCoroutine());
        StartCoroutine(MoveArms());
	}

    IEnumerator MoveArms()
    {
        // The arms swing to +20 and -20 degrees on z, opposite each other. Each wait matches the
        // 2-second rotation time.
        Vector3 rotatePosition = Vector3.zero;
        rotatePosition.z = 20.0f;
        while (true)
        {
            GHTool.RotateTo(monsterArm1, rotatePosition, 2.0f);
            GHTool.RotateTo(monsterArm2, -rotatePosition, 2.0f);
            yield return new WaitForSeconds(2.0f);

            GHTool.RotateTo(monsterArm1, -rotatePosition, 2.0f);
            GHTool.RotateTo(monsterArm2, rotatePosition, 2.0f);
            yield return new WaitForSeconds(2.0f);
        }
    }

    IEnumerator SpitObjectCoroutine()
    {
        while (true)
        {
            // The float overload of Random.Range allows any delay from 20 to 30 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(20.0f, 30.0f));
            StartCoroutine(SpitObject());
        }
    }

    IEnumerator SpitObject()
    {
        //reach back
        GHTool.RotateTo(monsterHead, HeadBackRotation, 1.0f);
        // The head takes 1 second to draw back, then snaps forward in 0.1 seconds just before the
        // spit.
        yield return new WaitForSeconds(1.0f);
        GHTool.RotateTo(monsterHead, Vector3.zero, 0.1f);
        //reach forward
        yield return new WaitForSeconds(0.1f);
        // Random.value below 0.2 gives a coin about 20% of the time.
        if (UnityEngine.Random.value < 0.2f)
        {
            SpitCoin();
        }
        else
        {
            SpitWeapon();
        }
    }

    void SpitCoin()
    {
        GameObject coinObject = GameObject.Instantiate(spitCoinPrefab) as GameObject;
        DroppedItem coin = coinObject.GetComponent<DroppedItem>();
        // z is forced to 0 so the coin starts on the z = 0 plane whatever the spit point's z is.
        Vector3 spitItemLaunchPosition = new Vector3(spitPosition.position.x, spitPosition.position.y, 0.0f);
        coin.gameObject.SetActive(true);
        coin.Initialize(spitItemLaunchPosition, 1);
    }

    void SpitWeapon()
    {
        WeaponScript newWeapon = CreateWeapon();
        if (newWeapon != null)
        {
            Rigidbody rigidBody = newWeapon.GetComponent<Rigidbody>();
            if (rigidBody != null)
            {
                // A single AddForce call in the default force mode pushes the weapon along +x with
                // 100 units of force.
                Vector3 launchDirection = new Vector3(1.0f, 0.0f, 0.0f);
                // Apply force to launch the weapon
                rigidBody.AddForce(launchForce * launchDirection);
            }
        }
    }

	WeaponScript CreateWeapon()
	{
		//Create the weapon
        GameObject newObj = GameObject.Instantiate(spitWeaponPrefab,spitPosition.transform.position, Quaternion.identity) as GameObject;
        newObj.SetActive(true);
        TapTitansMonsterWeaponScript newWeapon = null;
		
		if (newObj != null)
		{
            newWeapon = newObj.GetComponent<TapTitansMonsterWeaponScript>();
			if(newWeapon != null)
			{
				// A weapon is registered with WeaponController only after InitWeapon. When the
				// component is missing, an error is logged and null is returned, and SpitWeapon
				// then applies no force.
				newWeapon.InitWeapon(0);
                Singleton<WeaponController>.instance.RegisterWeapon (newObj);
			}
			else
			{
				Debug.LogError("Unable to find WeaponScript in <" + newObj + ">");
			}
		}
		
		return newWeapon;
	}

   
}

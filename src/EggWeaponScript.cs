/*
 * Hatches an egg placed between the boss's feet: a coroutine polls every 0.3 seconds and counts up
 * only while triggers named "leftFoot" and "rightFoot" both touch the egg. Once the count reaches
 * eggHatchTime it plays an explosion, spawns a random creature, pushes the boss body up, plays a
 * sound and records objective progress.
 */
using UnityEngine;
using System.Collections;


public class EggWeaponScript : WeaponScript 
{
    public float eggHatchTime;

    public float hatchCounter;

    public GameObject[] creatures;


    /// <summary>
    /// Updated by the trigger callbacks and read by HatchCheck.
    /// </summary>
    bool isTouchingLeftFoot;
    bool isTouchingRightFoot;

    public AudioClip hatchSound;

    public float forceUp = 500;
    public override void InitWeapon (int weaponLevel)
    {
        base.InitWeapon (weaponLevel);
        hatchCounter = 0;
        StartCoroutine(HatchCheck());
        isTouchingLeftFoot = false;
        isTouchingRightFoot = false;
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        string name = collider.gameObject.name;
        if(name == "leftFoot")
        {
            isTouchingLeftFoot = true;
        }
        if(name == "rightFoot")
        {
            isTouchingRightFoot = true;
        }
    }

    protected virtual void OnTriggerStay(Collider collider)
    {
        // Re-asserts contact every physics step, so the flags stay true while a foot rests in the
        // trigger.
        string name = collider.gameObject.name;
        if(name == "leftFoot")
        {
            isTouchingLeftFoot = true;
        }
        if(name == "rightFoot")
        {
            isTouchingRightFoot = true;
        }
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        string name = collider.gameObject.name ;
        if(name == "leftFoot")
        {
            isTouchingLeftFoot = false;

            Debug.Log("Left Foot Out");
        }
        if(name == "rightFoot")
        {
            isTouchingRightFoot = false;
            Debug.Log("Right Foot Out");
        }
    }

    public IEnumerator HatchCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            if (isTouchingLeftFoot && isTouchingRightFoot)
            {
                // Each poll adds 0.3 only while both feet are touching; any gap resets the count.
                // With eggHatchTime 1.0 it takes four polls in a row, about 1.2 s.
                hatchCounter+=0.3f;
            }
            else
            {
                hatchCounter = 0;
            }

            if (hatchCounter >= eggHatchTime)
            {
                GameObject explosionPrefab = null;
                // The explosion effect is picked at random from explosionPSOnBossPrefab, or left
                // null if that array is empty.
                if(	this.explosionPSOnBossPrefab != null && this.explosionPSOnBossPrefab.Length > 0  )
                {
                    explosionPrefab = this.explosionPSOnBossPrefab[ UnityEngine.Random.Range(0, this.explosionPSOnBossPrefab.Length) ];
                }
                DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss);

                GameObject creature = creatures[Random.Range(0, creatures.Length)];

                GameObject spon = Object.Instantiate(creature) as GameObject;

                Vector3 newPos = transform.position;
                // The creature spawns at the egg's position with z fixed at 0.1.
                newPos.z = 0.1f;
                spon.transform.position = newPos;

                // ForceMode.Acceleration ignores the boss body's mass, so forceUp gives the same
                // upward push whatever its mass.
                Singleton<BossController>.instance.GetLocalBoss().body.rigidbody.AddForce(Vector3.up * forceUp,ForceMode.Acceleration);
                AudioController.instance.PlayWeaponSound(hatchSound, transform.position);

                Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objEggHatch, 1);
            }
        }

    }


}

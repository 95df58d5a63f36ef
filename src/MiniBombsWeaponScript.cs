/*
 * A grenade that blinks and explodes on a timer, and on exploding spawns copies of itself that
 * explode in turn. InitWeapon schedules DoExplosion and the blinking. DoExplosion spawns the
 * smaller copies, then opens the shell and fires the level's explosion object. Each copy carries
 * one fewer splitting step, so the chain ends.
 */
using UnityEngine;

public class MiniBombsWeaponScript : WeaponScript {

    public GameObject topShell;
    public GameObject botShell;
    public GameObject glow;

    public float randomTorqueOnCreationMax = 0;
    public GameObject[] grenadeExplosionPrefabs;
    public float explosionTime = 3f;
    /// <summary>
    /// Copies made per explosion; it is private, so each clone keeps 2.
    /// </summary>
    int numSplitBombs = 2;
    public int numSplittingTimes = 2; // Number of times this bomb will create smaller bombs, after explosion

    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);

        Invoke("DoExplosion", explosionTime);
        InvokeRepeating("Blink", 0, .1f);

        if(randomTorqueOnCreationMax != 0)
        {
            var rigidbody = GetComponent<Rigidbody>();
            if(rigidbody != null)
            {
                // A random spin about Z only, up to randomTorqueOnCreationMax in either direction.
                rigidbody.AddTorque(0, 0, Random.Range(-randomTorqueOnCreationMax, randomTorqueOnCreationMax));
            }
        }
    }

    public override GameObject DoExplosion()
    {
        // Cancelling both keeps an early call from firing a second, timed explosion, and stops the
        // glow from toggling.
        CancelInvoke("DoExplosion");
        CancelInvoke("Blink");

        // Create 2 mini balls
        if(numSplittingTimes > 0)
        {
            for(int i = 0; i < numSplitBombs; i++)
            {
                // Each clone copies this object as it is now. It then gets an impulse against
                // gravity (upward) plus a sideways push of up to 5 either way.
                GameObject newRocket = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
                newRocket.GetComponent<Rigidbody>().AddForce(-Physics.gravity + Vector3.left * Random.Range(-5f, 5f), ForceMode.Impulse);
                MiniBombsWeaponScript scr = newRocket.GetComponent<MiniBombsWeaponScript>();
                scr.destroyOnExplosion = true;
                // Counts down by generation. With 2, one bomb makes 2, each of those makes 2 more,
                // and those make none, so there are 7 explosions in all.
                scr.numSplittingTimes = numSplittingTimes - 1;
                scr.InitWeapon(weaponLevel);
                
                // Make children even smaller
                foreach(Transform t in scr.grenadeExplosionPrefabs[weaponLevel].transform)
                {
                    if(t.GetComponent<ParticleSystem>() != null)
                    {
                        t.GetComponent<ParticleSystem>().startSize *= .5f;
                    }
                }
                // The radius halves and the size shrinks to 0.75 per generation; for example,
                // radius 4 gives 2 and then 1.
                scr.explosionRadius = explosionRadius * .5f;
                newRocket.transform.localScale = newRocket.transform.localScale * .75f;
            }            
        }

        // Physics is allowed to take the two shell halves apart, which shows the bomb bursting
        // open.
        topShell.GetComponent<Rigidbody>().isKinematic = false;
        botShell.GetComponent<Rigidbody>().isKinematic = false;            
        glow.GetComponent<MeshRenderer>().enabled = false;

        var explosionGO = grenadeExplosionPrefabs[weaponLevel];
        // The explosion object is active only during the base explosion call.
        explosionGO.SetActive(true);
        DoExplosion(explosionGO, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss, ForceMode.Force);
        explosionGO.SetActive(false);
        
        return null;
    }

    protected override void OnCollisionEnter (Collision collision)
    {
        // Replaces the base collision handling with sounds only. The squared relative speed is
        // checked against a threshold for each tag, and hits on anything that is neither a body
        // part nor a wall use the wall sounds.
        if(collision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            if(collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
            {
                AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position, 1f);
            }
        }
        else if(collision.gameObject.tag == GHConst.TAG_WALL)
        {
            if(collision.relativeVelocity.sqrMagnitude >= collisionWallVelocitySqr)
            {
                AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1f);
            }
        }
        else
        {
            if(collision.relativeVelocity.sqrMagnitude >= collisionOtherVelocitySqr)
            {
                AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1f);
            }
        }
    }

    // this is for the glow ball light thingy
    private void Blink()
    {
        // Toggles from the current visible state; called every 0.1 s, it flashes 5 times a second.
        glow.SetActive(!glow.activeInHierarchy);
    }    
}

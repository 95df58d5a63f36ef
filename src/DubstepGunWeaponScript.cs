/*
 * Adds a bounce rule to a gun bullet: on hitting a wall it sometimes redirects itself straight at
 * the local boss's head at a fixed speed.
 */
using UnityEngine;
using System.Collections;

public class DubstepGunWeaponScript : GunWeaponScript 
{
    protected override void OnCollisionEnter(Collision iCollision)
    {
        base.OnCollisionEnter(iCollision);
        if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            BossScript bossScript = Singleton<BossController>.instance.GetLocalBoss();
            if(bossScript != null)
            {
            }
        }
        else if(iCollision.gameObject.tag == GHConst.TAG_WALL)
        {
            // Random.value above 0.6 gives about a 40% chance per wall hit to redirect.
            if(Random.value > 0.6f)
            {
                BossScript bossScript = Singleton<BossController>.instance.GetLocalBoss();
                Vector3 aimVector = (bossScript.head.transform.position - transform.position).normalized;
                aimVector.z = 0;
                StartCoroutine("ChangeVelocity", aimVector);                
            }
        }
    }
        
    private IEnumerator ChangeVelocity(Vector3 aimVector)
    {
        // Sets the velocity after waiting for the next fixed update instead of inside the
        // collision callback; the new speed is always 20 along the aim.
        yield return new WaitForFixedUpdate();
        Rigidbody body = GetComponent<Rigidbody>();
        body.velocity = aimVector * 20;
    }
}

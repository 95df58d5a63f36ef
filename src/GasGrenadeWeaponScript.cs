/*
 * The timed explosion is replaced with a gas phase. A managed gas particle system is parented to
 * the grenade and the gas sound plays. After timeToEmitGas[weaponLevel] seconds, EndGasEmit stops
 * the sound, then either runs the base explosion (level 1) or destroys the weapon. While the gas
 * is emitting, body parts touching the trigger take damage on a one-second cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
// Gas grenade will explode into a poison gas cloud, that will last a given amount of time. Poisoned body parts take damage. 
public class GasGrenadeWeaponScript : GrenadeWeaponScript {
    public float[] timeToEmitGas;
    public GameObject GasPS;
    public AudioSource GasSound;
    private bool emittingGas = false;
    /// <summary>
    /// Static, so all gas grenades share this cache of BodyPart lookups by collider. Entries are
    /// never removed.
    /// </summary>
    private static Dictionary<Collider, BodyPart> bossColliderPartMap = new Dictionary<Collider, BodyPart>();
    private float gasDamageTimer = 0;
    private readonly float gasDamageCD = 1;

    public override GameObject DoExplosion()
    {
        // DoExplosion can run before the pending Invoke from InitWeapon, and cancelling that
        // Invoke stops a second gas cloud.
        CancelInvoke("DoExplosion");

        Vector3 gasPosition = transform.position;
        gasPosition.z = (explosionPSInFrontOfBoss) ? -1 : gasPosition.z;

        GameObject gasPS = Singleton<StageController>.instance.CreateManagedPS(GasPS, gasPosition, Quaternion.identity);
        GasSound.Play();

        // Parenting makes the cloud follow the grenade.
        gasPS.transform.SetParent(transform);
        emittingGas = true;

        Invoke("EndGasEmit", timeToEmitGas[weaponLevel]);

        return gasPS;
    }

    private void EndGasEmit()
    {
        GasSound.Stop();
        if (weaponLevel == 1)
            base.DoExplosion();
        else
            DestroyWeapon();
    }
    
    void OnTriggerStay(Collider collider)
    {
        if (!emittingGas)
            return;

        // One timer serves every collider in the trigger, so several overlapping colliders drain
        // it faster, and only the collider whose call reaches zero takes the hit.
        gasDamageTimer -= Time.deltaTime;
        if (gasDamageTimer <= 0 && collider.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            BodyPart bodyPart;
            if (!bossColliderPartMap.TryGetValue(collider, out bodyPart))
            {
                BodyPart bodyPartScript = collider.gameObject.GetComponent<BodyPart>();
                bossColliderPartMap[collider] = bodyPartScript;
                bodyPart = bodyPartScript;
            }

            gasDamageTimer = gasDamageCD;
			bodyPart.bossScript.AttackBoss(damage[weaponLevel], coinsPerHit[weaponLevel], WoundID.NoWound, weaponID, bodyPart, BossActionStateID.Ouch);
        }
    }

	
}

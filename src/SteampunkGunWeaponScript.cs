using UnityEngine;

/// <summary>
/// custom weapon script to work with SteampunkGunWeaponManager
/// to achieve a very large and spinning bullet
/// </summary>
public class SteampunkGunWeaponScript : GunWeaponScript
{
    public GameObject subSprite;
    public AutoSineMove asm;
    
    
    
    // bind new start/init here for subsprite,...
    // bulletTrail set parent to subsprite...
    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);

        // reset subsprite so that it isn't completely offset due to recycle
        subSprite.transform.localPosition = Vector3.zero;

        // also reset asm so it can go where it should continue to start...
        asm.Reset();
        
        // The trail is reparented onto the spinning sub sprite so it follows the spin, not the
        // root.
        bulletTrailPS.transform.position = subSprite.transform.position;
        bulletTrailPS.transform.parent = subSprite.transform;   // spinning bullet...
    }

    // this custom attackboss explodes at the spinning sub sprite's position
    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
    {
        string finalOwnerPlayerID = bodyPart.bossScript.ownerPlayerID;

        // Hits are rate-limited per boss owner: within collisionBossCooldown of the last hit on
        // that owner, the hit is ignored.
        if (lastAttackBossTimes.ContainsKey(finalOwnerPlayerID)
            && lastAttackBossTimes[finalOwnerPlayerID] + collisionBossCooldown > Time.time)
        {
            return false;
        }
        lastAttackBossTimes[finalOwnerPlayerID] = Time.time;
        
        
        SendBossDamage(bodyPart, 1f, 1f, actionStateID);
        
        

        // sever base
        if (Random.value < severLimbChance)
        {
            bodyPart.SeverBodyPart();
        }

        GameObject explosionPS = explosionPSOnBossPrefab != null && explosionPSOnBossPrefab.Length > 0 ?
            explosionPSOnBossPrefab[Random.Range(0, explosionPSOnBossPrefab.Length)] : null;


        // The explosion is centred on the sub sprite, not the contact point.
        DoExplosion(explosionPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, 
            subSprite.transform.position, explosionDamagesBoss, explosionForceMode);


        // create remains
        if (remainPrefabs != null && remainPrefabs.Length != 0)
        {
            CreateRemains(bodyPart, position,
                remainPrefabs[Random.Range(0, remainPrefabs.Length)]);
        }



        // add audio
        AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position, 1f);


        return true;

    }
}

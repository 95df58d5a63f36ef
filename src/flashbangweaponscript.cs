/*
 * A grenade whose boss hits can daze the boss, and whose detonation also spawns a flash effect.
 */
using UnityEngine;

public class FlashbangWeaponScript : GrenadeWeaponScript
{
    public GameObject   flashEffectPrefab;

    public float        dizzyChance = 0.1f;

    protected override bool AttackBoss ( BodyPart bodyPart, Vector3 position )
    {
        string playerString = bodyPart.bossScript.ownerPlayerID;
        // Hits are rate limited per boss owner: within collisionBossCooldown seconds of the last
        // recorded hit for that player ID, the hit is rejected and the time is not updated.
        if ( lastAttackBossTimes.ContainsKey ( playerString ) && ( ( lastAttackBossTimes [ playerString ] + collisionBossCooldown ) > Time.time ) )
        {
            return false;
        }
        lastAttackBossTimes [ playerString ] = Time.time;

        // With the default dizzyChance of 0.1, about one hit in ten forces the Dizzy state instead
        // of the weapon's own action state.
        if ( UnityEngine.Random.value < dizzyChance )
        {
            SendBossDamage ( bodyPart, 1f, 1f, BossActionStateID.Dizzy );
        }
        else
        {
            SendBossDamage ( bodyPart, 1f, 1f, actionStateID );
        }

        if ( UnityEngine.Random.value < severLimbChance )
        {
            bodyPart.SeverBodyPart ( );
        }

        // Picks a random boss-hit explosion prefab, or null when none are set.
        GameObject bossOnHitExplosionPrefab = explosionPSOnBossPrefab != null && explosionPSOnBossPrefab.Length > 0 ? explosionPSOnBossPrefab [ UnityEngine.Random.Range ( 0, explosionPSOnBossPrefab.Length ) ] : null;
        DoExplosion ( bossOnHitExplosionPrefab, explosionForce, explosionTorque,
                      explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, ForceMode.Force );

        if ( remainPrefabs != null && remainPrefabs.Length > 0 )
        {
            CreateRemains ( bodyPart, position, remainPrefabs[UnityEngine.Random.Range(0, remainPrefabs.Length)] );
        }
        AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position);

        return true;
    }

    public override GameObject DoExplosion()
    {
        // Cancels any pending invoked detonation so it does not fire again later;
        // grenadeExplosionPrefabs needs an entry for every weapon level.
        CancelInvoke ( "DoExplosion" );
        //do an explosion -- nb the prefabs are indexed by level so need to make sure they are in correct order
		GameObject flashObj = (GameObject) GameObject.Instantiate(flashEffectPrefab);

        GameObject explosionPrefab = grenadeExplosionPrefabs[weaponLevel];
        return DoExplosion(explosionPrefab, explosionForce, explosionTorque,
            explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss, ForceMode.Force);
    }
}

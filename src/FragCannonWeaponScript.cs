/*
 * A projectile that becomes more likely to explode with each collision that doesn't blow it up.
 * The chance starts at 0.25, and each surviving hit adds 0.25, giving 25%, 50%, 75% and then about
 * 100%. A surviving hit on a body part that is fast enough damages the boss, and any other
 * surviving hit spawns a wall effect and sound. OnRecycle restores the starting chance.
 */
using UnityEngine;


public class FragCannonWeaponScript : GunWeaponScript {
    private Rigidbody rigidBody;
    private float explode = 0.25f;

	protected override void Awake () {
        rigidBody = GetComponent<Rigidbody>();
        base.Awake();
	}

    protected override void OnRecycle()
    {
        explode = 0.25f;
        base.OnRecycle();
    }

    protected override void OnCollisionEnter(Collision collision){
        const float EXPLOSIONCHANCE = 0.25f;

        if (Random.value < explode)
        {
            DoExplosion();
        }
        else
        {
            // The chance is raised before this hit is handled, so the next collision uses the
            // higher odds.
            explode += EXPLOSIONCHANCE;
            if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
            {
                if (collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
                {
                    BodyPart bodyPartScript = collision.collider.GetComponent<BodyPart>();
                    AttackBoss(bodyPartScript, collision.contacts[0].point);
                }
            }
            else
            {
                Instantiate(explosionPSOnWallPrefab[0], collision.contacts[0].point, Quaternion.identity);
                AudioController.instance.PlaySound(collideWallSounds, collision.contacts[0].point);
            }
        }

    }
    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
    {
        string playerID = bodyPart.bossScript.ownerPlayerID;
        // A per-owner cooldown: a hit within collisionBossCooldown seconds of the last recorded
        // hit for the same ownerPlayerID is ignored and returns false.
        if (lastAttackBossTimes.ContainsKey(playerID) && lastAttackBossTimes[playerID] + collisionBossCooldown > Time.time)
        {
            return false;
        }
        Instantiate(explosionPSOnBossPrefab[0], position, Quaternion.identity);
        AudioController.instance.PlaySound(collideBossSounds, position);
        // The time is recorded only when a hit goes through, so blocked hits don't extend the
        // cooldown.
        lastAttackBossTimes[playerID] = Time.time;
        FragCannonWeaponScript fragCannonWeaponScript = this;
        BossActionStateID pBossActionStateID = actionStateID;
        fragCannonWeaponScript.SendBossDamage(bodyPart, 1, 1, pBossActionStateID);
        return true;
    }

   
}

/*
 * Builds up damage over several collisions and uses it to crack, then split, the watermelon. Every
 * collision that passes the speed threshold for its type adds to timesDamaged and then runs the
 * usual hit handling. DoExplosion swaps to a cracked sprite at 1 and 2 damage. At 3 or more it
 * spawns two initialised, registered halves and then runs the base explosion. Below 3 it returns
 * null, so no base explosion happens.
 */
using UnityEngine;

public class WatermelonWeaponScript : WeaponScript
{
    private int timesDamaged;
    private float skipStateBound = 1.5f;

    public GameObject watermelonLeft;
    public GameObject watermelonRight;

    public GameObject watermelonHatPrefab;
    
    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            if (collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
            {
                // The added damage is the rounded ratio of squared speeds, and it is at least 1
                // because of the guard. A speed 1.2 times the threshold gives 1.44, which adds 1;
                // twice the threshold gives 4, which jumps straight to the split.
                CalculateDamageCondition(collision.relativeVelocity.sqrMagnitude, collisionBossVelocitySqr);
                BodyPart bossPart = collision.collider.GetComponent<BodyPart>();
                AttackBoss(bossPart, collision.contacts[0].point);
            }
        }
        else if (collision.gameObject.tag == GHConst.TAG_WALL)
        {
            if (collision.relativeVelocity.sqrMagnitude >= collisionWallVelocitySqr)
            {
                CalculateDamageCondition(collision.relativeVelocity.sqrMagnitude, collisionWallVelocitySqr);
                CollideWall(collision.collider, collision.contacts[0].point);
            }
        }
        else
        {
            if (collision.relativeVelocity.sqrMagnitude >= collisionOtherVelocitySqr)
            {
                CalculateDamageCondition(collision.relativeVelocity.sqrMagnitude, collisionOtherVelocitySqr);
                CollideOther(collision.collider, collision.contacts[0].point);
            }
        }
    }

    void CalculateDamageCondition(float objVel, float velReq)
    {   
        timesDamaged += Mathf.RoundToInt(objVel/velReq);
    }

    public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
    {
        // At 0 damage no branch matches, and the method returns null with the sprite unchanged.
        if (timesDamaged == 1)
        {
            GetComponent<tk2dSprite>().SetSprite("WatermelonCracked1");
        }
        else if (timesDamaged == 2)
        {
            GetComponent<tk2dSprite>().SetSprite("WatermelonCracked2");
        }
        else if (timesDamaged >= 3)
        {
            // The half templates are switched on before cloning, so the clones start active at the
            // templates' positions.
            watermelonLeft.SetActive(true);
            watermelonRight.SetActive(true);

            GameObject leftMelon = (GameObject)GameObject.Instantiate(watermelonLeft,
                                                                      watermelonLeft.transform.position,
                                                                      watermelonLeft.transform.rotation);
            leftMelon.GetComponent<WeaponScript>().InitWeapon(weaponLevel);
            WeaponController.instance.RegisterWeapon(leftMelon);

            GameObject rightMelon = (GameObject)GameObject.Instantiate(watermelonRight,
                watermelonRight.transform.position,
                watermelonRight.transform.rotation);
            rightMelon.GetComponent<WeaponScript>().InitWeapon(weaponLevel);
            WeaponController.instance.RegisterWeapon(rightMelon);

            // This is the only path that runs the base explosion.
            return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, iForceMode);
        }

        return null;
    }
}

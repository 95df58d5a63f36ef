/*
 * A needle projectile that, after a successful boss hit, leaves blood at the needle tip, attached
 * to the struck body part. The blood comes from the BloodObject on the explosion the needle
 * created.
 */
using UnityEngine;

public class NeedleWeaponScript : ProjectileWeaponScript
{    
    public Transform needleTip;

    /// <summary>
    /// Holds what DoExplosion last returned; AttackBoss reads its BloodObject.
    /// </summary>
    protected GameObject lastExplosionGO;

    protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
    {
        var result = base.AttackBoss (bodyPart, position);

        if(result && lastExplosionGO != null)
        {
            var bloodObj = lastExplosionGO.GetComponent<BloodObject>();
            if(bloodObj != null)
            {
                Vector3 pos = needleTip.position;
                // A z of −1 puts the blood in front.
                pos.z = -1f;
                var blood = bloodObj.CreateBlood(pos, Quaternion.identity);
                bodyPart.AttachGameObject(blood, false);
            }
        }

        return result;
    }

    public override GameObject DoExplosion (GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
    {
        // Always passes ForceMode.Force, whatever iForceMode is.
        lastExplosionGO = base.DoExplosion (iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, ForceMode.Force);
        return lastExplosionGO;
    }
}

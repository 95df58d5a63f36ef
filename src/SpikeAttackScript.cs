/*
 * Hurts and knocks back a boss body part that enters this trigger.
 */
using UnityEngine;

public class SpikeAttackScript : MonoBehaviour 
{
    void Start()
    {

    }

    public void OnTriggerEnter(Collider iCollider)
    {
        if (iCollider.CompareTag(GHConst.TAG_BODY_PART))
        {
            BossScript boss = iCollider.GetComponentInParent<BossScript>();
            BodyPart bp = iCollider.GetComponent<BodyPart>();

            // Both a parent BossScript and a BodyPart on the collider itself are required. The
            // force of (-1200, 500, 0) pushes the part toward -x and upward.
            if (boss != null && bp != null)
            {                
                boss.AttackBoss(5f, 1f, WoundID.Cut, WeaponID.None, bp, BossActionStateID.Ouch);                
                bp.AddForce(new Vector3(-1200, 500, 0), ForceMode.Acceleration);
            }
        }
    }
}

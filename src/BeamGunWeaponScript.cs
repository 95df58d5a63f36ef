/*
 * A beam segment that can damage the boss only during short windows. Each FireBeamGun call opens
 * the collider for 0.1 s, and each window hits at most one body part.
 */
using System.Collections;
using UnityEngine;

public class BeamGunWeaponScript : WeaponScript
{
    private bool canAttack;
    private BeamGunWeaponManager beamGunManager;

    private IEnumerator TurnOnOffCollider()
    {
        canAttack = true;
        collider.enabled = true;
        yield return new WaitForSeconds(0.1f);
        collider.enabled = false;
        canAttack = false;
        yield break;
    }

    public void SetManager(BeamGunWeaponManager newManager)
    {
        beamGunManager = newManager;
    }

    public void FireBeamGun()
    {
        StartCoroutine(TurnOnOffCollider());
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == GHConst.TAG_BODY_PART && canAttack)
        {
            BodyPart bodyPart = collider.GetComponent<BodyPart>();
            Vector3 position = collider.transform.position;
            // For a head, the hit point is moved one unit from the head's centre toward the gun,
            // so effects appear on the side facing the beam.
            if (bodyPart.bodyPartType == BodyPartType.Head && beamGunManager)
            {
                position = bodyPart.transform.position + (beamGunManager.transform.position - bodyPart.transform.position).normalized;
            }
            AttackBoss(bodyPart, position);
            // Closing the collider at once stops further hits until the next pulse.
            this.collider.enabled = false;
            canAttack = false;
        }
    }
}

/*
 * Attacks the first BodyPart-tagged collider that enters the trigger, then disables its own
 * collider so no further hits occur.
 */
using UnityEngine;

public class DankMemesTriggerWeapon : WeaponScript {
    void OnTriggerEnter(Collider collider) {
        if (collider.tag == "BodyPart") {
            AttackBoss(collider.gameObject.GetComponent<BodyPart>(), transform.position);
            this.collider.enabled = false;
        }
    }
}

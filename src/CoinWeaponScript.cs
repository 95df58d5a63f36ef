/*
 * Wraps a DroppedWeaponCoin in a thrown weapon. The coin is reset on Awake and on recycle, and
 * hasCollided is set once the weapon hits a body part or wall. Normal destruction is skipped while
 * the coin is being collected; DestroyCollectedWeapon destroys it regardless.
 */
using UnityEngine;

public class CoinWeaponScript : WeaponScript {
    public DroppedWeaponCoin droppedCoinScript;
    public bool hasCollided { get; private set; }

    protected override void Awake() {
        droppedCoinScript.Initialize(Vector3.zero, 1);
        hasCollided = false;
        base.Awake();
    }

    public override void DestroyWeapon() {
        // Only destroy the coin if it is not in the middle of being collected
        if (!droppedCoinScript.collecting) {
            base.DestroyWeapon();
        }
    }

    public void DestroyCollectedWeapon() {
        base.DestroyWeapon();
    }

    protected override void OnRecycle() {
        hasCollided = false;
        droppedCoinScript.OnDestroyCoin();
        // Restores a solid, non-trigger collider before the object is reused.
        collider.isTrigger = false;
        droppedCoinScript.Initialize(Vector3.zero, 1);
        base.OnRecycle();
    }

    protected override void OnCollisionEnter(Collision collision) {
        base.OnCollisionEnter(collision);
        if(collision.gameObject.tag == GHConst.TAG_BODY_PART || collision.gameObject.tag == GHConst.TAG_WALL) {
            hasCollided = true;
        }
    }

    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position) {
        return base.AttackBoss(bodyPart, position);
    }
}

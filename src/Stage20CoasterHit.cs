/*
 * Lets the roller coaster hit the boss. It listens to the coaster animation's start and complete
 * events and arms its collider only during Coaster01. The first boss body part touched in that
 * window takes damage and coins and is shoved right, then the collider switches off so one pass
 * hits at most once.
 */
using UnityEngine;

public class Stage20CoasterHit : MonoBehaviour
{
    public Stage20CoasterLWF coasterLWF;
    public Collider coasterCollider;
    private bool canAttack = false;
    private float damage = 10f;
    private int dropCoins = 5;

    void Start()
    {
        Vector3 tempVec3 = coasterCollider.transform.position;
        // Pins the collider's depth to z -0.5.
        tempVec3.z = -0.5f;
        coasterCollider.transform.position = tempVec3;
        coasterLWF.animationStartDelegate += AnimationStartHelper;
        coasterLWF.animationCompleteDelegate += AnimationCompleteHelper;
    }

    void AnimationStartHelper(Stage20CoasterLWF.PlayerAnimations animation)
    {
        if (animation == Stage20CoasterLWF.PlayerAnimations.Coaster01)
        {
            TurnOnCollider();
        }
    }

    void AnimationCompleteHelper(Stage20CoasterLWF.PlayerAnimations animation)
    {
        if (animation == Stage20CoasterLWF.PlayerAnimations.Coaster01)
        {
            TurnOffCollider();
        }
    }

    private void TurnOnCollider()
    {
        canAttack = true;
        coasterCollider.enabled = true;
    }

    private void TurnOffCollider()
    {
        coasterCollider.enabled = false;
        canAttack = false;
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        // canAttack is checked together with the tag, so a trigger that arrives while the collider
        // is off still does nothing.
        if (collider.gameObject.tag == GHConst.TAG_BODY_PART && canAttack)
        {
            BodyPart bodyPart = collider.GetComponent<BodyPart>();
            if (bodyPart != null && bodyPart.bossScript != null)
            {
                AudioController.instance.PlaySound(SoundEnum.Impact11, null, 1.0f);

                bodyPart.bossScript.AttackBoss(damage, 0f, WoundID.Swollen, WeaponID.StageWeapon, bodyPart, dropCoins, BossActionStateID.Ouch);
                // A 1000-unit impulse along +x knocks the boss to the right.
                bodyPart.bossScript.body.AddForce(new Vector3(1000, 0, 0), ForceMode.Impulse);
            }
            // Disarms the collider even when the body part had no boss script, so only one
            // body-part contact counts per pass.
            TurnOffCollider();
        }
    }
}

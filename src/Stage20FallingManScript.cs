/*
 * A falling weapon that, when the base hit lands on the boss, also passes a set of three impact
 * sounds to the audio controller.
 */
using UnityEngine;

public class Stage20FallingManScript : WeaponScript
{
    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
    {
        bool hitTarget = base.AttackBoss(bodyPart, position);
        if (hitTarget)
        {
            SoundEnum[] impactSounds = { SoundEnum.Impact8, SoundEnum.Impact11, SoundEnum.Impact20 };
            AudioController.instance.PlaySound(impactSounds, null, 1f);
        }
        return hitTarget;
    }
}

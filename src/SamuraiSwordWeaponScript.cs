/*
 * Cycles a held sword through five swing animations. On an accepted hit on a living boss, it
 * shoves the struck part away and, at level 1, may cut off the head.
 */
using UnityEngine;

public class SamuraiSwordWeaponScript : HeldLWFWeaponScript
{
	int counter = 1;

	public AudioClip[] swingSounds;
	public float[] chanceToSever = {.1f, .2f};

	protected override void StartAttack ()
	{
		//sequentially do the following
		switch(counter)
		{
		case 1:
			lwfSprite.PlayAnimation(SamuraiSwordAnimation.Anim1, LWFAnimationClipType.PlayOnce, 0);
			break;
		case 2:
			lwfSprite.PlayAnimation(SamuraiSwordAnimation.Anim2, LWFAnimationClipType.PlayOnce, 0);
			break;
		case 3:
			lwfSprite.PlayAnimation(SamuraiSwordAnimation.Anim3, LWFAnimationClipType.PlayOnce, 0);
			break;
		case 4:
			lwfSprite.PlayAnimation(SamuraiSwordAnimation.Anim4, LWFAnimationClipType.PlayOnce, 0);
			break;
		case 5:
			lwfSprite.PlayAnimation(SamuraiSwordAnimation.Anim5, LWFAnimationClipType.PlayOnce, 0);
			// Setting the counter to 0 here makes it 1 after the increment below, so the sixth
			// swing plays Anim1 again.
			counter = 0;
			break;
		}

		counter++;
		AudioController.instance.PlaySound(swingSounds, gameObject, 1);
	}

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool isAttacked = base.AttackBoss (bodyPart, position);
		if(!bodyPart.bossScript.bossDead)
		{
			if(isAttacked)
			{
				//Launch the boss part off the boss
				Rigidbody rig = bodyPart.GetComponent<Rigidbody>();
				if(rig != null)
				{
					// VelocityChange ignores mass; the push is four times the offset from sword to
					// part, so parts farther away fly faster.
					rig.AddForce((rig.position - transform.position) * 4,  ForceMode.VelocityChange);
				}

				// Only at weaponLevel 1, on 10% of accepted hits, and only when the part is the
				// head.
				if(weaponLevel == 1 && Random.value < 0.1) //chance to sever head
				{
					if(bodyPart.bodyPartType == BodyPartType.Head)
					bodyPart.bossScript.CutInHalf(BodyPartType.Head, 5);
				}
			}
		}
		return isAttacked;
	}
}

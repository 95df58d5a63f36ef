using UnityEngine;

/// <summary>
/// Stage 20 vomit disgusts the boss it hits. Particles land many times a second, so hits count at most
/// once per hitCooldown.
/// </summary>
public class Stage20VomitScript : MonoBehaviour
{
	public float vomitDamage = 1f;
	public int dropCoins = 1;
	public float hitCooldown = 1f;

	private float lastHitTime = float.NegativeInfinity;

	public void VomitOnBoss(GameObject boss)
	{
		if (boss == null || Time.time - lastHitTime < hitCooldown)
		{
			return;
		}
		BodyPart bodyPart = boss.GetComponent<BodyPart>();
		if (bodyPart == null || bodyPart.bossScript == null)
		{
			return;
		}
		lastHitTime = Time.time;
		bodyPart.bossScript.AttackBoss(vomitDamage, 0f, WoundID.NoWound, WeaponID.StageWeapon, bodyPart, dropCoins, BossActionStateID.Disgusted);
	}
}

/*
 * Adds a splash to each boss hit the base weapon script accepts. A randomly rotated, scaled and
 * coloured splash effect is spawned slightly in front of the hit point, and then either the boss
 * pukes or the splash is attached to the struck body part.
 */
using UnityEngine;

public class PoopOnStickWeaponScript : FPSWeaponScript
{
	public GameObject splashPrefab;
	public Color[] colors;
	public float[] throwUpChance = {0.1f, 0.15f};

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool bodyPartIsAffected = base.AttackBoss(bodyPart, position);
		position.z -= 0.5f;
		//do itty bitty explosion shittery
		if(bodyPartIsAffected)
		{
			GameObject newGO = Singleton<StageController>.instance.CreateManagedPS(splashPrefab, position, Quaternion.Euler(Vector3.forward * Random.Range(-360f,360f)));
			//randomize the scale
			newGO.transform.localScale = Vector3.one * Random.Range(0.3f, 0.6f);

			//randomize the color
			newGO.GetComponent<tk2dSprite>().color = colors[Random.Range(0, colors.Length)];

			// throwUpChance is indexed by weaponLevel, so by default level 0 pukes on 10% of hits
			// and level 1 on 15%. On that path the splash is left unattached, and on a dead boss
			// nothing more happens.
			if(Random.value <= throwUpChance[weaponLevel])
			{
				BossScript boss = bodyPart.bossScript;
				if(!boss.bossDead)
				{
					boss.PlayExpression(BossExpression.Puke, 3, BossSound.Puke, true);
					GameObject pukePS = Instantiate(Resources.Load("Boss/BossPukePS")as GameObject, boss.head.transform.position + .1f * Vector3.back + boss.head.transform.rotation * (0.8f * Vector3.down), boss.head.transform.rotation) as GameObject;
					pukePS.transform.parent = boss.head.transform;
				}
			}
			else
				bodyPart.AttachGameObject(newGO, true);
		}
		return bodyPartIsAffected;
	}
}

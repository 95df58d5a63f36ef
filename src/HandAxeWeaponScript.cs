/*
 * A melee axe whose blood overlay darkens in steps as hits build up, while a repeating timer
 * slowly lowers the hit count. Damaging hits above weapon level 0 show and fade the overlay. At
 * level 1, a head hit has a 10% chance to cut the boss in half.
 */
using UnityEngine;

public class HandAxeWeaponScript : MeleeWeaponScript 
{
	public int hitsPerLevel = 3;
	public int subHitTime = 3;
	private int hitCount;
	private int newBloodLevel;
	private int currentBloodLevel;
	public GameObject bloodImage;
	private FadeScript fader;

	protected void Start()
	{
		// Every subHitTime seconds one hit is taken off the count, starting subHitTime seconds
		// after Start.
		InvokeRepeating("SubHitCount", this.subHitTime, this.subHitTime);
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		bool doDamage = base.AttackBoss(bodyPart, position);
		
		if (doDamage && this.weaponLevel > 0)
		{
			if (this.weaponLevel == 1 && Random.value < .1 && bodyPart.bodyPartType == BodyPartType.Head)
			{
				bodyPart.bossScript.CutInHalf(BodyPartType.Head, 5f);
			}

			// With hitsPerLevel 3, the count goes no higher than 10, and 10 / 3 still gives blood
			// level 3.
			if (hitCount <= this.hitsPerLevel * 3)
			{
				hitCount ++;
				UpdateBlood();
			}

			// Each damaging hit shows the overlay again by resetting its color, then fades it.
			this.bloodImage.GetComponent<tk2dSprite>().color = Color.white;
			if (this.fader == null)
			{
				this.fader = this.bloodImage.AddComponent<FadeScript>();
			}
			this.fader.FadeObject(.1f, 5f);
		}
		return doDamage;
	}

	private void UpdateBlood()
	{
		// Integer division: with hitsPerLevel 3, counts 0–2 give level 0, 3–5 level 1, 6–8 level 2
		// and 9–10 level 3.
		newBloodLevel = hitCount / hitsPerLevel;
		if (newBloodLevel != currentBloodLevel)
		{
			// Dropping back to level 0 leaves the current sprite as it is; the blood level is only
			// recalculated on a hit, not when the count decays.
			if (newBloodLevel == 0)
			{
			}
			else if (newBloodLevel == 1)
			{
				GHTool.ChangeSprite(this.bloodImage, "HandAxeBlood1");
			}
			else if (newBloodLevel == 2)
			{
				GHTool.ChangeSprite(this.bloodImage, "HandAxeBlood2");
			}
			else if (newBloodLevel == 3)
			{
				GHTool.ChangeSprite(this.bloodImage, "HandAxeBlood3");
			}
			currentBloodLevel = newBloodLevel;
		}
	}

	private void SubHitCount()
	{
		if (hitCount > 0)
		{
			hitCount --;
		}
	}
}

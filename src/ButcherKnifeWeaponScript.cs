/*
 * Makes a melee knife show more blood as it lands hits in quick succession. Hits raise a counter
 * that a timer lowers every subHitTime seconds, and the counter picks one of three blood sprites
 * that fade after each hit.
 */
using System;
using UnityEngine;

public class ButcherKnifeWeaponScript : MeleeWeaponScript
{
	protected void Start()
	{
		base.InvokeRepeating("SubHitCount", (float)this.subHitTime, (float)this.subHitTime);
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		bool flag = base.AttackBoss(bodyPart, position);
		if (flag)
		{
			// At level 1, a successful hit on the body has a 10% chance to cut the boss in half.
			if (this.weaponLevel == 1 && UnityEngine.Random.value < 0.1 && bodyPart.bodyPartType == BodyPartType.Body)
			{
				bodyPart.bossScript.CutInHalf(BodyPartType.Head, 5f);
			}
			// Counting stops at hitsPerLevel*3 + 1, which is 10 with the default of 3.
			if (this.hitCount <= this.hitsPerLevel * 3)
			{
				this.hitCount++;
				this.UpdateBlood();
			}
			// Each hit makes the blood fully visible again before restarting the fade.
			this.bloodImage.GetComponent<tk2dSprite>().color = Color.white;
			if (this.fader == null)
			{
				this.fader = this.bloodImage.AddComponent<FadeScript>();
			}
			this.fader.FadeObject(0.1f, 5f);
		}
		return flag;
	}

	private void UpdateBlood()
	{
		// Uses integer division: with 3 hits per level, 3–5 hits give level 1, 6–8 give 2 and 9–10
		// give 3. Level 0 keeps the current sprite, and decay only shows at the next hit.
		this.newBloodLevel = this.hitCount / this.hitsPerLevel;
		if (this.newBloodLevel != this.currentBloodLevel)
		{
			if (this.newBloodLevel == 1)
			{
				GHTool.ChangeSprite(this.bloodImage, "butcherKnifeBlood1");
			}
			else if (this.newBloodLevel == 2)
			{
				GHTool.ChangeSprite(this.bloodImage, "butcherKnifeBlood2");
			}
			else if (this.newBloodLevel == 3)
			{
				GHTool.ChangeSprite(this.bloodImage, "butcherKnifeBlood3");
			}
			this.currentBloodLevel = this.newBloodLevel;
		}
	}

	private void SubHitCount()
	{
		if (this.hitCount > 0)
		{
			this.hitCount--;
		}
	}

	public int hitsPerLevel = 3;

	public int subHitTime = 3;

	private int hitCount;

	private int newBloodLevel;

	private int currentBloodLevel;

	public GameObject bloodImage;

	private FadeScript fader;
}

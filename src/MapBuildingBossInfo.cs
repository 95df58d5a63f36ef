/*
 * Sets up one boss entry in a map building's info view according to the boss's unlock requirement
 * from BossModel.
 */
using System;
using UnityEngine;

public class MapBuildingBossInfo : MonoBehaviour 
{
	public GameObject bossHead;
	
	public tk2dSprite requirementImageWeapon;
	public tk2dSprite requirementImageHUD;
	public tk2dTextMesh requirementString;
	public tk2dSprite checkMark;
	
	public void SetupBuildingBossInfo(BossID bossID)
	{
		BossInfo info = BossModel.instance.GetBossInfo(bossID);
		if(info != null)
		{
			// Each requirement kind goes to its own setter. A null info or an unmatched
			// requirement leaves the widgets as they are.
			if(info.unlockRequirement == BossUnlockRequirement.None)
			{
				SetTypeNoRequirement();
			}
			else if(info.unlockRequirement == BossUnlockRequirement.Weapon)
			{
				SetTypeWeaponRequired(info.unlockID);
			}
			else if(info.unlockRequirement == BossUnlockRequirement.WeaponCount)
			{
				SetTypeWeaponCountRequired(info.unlockCount);
			}
			else if(info.unlockRequirement == BossUnlockRequirement.WeaponCategoryCount)
			{
				SetTypeWeaponCategoryCountRequired(info.unlockID, info.unlockCount);
			}
			else if(info.unlockRequirement == BossUnlockRequirement.Level)
			{
				SetTypeLevelRequired(info.unlockCount);
			}
			else if(info.unlockRequirement == BossUnlockRequirement.BossTrophy)
			{
				SetTypeBossTrophyRequired(info.unlockCount);
			}
		}	
	}
	
	private void SetTypeNoRequirement()
	{
		// With no requirement, the checkmark is marked complete, both requirement icons are hidden
		// and the text is blanked.
		SetCheckMarkCompleted(true);
		
		requirementImageWeapon.gameObject.SetActive(false);
		requirementImageHUD.gameObject.SetActive(false);
		requirementString.text = string.Empty;
	}
	
	private void SetTypeWeaponRequired(string requiredWeapon)
	{
		// Enum.Parse throws ArgumentException when the string names no WeaponID member, so
		// unlockID must match a member name exactly.
		WeaponID weapon = (WeaponID)Enum.Parse(typeof(WeaponID), requiredWeapon);
	}
	
	private void SetTypeWeaponCountRequired(int requiredWeaponNum)
	{
	}
	
	private void SetTypeWeaponCategoryCountRequired(string requiredWeaponCategory, int count)
	{	
		// The same exact-name rule applies here for WeaponCategory.
		WeaponCategory weaponCategory = (WeaponCategory)Enum.Parse(typeof(WeaponCategory), requiredWeaponCategory);
	}
	
	private void SetTypeLevelRequired(int requiredLevel)
	{
	}
	
	private void SetTypeBossTrophyRequired(int bossTrophyRequired)
	{
	}
	
	private void SetCheckMarkCompleted(bool completed)
	{
	}
}

/*
 * Fills one objective row of an ObjectivePanel with a localized title and description, progress,
 * up to two reward icons and a skip-or-collect button. Later it refreshes the progress, animates
 * the rewards away, and forwards button presses to the panel. InitContainer must run before
 * UpdateProgress or a press, since both use objInfo and panel. In the description, the first "###"
 * becomes a number and the first "[WEAPON]" becomes the localized weapon name looked up as the
 * weapon ID plus "_WEAPON".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectiveContainer : MonoBehaviour {

	public tk2dButton skipCollectButton;
	
	public GameObject categoryIcon;
	public GameObject rewardIcon1;
	public tk2dTextMesh rewardAmout1;
	public GameObject rewardIcon2;
	public tk2dTextMesh rewardAmout2;
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dTextMesh currentProgress;
	public tk2dTextMesh totalProgress;
	public GameObject skipIcon;
	public tk2dTextMesh skipAmount;
	public tk2dTextMesh skipText;
	public tk2dTextMesh collectText;

	public ObjectiveInfo objInfo { get; private set; }
	
	private ObjectivePanel panel;
	
	public void Start()
	{
		// The button reacts to the HUD camera, and presses go to ButtonHandler.
		skipCollectButton.viewCamera = Singleton<HUD>.instance.hudCamera;
		skipCollectButton.ButtonPressedEvent += ButtonHandler;
	}
	
	public void InitContainer(ObjectiveInfo iInfo, ObjectivePanel iPanel)
	{
		panel = iPanel;
		
		objInfo = iInfo;
				
		LocalizationModel localization = Singleton<LocalizationModel>.instance;
		
		localization.SetFont(title, false);
		title.text = localization.GetLocalizedString(iInfo.objectiveCategory.ToString());
		
		string locString = localization.GetLocalizedString(iInfo.objectiveID.ToString());
		
		// At init the placeholder shows the total. With a total of 10, "Kill ### birds" becomes
		// "Kill 10 birds".
		if(locString.Contains("###")){
			int initProgress = iInfo.totalProgress;
			locString = locString.Substring(0, locString.IndexOf("###")) + initProgress + locString.Substring(locString.IndexOf("###") + 3);
		}
		
		if(locString.Contains("[WEAPON]")){
			if(iInfo.weapon == WeaponID.NoWeapon){
				Debug.LogError("No Weapon ID for this Objective");
			}
			// The 8 skips the length of "[WEAPON]". A NoWeapon ID is logged and still looked up.
			locString = locString.Substring(0, locString.IndexOf("[WEAPON]")) + localization.GetLocalizedString(iInfo.weapon + "_WEAPON") + locString.Substring(locString.IndexOf("[WEAPON]") + 8);
		}
		
		
		
		localization.SetFont(description, false);
		description.text = locString;
		
		
		// For these languages the button is widened by 40, while the skip text and icon are moved
		// 0.2 further apart to make room for the longer label.
		if(localization.currentLanguage == Language.Japanese ||
			localization.currentLanguage == Language.Danish ||
				localization.currentLanguage == Language.Dutch ||
					localization.currentLanguage == Language.Norwegian ||
						localization.currentLanguage == Language.Russian ||
							localization.currentLanguage == Language.Swedish){
			Vector2 dimens = skipCollectButton.gameObject.GetComponent<tk2dSlicedSprite>().dimensions;
			dimens.x += 40f;
			skipCollectButton.gameObject.GetComponent<tk2dSlicedSprite>().dimensions = dimens;
			
			Vector3 skipTextPos = skipText.gameObject.transform.localPosition;
			skipTextPos.x -= 0.2f;
			skipText.gameObject.transform.localPosition = skipTextPos;
			
			Vector3 skipIconPos = skipIcon.transform.localPosition;
			skipIconPos.x += 0.2f;
			skipIcon.transform.localPosition = skipIconPos;
		}
		
		localization.SetFont(skipText, false);
		skipText.text = localization.GetLocalizedString("SKIP");		
		
		localization.SetFont(collectText, false);
		collectText.text = localization.GetLocalizedString("COLLECT");

		currentProgress.text = iInfo.currentProgress + " ";
		
		totalProgress.text = "/ " + iInfo.totalProgress;
		
		
		// Coin always takes slot 1. Diamond and heart take slot 1 if it is still free and slot 2
		// otherwise, and XP always takes slot 2. Coin plus XP gives gold in slot 1 and XP in slot
		// 2. Coin, diamond and XP give gold in slot 1 and XP in slot 2, because the later write to
		// slot 2 replaces the diamond.
		bool first = true;
		
		if(iInfo.rewardCoin != 0)
		{
			GHTool.ChangeSprite(rewardIcon1, "goldIcon");
			rewardAmout1.text = iInfo.rewardCoin + string.Empty;
			first = false;
		}
		if(iInfo.rewardDiamond != 0)
		{
			if(first)
			{
				GHTool.ChangeSprite(rewardIcon1, "diamondIcon");
				rewardAmout1.text = iInfo.rewardDiamond + string.Empty;
				first = false;
			}
			else
			{
				GHTool.ChangeSprite(rewardIcon2, "diamondIcon");
				rewardAmout2.text = iInfo.rewardDiamond + string.Empty;	
			}
		}
		if(iInfo.rewardHeart != 0)
		{
			if(first)
			{
				GHTool.ChangeSprite(rewardIcon1, "heartIcon");
				rewardAmout1.text = iInfo.rewardHeart + string.Empty;
				first = false;
			}
			else
			{
				GHTool.ChangeSprite(rewardIcon2, "heartIcon");
				rewardAmout2.text = iInfo.rewardHeart + string.Empty;	
			}
		}
		if(iInfo.rewardXP != 0)
		{
			GHTool.ChangeSprite(rewardIcon2, "xpIcon");
			rewardAmout2.text = iInfo.rewardXP + string.Empty;
		}
		
		
		// A collectable objective shows only the collect text. Any other shows the skip text and
		// icon with its diamond cost.
		if(iInfo.isCollectable())
		{
			collectText.gameObject.SetActive(true);
			skipIcon.SetActive(false);
			skipText.gameObject.SetActive(false);
		}
		else
		{
			collectText.gameObject.SetActive(false);
			skipIcon.SetActive(true);
			skipText.gameObject.SetActive(true);
			skipAmount.text = iInfo.skipDiamond + string.Empty;
		}
		
	}
	
	public void UpdateProgress()
	{
		currentProgress.text = objInfo.currentProgress + " ";
		
		// This only switches to the collect state. It never switches back to skip.
		if(objInfo.isCollectable())
		{
			collectText.gameObject.SetActive(true);
			skipIcon.SetActive(false);
			skipText.gameObject.SetActive(false);
			
		}
		
		string locString = Singleton<LocalizationModel>.instance.GetLocalizedString(objInfo.objectiveID.ToString());
		
		if(locString.Contains("###")){
			// Here the placeholder shows the amount left. With a total of 10 and progress of 4, it
			// shows 6.
			int updateProgress = objInfo.totalProgress - objInfo.currentProgress;
			locString = locString.Substring(0, locString.IndexOf("###")) + updateProgress + locString.Substring(locString.IndexOf("###") + 3);
		}
		
		if(locString.Contains("[WEAPON]")){
			if(objInfo.weapon == WeaponID.NoWeapon){
				Debug.LogError("No Weapon ID for this Objective");
			}
			// This inserts the localized weapon name, as InitContainer does.
			locString = locString.Substring(0, locString.IndexOf("[WEAPON]")) + Singleton<LocalizationModel>.instance.GetLocalizedString(objInfo.weapon + "_WEAPON") + locString.Substring(locString.IndexOf("[WEAPON]") + 8);
		}
		
		description.text = locString;
		
	}
	
	/// <summary>
	/// Every press, skip or collect, reports this row's objective to the owning panel, which
	/// decides what happens.
	/// </summary>
	private void ButtonHandler(tk2dButton iButton)
	{
		panel.ClickedOn(objInfo);
	}
	
	public void AnimateRewards()
	{
		// Started by name so DestroyContainer can stop it with the same string.
		StartCoroutine("AnimateRewardsEnum");
	}
	/// <summary>
	/// Fades the reward icons and amounts out over 0.5 s, lifts the icons by 1 unit, and then waits
	/// 1 s.
	/// </summary>
	public IEnumerator AnimateRewardsEnum()
	{
		GHTool.FadeTo(rewardIcon1, 0.0f, 0.5f);
		GHTool.FadeTo(rewardIcon2, 0.0f, 0.5f);
		GHTool.FadeTo(rewardAmout1.gameObject, 0.0f, 0.5f);
		GHTool.FadeTo(rewardAmout2.gameObject, 0.0f, 0.5f);
		GHTool.MoveBy(rewardIcon1, new Vector3(0.0f, 1.0f, 0.0f), 0.5f);
		GHTool.MoveBy(rewardIcon2, new Vector3(0.0f, 1.0f, 0.0f), 0.5f);
		yield return new WaitForSeconds(1.0f);
	}
	
	public void DestroyContainer()
	{
		StopCoroutine("AnimateRewardsEnum");
		Destroy(gameObject);
	}
}

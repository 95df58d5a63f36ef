/*
 * Previews boss customization on a set of LWF body-part sprites that start hidden. InitBossLWF
 * holds each part on its clip in Stop mode and sets isInit. UpdateBossLWF applies a picked option
 * to the head sprite's MeshRenderer through BossController. The nose texture depends on nose, face
 * blemish and skin together, so the panel caches those three IDs and reapplies the nose whenever
 * the nose or the skin changes. UpdateCurrentID reloads that cache from the local boss.
 */
using UnityEngine;

public class CustomizationPanel : MonoBehaviour {
	
	/// <summary>
	/// Set in Start, so UpdateBossLWF needs Start to have run first.
	/// </summary>
	private BossController bc;
	
	public BossLWFSprite face;
	public BossLWFSprite headSkin;
	public BossLWFSprite bodySkin;
	public BossLWFSprite leftArmSkin;
	public BossLWFSprite leftLegSkin;
	public BossLWFSprite rightArmSkin;
	public BossLWFSprite rightLegSkin;
	
	public BossLWFSprite bodyClothes;
	public BossLWFSprite leftArmClothes;
	public BossLWFSprite leftLegClothes;
	public BossLWFSprite rightArmClothes;
	public BossLWFSprite rightLegClothes;
	
	/// <summary>
	/// The nose and blemish cache hold their default values until UpdateCurrentID or a nose pick
	/// sets them.
	/// </summary>
	private SkinID currentSkin = SkinID.White;
	private NoseID currentNose;
	private FaceBlemishID currentFB;
	
	public bool isInit = false;

	void Start () {
		bc = Singleton<BossController>.instance;
		
		ShowBossLWF(false);
	}
	
	public void UpdateCurrentID()
	{
		BossInfo bossInfo = Singleton<BossController>.instance.GetLocalBoss().currentBossInfo;
		currentSkin = bossInfo.skinID;
		currentNose = bossInfo.noseID;
		currentFB = bossInfo.faceBlemishID;
	}

	public void UpdateBossLWF(BossCustomizationCategory iCategory, int iCustomization)
	{
		if(iCategory == BossCustomizationCategory.Nose)
		{			
			BossCustomizationInfo bioinfo = Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(iCategory, iCustomization);

			// The skin comes from the local boss; the nose and blemish are the picked ones.
			UpdateCurrentID();

			// The picked index doubles as the nose ID. The blemish comes from the customization
			// info for that pick.
			currentNose = (NoseID)iCustomization;
			currentFB = bioinfo.faceBlemishID;
			
			bc.SwitchNoseCustomization(headSkin.GetComponentInChildren<MeshRenderer>(), iCustomization, (int)currentFB, currentSkin);
		} 
		else 
		{
			bc.SwitchCustomization(headSkin.GetComponentInChildren<MeshRenderer>(), iCategory, iCustomization);
			
			//nose update for skin change here
			if(iCategory == BossCustomizationCategory.Skin)
			{				
				// The nose is redrawn with the new skin plus the cached nose and blemish, as last
				// set by UpdateCurrentID or a nose pick.
				currentSkin = (SkinID)iCustomization;
				
				bc.SwitchNoseCustomization(headSkin.GetComponentInChildren<MeshRenderer>(), (int)currentNose, (int)currentFB, currentSkin);
			}
		}
	}
	
	public void InitBossLWF()
	{
		// The face gets no clip here. The other eleven parts are each set to their matching clip
		// in Stop mode.
		headSkin.PlayAnimation(BossAnimations.Head, LWFAnimationClipType.Stop);
		bodySkin.PlayAnimation(BossAnimations.BodySkin, LWFAnimationClipType.Stop);
		leftArmSkin.PlayAnimation(BossAnimations.ArmLeftSkin, LWFAnimationClipType.Stop);
		leftLegSkin.PlayAnimation(BossAnimations.LegLeftSkin, LWFAnimationClipType.Stop);
		rightArmSkin.PlayAnimation(BossAnimations.ArmRightSkin, LWFAnimationClipType.Stop);
		rightLegSkin.PlayAnimation(BossAnimations.LegRightSkin, LWFAnimationClipType.Stop);
		bodyClothes.PlayAnimation(BossAnimations.BodyClothes, LWFAnimationClipType.Stop);
		leftArmClothes.PlayAnimation(BossAnimations.ArmLeftClothes, LWFAnimationClipType.Stop);
		leftLegClothes.PlayAnimation(BossAnimations.LegLeftClothes, LWFAnimationClipType.Stop);
		rightArmClothes.PlayAnimation(BossAnimations.ArmRightClothes, LWFAnimationClipType.Stop);
		rightLegClothes.PlayAnimation(BossAnimations.LegRightClothes, LWFAnimationClipType.Stop);
		
		isInit = true;
	}
	
	public void ShowBossLWF(bool iShow)
	{
		// Toggles all twelve part objects, face included, with no effect on isInit.
		face.gameObject.SetActive(iShow);
		headSkin.gameObject.SetActive(iShow);
		bodySkin.gameObject.SetActive(iShow);
		leftArmSkin.gameObject.SetActive(iShow);
		leftLegSkin.gameObject.SetActive(iShow);
		rightArmSkin.gameObject.SetActive(iShow);
		rightLegSkin.gameObject.SetActive(iShow);
		bodyClothes.gameObject.SetActive(iShow);
		leftArmClothes.gameObject.SetActive(iShow);
		leftLegClothes.gameObject.SetActive(iShow);
		rightArmClothes.gameObject.SetActive(iShow);
		rightLegClothes.gameObject.SetActive(iShow);
	}
}

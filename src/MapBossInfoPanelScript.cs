/*
 * Fills the boss panel from BossModel, slides it up from below the HUD camera's view, and on play
 * asks StageController to load the boss stage, spawning the boss only if the load callback reports
 * success. InitializePanel sets the reward slots, the button handler and the localized texts.
 * Start computes the two slide heights and runs the upward move. Closing reverses the move before
 * the base class close runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Slide-up panel for a boss, showing three reward slots and a play button that loads the boss
/// stage and spawns the boss in it.
/// </summary>
public class MapBossInfoPanelScript : AlertPanelScript
{
	public tk2dTextMesh rewardsText;
	public tk2dTextMesh playButtonText;
	
	public tk2dSprite[] rewardImagesHUD;
	public tk2dSprite[] rewardImagesWeaponPart;
	public tk2dTextMesh[] rewardTexts;
	
	public tk2dUIItem playButton;
	
	public BossLWFSprite bossHeadLWF;
	
	private BossID panelBoss;
	private StageID bossStage;

	private float upY;
	private float downY;
	
	private float panelUpOffset = .75f;
	private float panelDownOffset = -4f;
	
	private float destroyTime = 0.25f;
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		// Heights are measured from the bottom edge of the HUD camera view. With orthographicSize
		// 5, upY is -4.25 and downY is -9, so the panel travels 4.75 units.
		float yOffset = Singleton<HUD>.instance.hudCamera.orthographicSize;
		upY = -yOffset + panelUpOffset;
		downY = -yOffset + panelDownOffset;
		
		MoveUp();			
	}
	
	public void InitializePanel(BossID panelBoss, StageID bossStage)
	{
		this.panelBoss = panelBoss;
		this.bossStage = bossStage;
		
		// Without info, all three slots stay as laid out in the prefab. Each ShowReward call
		// indexes the three arrays by slot 0 to 2, so each array needs at least three entries.
		BossInfo info = Singleton<BossModel>.instance.GetBossInfo(this.panelBoss);
		if(info != null)
		{
			ShowReward(info.rewardType1, info.rewardCount1, info.rewardID1, 0);
			ShowReward(info.rewardType2, info.rewardCount2, info.rewardID2, 1);
			ShowReward(info.rewardType3, info.rewardCount3, info.rewardID3, 2);
		}
		
		// Each call adds another subscription, so PlayButtonPressed runs once per InitializePanel
		// call on this panel.
		playButton.OnClick += PlayButtonPressed;
		
		UpdateLanguage();
	}
	
	private void ShowReward(BossRewardType rewardType, int count, WeaponPartID rewardID, int rewardNumber)
	{
		// None hides both icons and blanks the count. WeaponPart keeps only the weapon-part icon.
		// The other types keep only the HUD icon and swap its sprite for Coins, Diamonds or
		// Hearts; any other type keeps the prefab's HUD sprite.
		if(rewardType == BossRewardType.None)
		{
			rewardImagesHUD[rewardNumber].gameObject.SetActive(false);
			rewardImagesWeaponPart[rewardNumber].gameObject.SetActive(false);
			rewardTexts[rewardNumber].text = string.Empty;
		}
		else if(rewardType == BossRewardType.WeaponPart)
		{
			rewardImagesHUD[rewardNumber].gameObject.SetActive(false);
			rewardTexts[rewardNumber].text = count.ToString();
		}
		else
		{
			rewardImagesWeaponPart[rewardNumber].gameObject.SetActive(false);
			rewardTexts[rewardNumber].text = count.ToString();
			
			if(rewardType == BossRewardType.Coins)
			{
				rewardImagesHUD[rewardNumber].SetSprite("goldIcon");	
			}
			else if(rewardType == BossRewardType.Diamonds)
			{
				rewardImagesHUD[rewardNumber].SetSprite("diamondIcon");	
			}
			else if(rewardType == BossRewardType.Hearts)
			{
				rewardImagesHUD[rewardNumber].SetSprite("heartButton");	
			}
		}
		
	}
	
	private void PlayButtonPressed()
	{
		Singleton<StageController>.instance.LoadStage(bossStage, delegate(bool loaded) {
			if (loaded)
			{
				Singleton<BossController>.instance.SpawnBoss(panelBoss, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
			}
		});
		// The panel closes at once. The boss is spawned later, from the load callback, which reads
		// panelBoss from this object.
		Destroy();
	}
	
	protected override void HideAndDestroyPanel ()
	{
		StartCoroutine(MoveDownAndDestroy());
	}
	
	IEnumerator MoveDownAndDestroy()                                                                                                                                                       
	{
		GHTool.MoveTo(gameObject,
		              new Vector3(transform.localPosition.x, downY, transform.localPosition.z),
		              destroyTime);
		// Waiting the same 0.25 s as the tween lets the slide finish before the base close runs.
		yield return new WaitForSeconds(destroyTime);
		base.HideAndDestroyPanel();
	}
	
	private void MoveUp()
	{
		GHTool.Move(gameObject,
		            new Vector3(transform.localPosition.x, downY, transform.localPosition.z),
		            new Vector3(transform.localPosition.x, upY, transform.localPosition.z),
		            destroyTime);
	}
	
	public void UpdateLanguage()
	{
		LocalizationModel loc = Singleton<LocalizationModel>.instance;
		// The enum names of the boss and stage double as localization keys, so this must run after
		// both fields are set.
		title.text = loc.GetLocalizedString(panelBoss.ToString());
		description.text = loc.GetLocalizedString(bossStage.ToString());
		rewardsText.text = loc.GetLocalizedString("REWARDS");
		playButtonText.text = loc.GetLocalizedString("PLAY");
	}
}

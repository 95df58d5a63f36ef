/*
 * Crown boss popup. When a window is open it shows the engage section with the diamond reward.
 * Otherwise it shows the gone section with the schedule and a notification toggle. Button handlers
 * are attached in Awake and removed in Destroy. Engage hands off to the controller and closes the
 * panel.
 */
using System;
using UnityEngine;

public class CrownBossPanel : PanelScript
{
	public tk2dUIItem			smallCloseButton;
	public tk2dTextMesh			titleText;
	
	
	public GameObject			engageableContainer;
	public tk2dTextMesh			engageableDescription;
	public tk2dUIItem			enageButton;
	public tk2dTextMesh			enageButtonText;
	
	public GameObject			goneContainer;
	public tk2dTextMesh			goneDescription;
	
	public tk2dTextMesh			scheduleText;
	
	public GameObject			yesSprite;
	public GameObject			noSprite;
	public tk2dTextMesh			notifactionDescription;
	public tk2dUIItem 			notifactionButton;
	
	protected override void Awake()
	{
		// Each subscription here has a matching removal in Destroy.
		smallCloseButton.OnClick				+= CloseButtonClicked;
		enageButton.OnClick						+= EngageButtonClicked;
		notifactionButton.OnClick				+= NotifactionButtonClicked;
	}
	
	protected override void Start()
	{
		base.Start();
		
		// The state is read once at Start, so the panel does not change if a window opens or
		// closes while it is showing.
		Initialize();
		
	}
	
		
    public override void Destroy()
	{	
		base.Destroy();
		
		smallCloseButton.OnClick				-= CloseButtonClicked;
		enageButton.OnClick						-= EngageButtonClicked;
		notifactionButton.OnClick				-= NotifactionButtonClicked;

	}		
	
	private void Initialize()
	{
		LocalizationModel lm = Singleton<LocalizationModel>.instance;
		lm.SetFont(titleText);
		titleText.text = lm.GetLocalizedString("CROWN_BOSS");
		
		
		// Only one of the two containers stays active. The schedule and notification texts are
		// filled only when the boss is gone.
		if(Singleton<CrownBossModel>.instance.IsCrownBossAvailable())
		{
			goneContainer.SetActive(false);
			
			
			string engageableDescriptionString = lm.GetLocalizedString("CROWN_BOSS_HERE");
			
			// [XXX] in the localized text becomes the diamond reward amount.
			engageableDescriptionString = engageableDescriptionString.Replace("[XXX]", ServerVarsModel.crownBossDiamond.ToString());
			
			
			lm.SetFont(engageableDescription);
			engageableDescription.text = engageableDescriptionString;
			
			lm.SetFont(enageButtonText);
			enageButtonText.text = lm.GetLocalizedString("ENGAGE");
		}
		else
		{
			engageableContainer.SetActive(false);
			
			
			string goneDescriptionString = Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_GONE");
			
			goneDescriptionString = goneDescriptionString.Replace("[XXX]", ServerVarsModel.crownBossDiamond.ToString());
			
			lm.SetFont(goneDescription);
			goneDescription.text = goneDescriptionString;
			
			scheduleText.text = Singleton<CrownBossModel>.instance.GetTimesAvailableDescription();
			
			
			lm.SetFont(notifactionDescription);
			notifactionDescription.text = lm.GetLocalizedString("CROWN_BOSS_NOTIFICATION");
			
			
			// The yes and no sprites are always set opposite to each other, to show the stored
			// flag.
			if(Singleton<CrownBossModel>.instance.crownBossNotificationsEnabled)
			{
				yesSprite.SetActive(true);
				noSprite.SetActive(false);
			}
			else
			{
				yesSprite.SetActive(false);
				noSprite.SetActive(true);
			}
			
		}
	}	
	
	
	
	private void CloseButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		
		Destroy();
	}
	
	private void EngageButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		
		
		// The controller runs its own availability and sync checks. The panel closes whether or
		// not a battle starts.
		Singleton<CrownBossController>.instance.EngageCrownBossBattle();
		
		
		Destroy();
	}
	
	private void NotifactionButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
				
		
		Singleton<CrownBossModel>.instance.ToggleCrownBossNotifications();
		
		
		// The flag is read after the toggle, so the sprites show the new value.
		if(Singleton<CrownBossModel>.instance.crownBossNotificationsEnabled)
		{
			yesSprite.SetActive(true);
			noSprite.SetActive(false);
		}
		else
		{
			yesSprite.SetActive(false);
			noSprite.SetActive(true);
		}
	}
}

/*
 * Message shown after a verified crown boss win. The creator must call Initialize with the morning
 * and bonus flags, which wires the button and builds the text. OK returns to the last map and
 * closes the panel.
 */
using System;
using UnityEngine;

public class CrownBossRewardPanel : PanelScript
{
	public tk2dTextMesh		titleText;
	
	public tk2dTextMesh		description;
	
	
	public tk2dUIItem		okayButton;
	public tk2dTextMesh		okayButtonText;
	
	
	public void Initialize(bool isMorning, bool isBonus)
	{
		// Subscribed here instead of in Awake, so only an initialized panel holds the handler.
		// Destroy removes it.
		okayButton.OnClick				+= HandleOkayButton;
		
		titleText.text = Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS")+" "+Singleton<LocalizationModel>.instance.GetLocalizedString("REWARD");
		okayButtonText.text = Singleton<LocalizationModel>.instance.GetLocalizedString("PANEL_OKAY");
		
		
		string descriptionString = string.Empty;
		
		descriptionString += Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_BEATEN").Replace("[XXX]",ServerVarsModel.crownBossDiamond.ToString());
		
		if(isMorning)
		{		
			// A morning win adds a line that points the player to the evening start time.
			descriptionString += "\n"+Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_BEAT_AGAIN_LATER").Replace("[XXX]",Singleton<CrownBossModel>.instance.GetEveningTimeString());
		}
		
		if(isBonus)
		{
			// A bonus adds a line with the extra diamond amount, on top of the base amount shown
			// above.
			descriptionString += "\n"+Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_BEATEN_GOT_BONUS").Replace("[XXX]",ServerVarsModel.crownBossBonusDiamond.ToString());
		}
		
		description.text = descriptionString;
	}
	
	
	public override void Destroy()
	{	
		okayButton.OnClick				-= HandleOkayButton;
		
		base.Destroy();
	}
	
	private void HandleOkayButton()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		
		
		// The map is loaded before the panel closes itself.
		Singleton<MapController>.instance.LoadLastMap(false);
		Destroy();
	}
}

using UnityEngine;

/// <summary>
/// The blood panel: the blood colour the weapons use (GameModel.optionBloodID). The buttons sit in
/// bloodGroup in BloodID order.
/// </summary>
public class BloodPanelScript : AlertPanelScript
{
	public tk2dUIToggleButtonGroup bloodGroup;

	protected override void Start()
	{
		base.Start();
		bloodGroup.SelectedIndex = (int)Singleton<GameModel>.instance.optionBloodID;
		bloodGroup.OnChange += BloodChanged;
	}

	protected override void UpdateLanguage(Language language)
	{
		base.UpdateLanguage(language);
		SetTitle("BLOOD");
	}

	private void BloodChanged(tk2dUIToggleButtonGroup group)
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<GameModel>.instance.optionBloodID = (BloodID)group.SelectedIndex;
	}
}

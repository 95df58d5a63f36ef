using UnityEngine;

/// <summary>
/// The options panel (OptionPanelPrefab): the game's language and push notifications. The language
/// buttons sit in languageGroup in Language order.
/// </summary>
public class OptionsPanelScript : AlertPanelScript
{
	public tk2dUIToggleButtonGroup languageGroup;
	public tk2dUIToggleButton pushNotificationsToggle;
	public tk2dTextMesh pushNotificationsText;

	protected override void Start()
	{
		base.Start();
		// The current choices are shown before the handlers are hooked up.
		languageGroup.SelectedIndex = (int)Singleton<LocalizationModel>.instance.currentLanguage;
		pushNotificationsToggle.IsOn = Singleton<PlayerModel>.instance.optionPushNotifications;
		languageGroup.OnChange += LanguageChanged;
		pushNotificationsToggle.OnToggle += PushNotificationsToggled;
	}

	protected override void UpdateLanguage(Language language)
	{
		base.UpdateLanguage(language);
		SetTitle("OPTIONS");

		LocalizationModel localizationInstance = Singleton<LocalizationModel>.instance;
		localizationInstance.SetFont(pushNotificationsText);
		pushNotificationsText.text = localizationInstance.GetLocalizedString("PUSH_NOTIFICATIONS");
	}

	private void LanguageChanged(tk2dUIToggleButtonGroup group)
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<LocalizationModel>.instance.currentLanguage = (Language)group.SelectedIndex;
	}

	private void PushNotificationsToggled(tk2dUIToggleButton toggle)
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<PlayerModel>.instance.optionPushNotifications = toggle.IsOn;
		Singleton<LocalNotificationController>.instance.RegisterLocalNotifications();
	}
}

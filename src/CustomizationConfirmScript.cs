/*
 * Confirmation dialog for customization. Declining also force-hides the HUD customization panel
 * before the base handling, and the description is localized again when the language changes.
 */
using UnityEngine;

public class CustomizationConfirmScript : AlertPanelScript
{
    protected override void YesButtonHandler()
    {
		base.YesButtonHandler();
    }
	
	protected override void NoButtonHandler()
	{
		// The panel is hidden before the base handler runs.
		Singleton<HUD>.instance.ForceHideCustomizationPanel();
		
		base.NoButtonHandler();
	}
	
	protected override void UpdateLanguage(Language language)
	{
		this.description.text = Singleton<LocalizationModel>.instance.GetLocalizedString("CONFIRM_CUSTOMIZATION_DESC");
		
		base.UpdateLanguage(language);
	}
}

/*
 * One row in the customization scroll lists. The panel calls Initialize right after instantiating
 * the row; it wires the tap handler, sets the localized name, and shows a lock with the unlock
 * level while the player's level is below it. Taps go back to the owning panel's ButtonPressed,
 * which decides whether the row can be chosen. The panel also drives SetSelected and
 * SetUnlockedStar.
 */
using UnityEngine;

public class WeaponCustomizationPanelListItem : MonoBehaviour {

	
	public tk2dTextMesh nameText;
	public tk2dTextMesh unlockLevelText;
	
	public GameObject lockedSprite;
	public GameObject selectedSprite;
	public GameObject upgradeStar;
	
	public WeaponCustomizationSprite mainSprite;
	public UIButton clickAreaButton;
	
	WeaponCustomizationPanel ownerPanel;
	WeaponCustomizationID weaponCustomizationID;
	
	
	public void Initialize(WeaponCustomizationID weaponCustomizationID, WeaponCustomizationPanel ownerPanel)
	{
		Singleton<GameController>.instance.LanguageChangedDelegate += LanguageChanged;
		GetComponent<UIListItemContainer>().ScanChildren();
		clickAreaButton.AddInputDelegate(ButtonClicked);
		
		this.weaponCustomizationID = weaponCustomizationID;
		this.ownerPanel = ownerPanel;
		
		selectedSprite.SetActive(false);
		
		if(weaponCustomizationID == WeaponCustomizationID.None)
		{
			lockedSprite.SetActive(false);
			unlockLevelText.gameObject.SetActive(false);
			// The name key is the ID's enum name followed by "_WeaponCustomization"; the None row
			// keeps its main sprite untouched.
			nameText.text = Singleton<LocalizationModel>.instance.GetLocalizedString(weaponCustomizationID+"_WeaponCustomization");
		}
		else
		{
			mainSprite.SetCustomization(weaponCustomizationID);
			
			nameText.text = Singleton<LocalizationModel>.instance.GetLocalizedString(weaponCustomizationID+"_WeaponCustomization");
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.allCustomizationInfo[weaponCustomizationID];
			
			// The lock state is decided once here: with levelToUnlock 5, a level 3 player sees "5"
			// and a gray sprite, while at level 5 the lock and label are hidden. Later level-ups
			// do not update an existing row.
			if((int) Singleton<PlayerModel>.instance.level < info.levelToUnlock)
			{
				unlockLevelText.text = ""+info.levelToUnlock;
				mainSprite.SetMatColor(Color.gray);
			}
			else
			{
				lockedSprite.SetActive(false);
				unlockLevelText.gameObject.SetActive(false);
			}
		}
	}
	
	void LanguageChanged(Language language)
	{
		LocalizationModel localizationModel = Singleton<LocalizationModel>.instance;
		
		localizationModel.SetFont(nameText, false);
		nameText.text = Singleton<LocalizationModel>.instance.GetLocalizedString(weaponCustomizationID+"_WeaponCustomization");
		
	}
	
	public void SetSelected(bool selected)
	{
		selectedSprite.SetActive(selected);
	}
	
	void ButtonClicked(ref POINTER_INFO ptr)
	{
		// Only tap events are forwarded; every other pointer event is ignored.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP){
			ownerPanel.ButtonPressed(weaponCustomizationID);
		}
		
	}
	
	
	public void SetUnlockedStar()
	{
		upgradeStar.SetActive(true);
		
	}
	
	/// <summary>
	/// Removes the language subscription made in Initialize; OnDestroy calls this.
	/// </summary>
	void Destroy()
	{
		Singleton<GameController>.instance.LanguageChangedDelegate -= LanguageChanged;
	}
	
	void OnDestroy()
	{
		Destroy();
	}
	
}

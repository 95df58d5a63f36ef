using UnityEngine;

/// <summary>
/// Shown in the paint panel for a weapon that has no paintable model: the weapon's plain icon and
/// name.
/// </summary>
public class WeaponCustomizationPrefabNone : MonoBehaviour
{
	public tk2dSprite weaponIcon;
	public tk2dTextMesh weaponNameText;

	public void Initialize(WeaponID weaponID)
	{
		if (weaponIcon != null)
		{
			GHTool.ChangeSprite(weaponIcon, "weaponIcon" + weaponID);
		}
		if (weaponNameText != null)
		{
			LocalizationModel localization = Singleton<LocalizationModel>.instance;
			localization.SetFont(weaponNameText);
			weaponNameText.text = localization.GetLocalizedString(weaponID + "_WEAPON");
		}
	}
}

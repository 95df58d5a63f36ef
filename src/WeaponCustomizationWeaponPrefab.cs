using UnityEngine;

/// <summary>
/// The weapon shown in the paint panel; it wears the paint being looked at on every paintable
/// part, as the weapon itself does in play.
/// </summary>
public class WeaponCustomizationWeaponPrefab : MonoBehaviour
{
	public void SetCustomization(WeaponCustomizationID id)
	{
		WeaponCustomizationSprite[] customizationSprites = GetComponentsInChildren<WeaponCustomizationSprite>(true);
		foreach (WeaponCustomizationSprite customizationSprite in customizationSprites)
		{
			if (customizationSprite != null)
			{
				customizationSprite.SetCustomization(id);
			}
		}
	}
}

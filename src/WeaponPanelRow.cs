/*
 * Fills one scroll-list row with up to three weapon items made from a prefab, makes them its
 * children, and rescans the row's list container so it picks up the new children.
 */
using UnityEngine;

public class WeaponPanelRow : MonoBehaviour 
{
	public void Initialize(WeaponID[] weapons)
	{
		GameObject weaponPanelItemPrefab = Resources.Load<GameObject>("Prefabs/HUD/WeaponPanelItemPrefab");
		
		for(int i = 0; i <= 2; i++)
		{
			if(i >= weapons.Length)
			{
				break;
			}

			// hide these weapons from the menu while in review
			if(ServerVarsModel.inReview == true)
			{
				WeaponID weaponID = weapons[i];
				// A skipped weapon leaves its slot empty; later items keep their own positions.
				if(weaponID == WeaponID.PoopOnStick || weaponID == WeaponID.FPSHamsterGun || weaponID == WeaponID.DiarrheaGun)
				{
					continue;
				}
			}

			GameObject weaponPanelItem = (GameObject) Instantiate(weaponPanelItemPrefab);
			weaponPanelItem.transform.parent = transform;
			// Slots sit 2.25 units apart around the row's centre: i = 0, 1, 2 gives x = −2.25, 0,
			// 2.25.
			weaponPanelItem.transform.localPosition = new Vector3(2.25f * (i - 1), 0, 0);
			weaponPanelItem.GetComponent<WeaponPanelItem>().Initialize(weapons[i]);
		}
		
		GetComponent<UIListItemContainer>().ScanChildren();
	}
}

/*
 * Keeps one WeaponManager per WeaponID, instantiating each from a Resources prefab the first time
 * it is selected and reusing it afterwards. Switching to another weapon deselects the current
 * manager first. Upgrades and customizations reach only managers already created. Each touch is
 * routed to the manager that was current when the touch began. OnDestroy destroys every cached
 * manager's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProxyWeaponController : MonoBehaviour {

	public WeaponManager currentWeaponManager { get; private set; }

	Dictionary<WeaponID, WeaponManager> activeWeaponManagers = new Dictionary<WeaponID, WeaponManager>();
	Dictionary<int, WeaponManager> activeTouches = new Dictionary<int, WeaponManager>();

	public void SelectWeapon(WeaponID weaponID, WeaponLevel weaponLevel) {
		// Reselecting the current weapon skips deselection and ignores weaponLevel.
		if(currentWeaponManager != null && currentWeaponManager.weaponID == weaponID) {
			//will reselect the weapon even if it's currently selected.
			currentWeaponManager.ReselectWeapon();
			return;
		}

		DeselectCurrentWeapon();

		if(weaponID == WeaponID.None) {
			return;
		}

		// The null check also catches a cached manager whose GameObject was destroyed, because
		// Unity's == reports destroyed objects as null. A reused manager keeps its stored level,
		// and weaponLevel is not reapplied.
		if(activeWeaponManagers.ContainsKey(weaponID) && activeWeaponManagers[weaponID] != null) {
			currentWeaponManager = activeWeaponManagers[weaponID];
			currentWeaponManager.ReselectWeapon();
		}
		else {
			GameObject weaponManagerPrefab = GetWeaponManagerPrefab(weaponID);
			if(weaponManagerPrefab == null) {
				Debug.LogError("<" + weaponID + "> weapon manager prefab not found");
				return;
			}

			GameObject newWeaponManager = Instantiate(weaponManagerPrefab) as GameObject;
			currentWeaponManager = newWeaponManager.GetComponent<WeaponManager>();

			if(currentWeaponManager != null) {
				activeWeaponManagers[weaponID] = currentWeaponManager;
				// The level is set before SelectWeapon so selection sees the right level.
				currentWeaponManager.SetWeaponLevel(weaponLevel);
				currentWeaponManager.SelectWeapon();

				if(currentWeaponManager is FPSWeaponManager) {
					((FPSWeaponManager)currentWeaponManager).HideWeapon();
				}
			}
			else {
				Debug.LogError("<" + weaponID + "> weapon manager script not found");
				return;
			}
		}
	}

	public void DeselectCurrentWeapon() {
		if(currentWeaponManager != null) {
			currentWeaponManager.DeselectWeapon();
			currentWeaponManager = null;
		}
	}

	public void UpgradeWeapon(WeaponID weaponID) {
		if(activeWeaponManagers.ContainsKey(weaponID) && activeWeaponManagers[weaponID] != null) {
			activeWeaponManagers[weaponID].SetWeaponLevel(WeaponLevel.Upgraded);
		}
	}

	public void SetCustomization(WeaponID weaponID, WeaponCustomizationID customizationID) {
		if(activeWeaponManagers.ContainsKey(weaponID) && activeWeaponManagers[weaponID] != null) {
			activeWeaponManagers[weaponID].ApplyCustomization(customizationID);
		}
	}

	public static GameObject GetWeaponManagerPrefab(WeaponID weaponID) {
		string weaponName = System.Enum.GetName(typeof(WeaponID), weaponID);
		// Builds the path "Prefabs/Weapons/<enum name>WeaponManagerPrefab". Resources.Load returns
		// null when nothing is there, and the as cast yields null for a non-GameObject asset.
		string path = "Prefabs/Weapons/" + weaponName + "WeaponManagerPrefab";

		GameObject prefab = Resources.Load(path) as GameObject;
		return prefab;
	}

	public void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position) {
		//touch began
		if(touchType == TouchType.Began) {
			// Binds the touch slot to the manager current at touch start, which may be null. Later
			// phases of that touch go to the same manager even after a weapon switch. Entries are
			// only overwritten by the next Began.
			activeTouches[touchIndex] = currentWeaponManager;
		}

		WeaponManager respondingWeaponManager = (activeTouches.ContainsKey(touchIndex)) ? activeTouches[touchIndex] : null;

		if(respondingWeaponManager != null) {
			// Forwarded only when nothing was touched or the manager forces touch actions. z is
			// zeroed first.
			if(respondingWeaponManager.forceTouchAction || touchedObject == null) {
				position.z = 0;
				respondingWeaponManager.TouchAction(touchedObject, touchIndex, touchType, position);
			}
		}
	}

	void OnDestroy() {
		foreach(WeaponManager weaponManager in activeWeaponManagers.Values) {
			if(weaponManager != null) {
				Destroy(weaponManager.gameObject);
			}
		}
	}
}

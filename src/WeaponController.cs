using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The local player's weapons: selects the current weapon's manager, routes the stage's touches to it,
/// and tracks every weapon object in the scene so that ResetWeapons can clear them.
/// </summary>
public class WeaponController : Singleton<WeaponController>
{
	/// <summary>
	/// Physics material for loose items a weapon drops, such as spent clips.
	/// </summary>
	public PhysicMaterial itemDropMaterial;

	public WeaponManager currentWeaponManager { get; private set; }
	public WeaponID lastSelectedWeapon { get; private set; }

	/// <summary>
	/// Managers still alive by weapon: the current one and deselected ones whose weapons are still out.
	/// </summary>
	private Dictionary<WeaponID, WeaponManager> activeWeaponManagers = new Dictionary<WeaponID, WeaponManager>();
	/// <summary>
	/// Each touch stays with the manager that was current when it began.
	/// </summary>
	private Dictionary<int, WeaponManager> activeTouches = new Dictionary<int, WeaponManager>();
	private List<GameObject> registeredWeapons = new List<GameObject>();
	private bool listeningToModels;

	protected override void Awake()
	{
		base.Awake();
		lastSelectedWeapon = WeaponID.None;
	}

	void Start()
	{
		GameController gameController = Singleton<GameController>.instance;
		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		if (gameController != null && weaponModel != null)
		{
			gameController.WeaponLevelChangedDelegate += WeaponLevelChangedHandler;
			weaponModel.weaponCustomizationChangedDelegate += WeaponCustomizationChangedHandler;
			listeningToModels = true;
		}
	}

	void OnDestroy()
	{
		if (listeningToModels)
		{
			GameController gameController = Singleton<GameController>.instance;
			WeaponModel weaponModel = Singleton<WeaponModel>.instance;
			if (gameController != null)
			{
				gameController.WeaponLevelChangedDelegate -= WeaponLevelChangedHandler;
			}
			if (weaponModel != null)
			{
				weaponModel.weaponCustomizationChangedDelegate -= WeaponCustomizationChangedHandler;
			}
		}
	}

	#region Selection

	/// <summary>
	/// Choosing the current weapon again reselects it.
	/// </summary>
	public void SelectWeapon(WeaponID weaponID)
	{
		if (currentWeaponManager != null && currentWeaponManager.weaponID == weaponID)
		{
			currentWeaponManager.ReselectWeapon();
			WeaponSelected(weaponID);
			return;
		}

		DeselectCurrentWeapon();

		if (weaponID == WeaponID.None)
		{
			return;
		}

		WeaponManager weaponManager;
		if (activeWeaponManagers.TryGetValue(weaponID, out weaponManager) && weaponManager != null && !weaponManager.isDestroyed)
		{
			currentWeaponManager = weaponManager;
			SyncWithModel(weaponManager, weaponID);
			weaponManager.ReselectWeapon();
		}
		else
		{
			activeWeaponManagers.Remove(weaponID);

			GameObject weaponManagerPrefab = ProxyWeaponController.GetWeaponManagerPrefab(weaponID);
			if (weaponManagerPrefab == null)
			{
				Debug.LogError("<" + weaponID + "> weapon manager prefab not found");
				return;
			}

			GameObject weaponManagerGO = Instantiate(weaponManagerPrefab) as GameObject;
			weaponManager = (weaponManagerGO != null) ? weaponManagerGO.GetComponent<WeaponManager>() : null;
			if (weaponManager == null)
			{
				Debug.LogError("<" + weaponID + "> weapon manager script not found");
				if (weaponManagerGO != null)
				{
					Destroy(weaponManagerGO);
				}
				return;
			}

			weaponManager.weaponID = weaponID;
			activeWeaponManagers[weaponID] = weaponManager;
			currentWeaponManager = weaponManager;
			SyncWithModel(weaponManager, weaponID);
			weaponManager.SelectWeapon();
		}

		WeaponSelected(weaponID);
	}

	private void DeselectCurrentWeapon()
	{
		if (currentWeaponManager != null)
		{
			currentWeaponManager.DeselectWeapon();
		}
		currentWeaponManager = null;
	}

	private void SyncWithModel(WeaponManager weaponManager, WeaponID weaponID)
	{
		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		if (weaponModel == null)
		{
			return;
		}
		weaponManager.SetWeaponLevel(weaponModel.GetWeaponLevel(weaponID));
		weaponManager.ApplyCustomization(weaponModel.GetCustomization(weaponID));
	}

	private void WeaponSelected(WeaponID weaponID)
	{
		lastSelectedWeapon = weaponID;

		GameController gameController = Singleton<GameController>.instance;
		if (gameController != null && gameController.WeaponChangedDelegate != null)
		{
			gameController.WeaponChangedDelegate(weaponID);
		}
		if (MultiplayerController.instance != null)
		{
			MultiplayerController.instance.SelectWeapon(weaponID);
		}
	}

	private void WeaponLevelChangedHandler(WeaponID weaponID, WeaponLevel weaponLevel)
	{
		WeaponManager weaponManager;
		if (activeWeaponManagers.TryGetValue(weaponID, out weaponManager) && weaponManager != null)
		{
			weaponManager.SetWeaponLevel(weaponLevel);
		}
	}

	private void WeaponCustomizationChangedHandler(WeaponID weaponID, WeaponCustomizationID customizationID)
	{
		WeaponManager weaponManager;
		if (activeWeaponManagers.TryGetValue(weaponID, out weaponManager) && weaponManager != null)
		{
			weaponManager.ApplyCustomization(customizationID);
		}
	}

	#endregion

	#region Touch

	/// <summary>
	/// A touch on a touchable object stays with that object unless the weapon (forceTouchAction)
	/// or the object (forceWeaponAction) asks for it too.
	/// </summary>
	public void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if (touchType == TouchType.Began)
		{
			activeTouches[touchIndex] = currentWeaponManager;
		}

		WeaponManager respondingWeaponManager = null;
		activeTouches.TryGetValue(touchIndex, out respondingWeaponManager);

		if (touchType == TouchType.Ended)
		{
			activeTouches.Remove(touchIndex);
		}

		if (respondingWeaponManager == null)
		{
			return;
		}

		if (respondingWeaponManager.forceTouchAction || touchedObject == null || touchedObject.forceWeaponAction)
		{
			position.z = 0f;
			respondingWeaponManager.TouchAction(touchedObject, touchIndex, touchType, position);
		}
	}

	#endregion

	#region Weapon objects

	/// <summary>
	/// Every weapon object put in the scene (weapons, shells, dropped clips...) is registered here.
	/// </summary>
	public void RegisterWeapon(GameObject weapon)
	{
		if (weapon == null)
		{
			return;
		}

		// Objects destroyed without unregistering are dropped first.
		for (int i = registeredWeapons.Count - 1; i >= 0; i--)
		{
			if (registeredWeapons[i] == null)
			{
				registeredWeapons.RemoveAt(i);
			}
		}

		if (!registeredWeapons.Contains(weapon))
		{
			registeredWeapons.Add(weapon);
		}
	}

	public void UnregisterWeapon(GameObject weapon)
	{
		registeredWeapons.Remove(weapon);
	}

	/// <summary>
	/// Clears every weapon object from the scene; the selected weapon stays selected.
	/// </summary>
	public void ResetWeapons()
	{
		List<GameObject> weapons = new List<GameObject>(registeredWeapons);
		registeredWeapons.Clear();

		foreach (GameObject weapon in weapons)
		{
			if (weapon == null)
			{
				continue;
			}

			WeaponScript weaponScript = weapon.GetComponent<WeaponScript>();
			RecycleObject recycleObject = weapon.GetComponent<RecycleObject>();
			if (weaponScript != null)
			{
				if (!weaponScript.isDestroyed)
				{
					weaponScript.DestroyWeapon();
				}
			}
			else if (recycleObject != null)
			{
				recycleObject.Recycle();
			}
			else
			{
				Destroy(weapon);
			}
		}
	}

	#endregion
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One selected weapon: turns touches into weapons made from weaponPrefab and pools them. A deselected
/// manager lives on while its weapons are out. Per-level arrays are indexed by weaponLevel.
/// </summary>
public class WeaponManager : MonoBehaviour
{
	/// <summary>
	/// Touch speed (world units per second) at or below which an auto-aiming launch aims at the closest boss.
	/// </summary>
	public const float AUTO_AIM_THRESHOLD = 1f;

	public WeaponID weaponID = WeaponID.None;
	public GameObject weaponPrefab;

	[Header("Firing")]
	public bool canSingleFire = true;
	public bool canAutoFire = false;
	public float[] coolDownClick = new float[] { 0.2f, 0.15f };
	public float[] coolDownAutoFire = new float[] { 0.3f, 0.2f };
	/// <summary>
	/// Seconds a touch has to be held before auto fire starts.
	/// </summary>
	public float coolDownInitialAutoFire = 0.3f;
	/// <summary>
	/// Lets touches that land on a touchable object reach this weapon too.
	/// </summary>
	public bool forceTouchAction = false;

	[Header("Launch")]
	public bool autoAim = true;
	public float launchForceMultiplier = 1f;
	public float minimumLaunchForce = 10f;
	public float torqueOnLaunchMin = 0f;
	public float torqueOnLaunchMax = 0f;
	/// <summary>
	/// Seconds a new weapon cannot be dragged, so the touch that made it does not grab it.
	/// </summary>
	public float disableDragOnCreateTime = 0.3f;

	/// <summary>
	/// Most weapons out at once per level; a negative value means no limit.
	/// </summary>
	[Header("Count")]
	public int[] maximumCount = new int[] { -1, -1 };
	/// <summary>
	/// At the limit, no new weapon is made; otherwise the oldest one is removed to make room.
	/// </summary>
	public bool maxCountPreventsCreation = false;

	[HideInInspector]
	public int weaponLevel;
	[HideInInspector]
	public WeaponCustomizationID currentCustomization = WeaponCustomizationID.None;

	public bool isWeaponSelected { get; protected set; }
	public bool isDestroyed { get; protected set; }

	protected float coolDownTimer;
	protected float autoFireTimer;
	protected List<WeaponScript> allActiveWeapons = new List<WeaponScript>();
	protected Queue<RecycleObject> recycleQueue = new Queue<RecycleObject>();

	#region Unity Lifecycle

	protected virtual void Awake()
	{
		coolDownTimer = 0f;
		autoFireTimer = 0f;
		isWeaponSelected = false;
		isDestroyed = false;
	}

	/// <summary>
	/// Counts the cooldowns down; a fairy's cooldown bonus (below 1) makes them run out sooner.
	/// </summary>
	protected virtual void Update()
	{
		float coolDownRate = 1f;
		FairyController fairyController = Singleton<FairyController>.instance;
		if (fairyController != null && fairyController.decreaseCooldownBonus > 0f)
		{
			coolDownRate = 1f / fairyController.decreaseCooldownBonus;
		}

		if (coolDownTimer > 0f)
		{
			coolDownTimer -= Time.deltaTime * coolDownRate;
		}
		if (autoFireTimer > 0f)
		{
			autoFireTimer -= Time.deltaTime;
		}
	}

	protected virtual void OnDestroy()
	{
		isDestroyed = true;
		isWeaponSelected = false;

		while (recycleQueue.Count > 0)
		{
			RecycleObject recycleObject = recycleQueue.Dequeue();
			if (recycleObject != null)
			{
				Destroy(recycleObject.gameObject);
			}
		}

		foreach (WeaponScript weapon in allActiveWeapons)
		{
			if (weapon != null)
			{
				weapon.destroyWeaponDelegate -= WeaponDestroyHandler;
			}
		}
		allActiveWeapons.Clear();
	}

	#endregion

	#region Selection

	public virtual void SelectWeapon()
	{
		isWeaponSelected = true;
		coolDownTimer = 0f;
		autoFireTimer = 0f;
	}

	/// <summary>
	/// The weapon is chosen again while this manager is still alive; it keeps its weapons and pool.
	/// </summary>
	public virtual void ReselectWeapon()
	{
		isWeaponSelected = true;
	}

	public virtual void DeselectWeapon()
	{
		isWeaponSelected = false;
		autoFireTimer = 0f;
		TryAndDestroyManager();
	}

	/// <summary>
	/// A deselected manager goes once none of its weapons is left.
	/// </summary>
	protected virtual void TryAndDestroyManager()
	{
		if (isWeaponSelected || isDestroyed)
		{
			return;
		}

		for (int i = allActiveWeapons.Count - 1; i >= 0; i--)
		{
			if (allActiveWeapons[i] == null || allActiveWeapons[i].isDestroyed)
			{
				allActiveWeapons.RemoveAt(i);
			}
		}

		if (allActiveWeapons.Count == 0)
		{
			Destroy(gameObject);
		}
	}

	public virtual void SetWeaponLevel(WeaponLevel level)
	{
		weaponLevel = (level == WeaponLevel.Upgraded) ? 1 : 0;
	}

	public virtual void ApplyCustomization(WeaponCustomizationID customizationID)
	{
		currentCustomization = customizationID;

		WeaponCustomizationSprite[] customizationSprites = GetComponentsInChildren<WeaponCustomizationSprite>(true);
		foreach (WeaponCustomizationSprite customizationSprite in customizationSprites)
		{
			if (customizationSprite != null)
			{
				customizationSprite.SetCustomization(customizationID);
			}
		}

		foreach (WeaponScript weapon in allActiveWeapons)
		{
			if (weapon != null && !weapon.isDestroyed)
			{
				weapon.ApplyCustomization(customizationID);
			}
		}
	}

	#endregion

	#region Touch

	/// <summary>
	/// Fires on a tap or, with auto fire, every cooldown while the touch is held. A slow touch aims at
	/// the closest boss when autoAim is on.
	/// </summary>
	public virtual void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		bool shouldFireWeapon = false;
		bool isAutoFire = false;

		if (touchType == TouchType.Began)
		{
			autoFireTimer = coolDownInitialAutoFire;
		}
		else if (touchType == TouchType.Moved)
		{
			if (canAutoFire && autoFireTimer <= 0f)
			{
				shouldFireWeapon = true;
				isAutoFire = true;
			}
		}
		else if (touchType == TouchType.Ended)
		{
			if (canSingleFire)
			{
				shouldFireWeapon = true;
			}
		}

		if (!shouldFireWeapon || coolDownTimer > 0f)
		{
			return;
		}

		Vector3 launchVector = TouchController.instance.GetTouchVelocity(touchIndex);
		if (autoAim && launchVector.magnitude <= AUTO_AIM_THRESHOLD)
		{
			BossScript closestBoss = BossController.instance.GetClosestBoss(position);
			if (closestBoss != null)
			{
				launchVector = (closestBoss.head.transform.position - position).normalized;
			}
		}

		Quaternion rotation = Quaternion.identity;
		if (autoAim && launchVector != Vector3.zero)
		{
			// Only the roll about the screen axis is kept, so the weapon turns in the screen plane.
			rotation = Quaternion.LookRotation(launchVector, Vector3.back);
			rotation.x = 0f;
			rotation.y = 0f;
		}

		WeaponScript weapon = CreateWeapon(position, rotation);
		if (weapon == null)
		{
			return;
		}

		coolDownTimer = isAutoFire ? WeaponScript.GetLevelValue(coolDownAutoFire, weaponLevel) : WeaponScript.GetLevelValue(coolDownClick, weaponLevel);

		DraggableObject draggableObject = weapon.GetComponentInChildren<DraggableObject>();
		if (draggableObject != null)
		{
			draggableObject.SetDraggable(false, 0f);
			draggableObject.SetDraggable(true, disableDragOnCreateTime);
		}

		Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
		if (weaponRigidbody != null)
		{
			launchVector *= launchForceMultiplier;
			// A weak launch is raised to the minimum force in its own direction; a zero one stays zero.
			if (launchVector.magnitude < minimumLaunchForce)
			{
				launchVector = launchVector.normalized * minimumLaunchForce;
			}
			weaponRigidbody.AddForce(launchVector, ForceMode.VelocityChange);

			if (torqueOnLaunchMin != 0f || torqueOnLaunchMax != 0f)
			{
				weaponRigidbody.AddTorque(0f, 0f, Random.Range(torqueOnLaunchMin, torqueOnLaunchMax), ForceMode.VelocityChange);
			}
		}
	}

	#endregion

	#region Weapons

	/// <summary>
	/// Null when the count limit or a missing prefab prevents it.
	/// </summary>
	public virtual WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation)
	{
		int maxCount = GetMaximumCount();
		if (maxCount >= 0 && allActiveWeapons.Count >= maxCount)
		{
			if (maxCountPreventsCreation)
			{
				return null;
			}
			if (allActiveWeapons.Count > 0 && allActiveWeapons[0] != null)
			{
				allActiveWeapons[0].DestroyWeapon();
			}
			else if (allActiveWeapons.Count > 0)
			{
				allActiveWeapons.RemoveAt(0);
			}
		}

		GameObject weaponGO = null;
		while (weaponGO == null && recycleQueue.Count > 0)
		{
			RecycleObject recycleObject = recycleQueue.Dequeue();
			if (recycleObject != null)
			{
				weaponGO = recycleObject.Get(spawnPos, rotation);
			}
		}

		if (weaponGO == null)
		{
			if (weaponPrefab == null)
			{
				Debug.LogError("<" + weaponID + "> has no weapon prefab");
				return null;
			}

			weaponGO = Instantiate(weaponPrefab, spawnPos, rotation) as GameObject;
			if (weaponGO == null)
			{
				Debug.LogError("Unable to instantiate <" + weaponPrefab + ">");
				return null;
			}
			// A prefab kept inactive in the scene gives an inactive copy; it has to wake before InitWeapon.
			if (!weaponGO.activeSelf)
			{
				weaponGO.SetActive(true);
			}

			RecycleObject recycleObject = weaponGO.GetComponent<RecycleObject>();
			if (recycleObject != null)
			{
				recycleObject.Init(RecycleObjectsHandler);
			}
		}

		WeaponScript weaponScript = weaponGO.GetComponent<WeaponScript>();
		if (weaponScript == null)
		{
			Debug.LogError("Unable to find WeaponScript in <" + weaponGO + ">");
			return null;
		}

		if (weaponScript.weaponID == WeaponID.None)
		{
			weaponScript.weaponID = weaponID;
		}
		weaponScript.InitWeapon(weaponLevel);
		weaponScript.ApplyCustomization(currentCustomization);
		// A pooled weapon already had the handler from its last use.
		weaponScript.destroyWeaponDelegate -= WeaponDestroyHandler;
		weaponScript.destroyWeaponDelegate += WeaponDestroyHandler;
		if (!allActiveWeapons.Contains(weaponScript))
		{
			allActiveWeapons.Add(weaponScript);
		}
		Singleton<WeaponController>.instance.RegisterWeapon(weaponGO);

		return weaponScript;
	}

	protected void WeaponDestroyHandler(WeaponScript weapon)
	{
		allActiveWeapons.Remove(weapon);
		if (!isWeaponSelected)
		{
			TryAndDestroyManager();
		}
	}

	/// <summary>
	/// A recycled weapon waits in the pool; once the manager is gone it is destroyed instead.
	/// </summary>
	protected void RecycleObjectsHandler(RecycleObject recycleObject)
	{
		if (recycleObject == null)
		{
			return;
		}
		if (!isDestroyed && recycleQueue != null)
		{
			if (!recycleQueue.Contains(recycleObject))
			{
				recycleQueue.Enqueue(recycleObject);
			}
		}
		else
		{
			Destroy(recycleObject.gameObject);
		}
	}

	#endregion

	#region Helpers

	protected int GetMaximumCount()
	{
		if (maximumCount == null || maximumCount.Length == 0)
		{
			return -1;
		}
		return maximumCount[WeaponScript.GetLevelIndex(weaponLevel, maximumCount.Length)];
	}

	#endregion
}

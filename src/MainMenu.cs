using UnityEngine;

/// <summary>
/// The frame of the main menu: its background, title and the pieces of one tab only. The HUD calls the
/// matching Set...Layout when a tab comes on.
/// </summary>
public class MainMenu : MonoBehaviour
{
	private enum MenuLayout
	{
		Weapons,
		Bosses,
		Store
	}

	// Where WeaponPanel puts its scroll lists and how much of them shows, per device.
	[Header("Weapon Scroll List")]
	public Vector3 weaponScrollListPosition;
	public Vector3 weaponScrollListPositionIpad;
	public Vector2 weaponScrollListViewableArea;
	public Vector2 weaponScrollListViewableAreaIpad;

	[Header("Layout")]
	public tk2dSlicedSprite background;
	public Vector2 weaponPanelBackgroundSize;
	public Vector2 bossPanelBackgroundSize;
	public Vector2 storePanelBackgroundSize;
	public tk2dTextMesh titleText;

	// Pieces shown only with their tab (the weapon tab's bottom buttons, the store's banner...).
	public GameObject[] weaponPanelObjects;
	public GameObject[] bossPanelObjects;
	public GameObject[] storePanelObjects;

	private MenuLayout currentLayout = MenuLayout.Weapons;

	private void Start()
	{
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;
		UpdateLanguage(LocalizationModel.instance.currentLanguage);
	}

	private void OnDestroy()
	{
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
	}

	public void SetWeaponPanelLayout()
	{
		ApplyLayout(MenuLayout.Weapons);
	}

	public void SetBossPanelLayout()
	{
		ApplyLayout(MenuLayout.Bosses);
	}

	public void SetStorePanelLayout()
	{
		ApplyLayout(MenuLayout.Store);
	}

	private void ApplyLayout(MenuLayout layout)
	{
		currentLayout = layout;

		SetObjectsActive(weaponPanelObjects, layout == MenuLayout.Weapons);
		SetObjectsActive(bossPanelObjects, layout == MenuLayout.Bosses);
		SetObjectsActive(storePanelObjects, layout == MenuLayout.Store);

		// A size left at zero keeps the background as it is.
		Vector2 size = GetBackgroundSize(layout);
		if (background != null && (size.x != 0f || size.y != 0f))
		{
			background.dimensions = size;
		}

		UpdateTitle();
	}

	private Vector2 GetBackgroundSize(MenuLayout layout)
	{
		switch (layout)
		{
			case MenuLayout.Bosses:
				return bossPanelBackgroundSize;
			case MenuLayout.Store:
				return storePanelBackgroundSize;
			default:
				return weaponPanelBackgroundSize;
		}
	}

	private void SetObjectsActive(GameObject[] objects, bool active)
	{
		if (objects == null)
		{
			return;
		}
		foreach (GameObject go in objects)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}

	private void UpdateTitle()
	{
		if (titleText == null)
		{
			return;
		}

		string key = "WEAPONS";
		if (currentLayout == MenuLayout.Bosses)
		{
			key = "BOSSES";
		}
		else if (currentLayout == MenuLayout.Store)
		{
			key = "STORE";
		}

		LocalizationModel.instance.SetFont(titleText);
		titleText.text = LocalizationModel.instance.GetLocalizedString(key);
	}

	private void UpdateLanguage(Language language)
	{
		UpdateTitle();
	}
}

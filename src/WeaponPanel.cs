/*
 * Builds the weapon selection panel, with one scroll list of weapons for each weapon category and
 * a toggle group that picks which list is shown. Awake lays out the transforms for iPad or other
 * devices and sets each list's viewable area. Start fills every category's list with rows of up to
 * three weapons, taken in WeaponModel's order, and then wires the category toggles and each
 * toggle's "NewIcon" child. The edit label's width and text follow language changes through
 * GameController's delegate, which is removed again in OnDestroy. SetCategoryNewIcons depends on
 * the icons found in Start; before Start every slot is null and gets skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CompleteProject;

public class WeaponPanel : MonoBehaviour
{
	public tk2dUIToggleButtonGroup weaponCategoriesGroup;
	public Transform scrollListTransform;
	public UIScrollList[] weaponScrollLists;
	public Transform buttonsTransform;
	public Transform bottomMaskTransform;
	public Transform customizationButtonTransform;
	public Transform bloodCustomizationButtonTransform;	
	public tk2dTextMesh editText;
	public tk2dSlicedSprite editbg;
	public tk2dUIItem closePanelBlocker;	
	/// <summary>
	/// One slot per category toggle button, indexed by the integer value of WeaponCategory and
	/// filled in Start.
	/// </summary>
	private GameObject[] weaponCategoryNewIcons = new GameObject[6];
	private readonly Vector3 newIconPosition = new Vector3(0.25f, 0.25f, -0.1f);
	private readonly Vector3 newIconScale = new Vector3(0.7f, 0.7f, 1f);
	
	// Use this for initialization
	void Awake () 
	{
		bool isIPad = GameModel.IsIPad();
		
		if(isIPad == true)
		{
			scrollListTransform.localPosition = Singleton<HUD>.instance.mainMenu.weaponScrollListPositionIpad;
			buttonsTransform.localPosition = new Vector3(0, -6.53f, -2.5f);
			Vector3 tempVector3 = bottomMaskTransform.localPosition;
			tempVector3.y = -8.31f;
			bottomMaskTransform.localPosition = tempVector3;
			customizationButtonTransform.localPosition = new Vector3(-5.1f, 1.07f, 3.75f);
		}
		else
		{
			scrollListTransform.localPosition = Singleton<HUD>.instance.mainMenu.weaponScrollListPosition;
			buttonsTransform.localPosition = new Vector3(0, -4.37f, -2.5f);
			customizationButtonTransform.localPosition = new Vector3(-5.1f, -0.03f, 3.75f);
		}
		
		// weaponScrollLists is indexed by each WeaponCategory's integer value, so it needs one
		// entry per enum value or this throws.
		foreach(WeaponCategory weaponCategory in Enum.GetValues(typeof(WeaponCategory)))
		{
			if(isIPad == true)
			{
				weaponScrollLists[(int)weaponCategory].viewableArea = Singleton<HUD>.instance.mainMenu.weaponScrollListViewableAreaIpad;
			}
			else
			{
				weaponScrollLists[(int)weaponCategory].viewableArea = Singleton<HUD>.instance.mainMenu.weaponScrollListViewableArea;
			}
		}
		
		closePanelBlocker.OnClick += ClosePanelBlockerHandler;
	}	
	
	void ClosePanelBlockerHandler()
	{
		Singleton<HUD>.instance.CloseMainMenu();
	}
	
	void Start()
	{
		GameObject weaponPanelRowPrefab = Resources.Load<GameObject>("Prefabs/HUD/WeaponPanelRowPrefab");

	    Singleton<GameController>.instance.LanguageChangedDelegate += UpdateLanguage;
		
		// Sets the edit background to the English width once at startup; the text itself comes
		// from the localization model's current strings.
		UpdateLanguage(Language.English);
		
		foreach(WeaponCategory weaponCategory in Enum.GetValues(typeof(WeaponCategory)))
		{
			List<WeaponID> weaponsInCategory = Singleton<WeaponModel>.instance.orderedWeaponListByCategory[weaponCategory];
			
    		// Splits the category into rows of three, e.g. 7 weapons gives i = 0, 3, 6 with ranges
    		// of 3, 3 and 1; the Min keeps the last range inside the list.
    		for(int i = 0; i < weaponsInCategory.Count; i += 3)
    		{
    			WeaponID[] weaponsInRow = weaponsInCategory.GetRange(i, Mathf.Min(3, weaponsInCategory.Count - i)).ToArray();
				GameObject weaponRow = (GameObject) Instantiate(weaponPanelRowPrefab);
				weaponRow.GetComponent<WeaponPanelRow>().Initialize(weaponsInRow);
				weaponScrollLists[(int)weaponCategory].AddItem(weaponRow);
    		}
		}
		
		weaponCategoriesGroup.OnChange += WeaponCategoryChanged;
		
		//new icons setup
		for(int i = 0; i < 6; i++)
		{
			// Expects at least six toggle buttons, each with a child named "NewIcon"; if that
			// child is missing, reading .gameObject throws.
			weaponCategoryNewIcons[i] = weaponCategoriesGroup.ToggleBtns[i].transform.FindChild("NewIcon").gameObject;
		}
		
		weaponCategoriesGroup.SelectedIndex = 5;
		// Called directly so the list for the default index 5 is activated at startup; this also
		// plays the click sound.
		WeaponCategoryChanged(weaponCategoriesGroup);
	}
	
	/// <summary>
	/// Removes the language handler so the GameController singleton stops calling into this panel
	/// once it is gone.
	/// </summary>
	void Destroy()
	{
		Singleton<GameController>.instance.LanguageChangedDelegate -= UpdateLanguage;
	}
	
	void OnDestroy()
	{
		Destroy();
	}
		
	private void UpdateLanguage(Language iLanguage)
	{
		LocalizationModel localizationModel = Singleton<LocalizationModel>.instance;
		// Only the width changes, and a language with no case here keeps the current width.
		Vector2 dimensions = editbg.dimensions;
						
		switch (iLanguage)
		{	       
			case Language.ChineseSimp:
				dimensions.x = 82f;				
	            break;
			case Language.ChineseTrad:
				dimensions.x = 82f;
				break;
			case Language.Danish:
				dimensions.x = 110f;
				break;
			case Language.Dutch:
				dimensions.x = 82f;
				break;
			case Language.English:
				dimensions.x = 82f;
				break;
			case Language.French:
				dimensions.x = 95f;
                break;
			case Language.German:
				dimensions.x = 82f;
				break;
			case Language.Italian:
				dimensions.x = 110f;
				break;
			case Language.Japanese:
				dimensions.x = 95f;
				break;
			case Language.Korean:
				dimensions.x = 82f;
                break;
			case Language.Norwegian:
				dimensions.x = 95f;
                break;
            case Language.Russian:
                dimensions.x = 90f;                
                break;
			case Language.Spanish:
				dimensions.x = 105f;
				break;
			case Language.Swedish:
				dimensions.x = 95f;
				break;
			case Language.Turkish:
				dimensions.x = 115f;
				break;
	    }
		editbg.dimensions = dimensions;			
		
		localizationModel.SetFont(editText, false);	
		editText.text = localizationModel.GetLocalizedString("EDIT");	
	}	
	
	
	// Called when a new weapon category is selected
	private void WeaponCategoryChanged(tk2dUIToggleButtonGroup weaponCategoriesGroup)
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		int selectedCategoryIndex = weaponCategoriesGroup.SelectedIndex;
		
		for (int i = 0; i < weaponScrollLists.Length; i++)
		{
			// Exactly one list stays active, the one whose array index matches the selected
			// toggle; an index outside the array hides them all.
			weaponScrollLists[i].gameObject.SetActive(i == selectedCategoryIndex);
		}
	}	
	
	public void SetCategoryNewIcons(List<WeaponID> newWeapons)
	{
		// Clears every marker first, so only categories that have a weapon in this call's list end
		// up marked.
		foreach(GameObject icons in weaponCategoryNewIcons)
		{
			if(icons != null)
			{
				icons.SetActive(false);
			}
		}
		
		// Weapons with no info, or whose category has no matching icon slot, are skipped without
		// error.
		foreach(WeaponID weaponID in newWeapons)
		{
			WeaponInfo weaponInfo = Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID);
			if(weaponInfo == null)
			{
				continue;
			}
			
			int weaponCategoryIndex = (int)weaponInfo.weaponCategory;
			if(weaponCategoryIndex < 0 || weaponCategoryIndex >= weaponCategoryNewIcons.Length)
			{
				continue;
			}
			
			if(weaponCategoryNewIcons == null ||
				weaponCategoryNewIcons[weaponCategoryIndex] == null)
			{
				continue;
			}
		
			weaponCategoryNewIcons[weaponCategoryIndex].SetActive(true);
		}

	}	
}

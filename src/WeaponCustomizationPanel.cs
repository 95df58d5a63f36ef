/*
 * Panel for choosing and buying a paint customization for one weapon. Start builds four scroll
 * lists from WeaponCustomizationModel.customizationMenuOrder, one per category, and records every
 * row in listIndex so selection highlights and unlock stars can be updated by ID. SetWeapon can
 * also run Start, on first use. SetWeapon then loads the weapon's preview prefab and selects its
 * saved customization. Row taps come back through ButtonPressed, which moves the selection and
 * previews it. The paint button applies, buys with gold or diamonds, or just closes, while
 * UpdateButtonContents keeps the button's label and cost in step with the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponCustomizationPanel : MonoBehaviour
{
	public tk2dUIItem closeButton;
	public GameObject panelContentsContainer;
	
	public tk2dUIItem paintButton;
	public tk2dBaseSprite paintButtonSprite;
	public tk2dTextMesh paintButtonTextApply;
	public tk2dTextMesh paintButtonTextPurchase;
	
	public GameObject coinCostContainer;
	public tk2dTextMesh paintButtonCoinCostText;
	public tk2dTextMesh paintButtonDiamondCostText;
	public tk2dSprite paintButtonCostIcon;
	
	public tk2dUIItem categoryButton0;
	public tk2dUIItem categoryButton1;
	public tk2dUIItem categoryButton2;
	public tk2dUIItem categoryButton3;
	
	public GameObject categorySelector0;
	public GameObject categorySelector1;
	public GameObject categorySelector2;
	public GameObject categorySelector3;
	
	
	public GameObject customizationNoneListItemPrefab;
	public GameObject customizationListItemPrefab;
	public Transform customizationPrefabTransform;
	
	public UIScrollList scrollListCategory0;
	public UIScrollList scrollListCategory1;
	public UIScrollList scrollListCategory2;
	public UIScrollList scrollListCategory3;
	
	
	/// <summary>
	/// Lets Start run only once, whether SetWeapon calls it early or Unity calls it; a second run
	/// would instantiate every row again, and listIndex.Add would throw on the repeated keys.
	/// </summary>
	bool initialized;
	/// <summary>
	/// Local position of the category 0 list as laid out in the scene; whichever list is selected
	/// is moved here.
	/// </summary>
	Vector3 scrollListInPos;
	

	
	
	
	/// <summary>
	/// Start shows list 0 without assigning this field, so the first SwitchCategory deselects
	/// whichever category the field's default value names.
	/// </summary>
	WeaponCustomizationCategory currentCategory;
	WeaponID currentWeapon;
	/// <summary>
	/// Must always be a key of listIndex, because SwitchToCustomization indexes the old value
	/// before replacing it.
	/// </summary>
	WeaponCustomizationID currentCustomization;
	WeaponCustomizationWeaponPrefab currentPrefab;
	
	/// <summary>
	/// Baseline for NoCustomizationChanges; it is overwritten only when a customization is actually
	/// applied through an unlock or purchase.
	/// </summary>
	WeaponCustomizationID startingCustomizationID;

	/// <summary>
	/// One entry per row across all four lists plus the None row; an ID listed twice in
	/// customizationMenuOrder would make Add throw during Start.
	/// </summary>
	Dictionary<WeaponCustomizationID,WeaponCustomizationPanelListItem> listIndex = new Dictionary<WeaponCustomizationID,WeaponCustomizationPanelListItem>(GHComparers.WeaponCustomizationIDComparer); 
		
	

	
	void Start()
	{
		if(initialized){
			return;
		}
		
		
		
		// Start always runs before any weapon is loaded, so this holds the field's default value
		// until an apply or purchase updates it.
		startingCustomizationID = currentCustomization;
		
		Singleton<GameController>.instance.LanguageChangedDelegate += LanguageChanged;
		scrollListInPos = scrollListCategory0.gameObject.transform.localPosition;
		
		
		// Close is an anonymous delegate that plays the click sound before asking the HUD to hide
		// the panel.
		closeButton.OnClick+= delegate {
			AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
			ClosePanel();
		};
		
		categoryButton0.OnClick+= CategoryButton0;
		categoryButton1.OnClick+= CategoryButton1;
		categoryButton2.OnClick+= CategoryButton2;
		categoryButton3.OnClick+= CategoryButton3;
		
		paintButton.OnClick+= PaintButtonPressed;
			
		
		// The None row uses its own prefab and is added only to the category 0 list, ahead of that
		// category's items.
		GameObject listItemGO = (GameObject) Instantiate(customizationNoneListItemPrefab);
		WeaponCustomizationPanelListItem listItem = listItemGO.GetComponent<WeaponCustomizationPanelListItem>();
		listItem.Initialize(WeaponCustomizationID.None,this);
		scrollListCategory0.AddItem(listItemGO);
		listIndex.Add(WeaponCustomizationID.None,listItem);
		
		
		// Each category repeats the same steps: instantiate a row, initialize it with this panel
		// as owner, star it if it is already unlocked, add it to that category's list, and index
		// it.
		List<WeaponCustomizationID> bucket = Singleton<WeaponCustomizationModel>.instance.customizationMenuOrder[WeaponCustomizationCategory.Category0];
		for(int i = 0 ; i < bucket.Count ; i++)
		{
			listItemGO = (GameObject) Instantiate(customizationListItemPrefab);
			listItem = listItemGO.GetComponent<WeaponCustomizationPanelListItem>();
			listItem.Initialize(bucket[i],this);
			
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(bucket[i]);
			if(info.isUnlocked){
				listItem.SetUnlockedStar();
			}
			
			scrollListCategory0.AddItem(listItemGO);
			
			listIndex.Add(bucket[i],listItem);
			
		}
		
		bucket = Singleton<WeaponCustomizationModel>.instance.customizationMenuOrder[WeaponCustomizationCategory.Category1];
		for(int i = 0 ; i < bucket.Count ; i++)
		{
			listItemGO = (GameObject) Instantiate(customizationListItemPrefab);
			listItem = listItemGO.GetComponent<WeaponCustomizationPanelListItem>();
			listItem.Initialize(bucket[i],this);
			
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(bucket[i]);
			if(info.isUnlocked){
				listItem.SetUnlockedStar();
			}
			
			scrollListCategory1.AddItem(listItemGO);
			
			listIndex.Add(bucket[i],listItem);
		}
		
		bucket = Singleton<WeaponCustomizationModel>.instance.customizationMenuOrder[WeaponCustomizationCategory.Category2];
		for(int i = 0 ; i < bucket.Count ; i++)
		{
			listItemGO = (GameObject) Instantiate(customizationListItemPrefab);
			listItem = listItemGO.GetComponent<WeaponCustomizationPanelListItem>();
			listItem.Initialize(bucket[i],this);
			
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(bucket[i]);
			if(info.isUnlocked){
				listItem.SetUnlockedStar();
			}
			
			scrollListCategory2.AddItem(listItemGO);
			
			listIndex.Add(bucket[i],listItem);
		}
		
		bucket = Singleton<WeaponCustomizationModel>.instance.customizationMenuOrder[WeaponCustomizationCategory.Category3];
		for(int i = 0 ; i < bucket.Count ; i++)
		{
			listItemGO = (GameObject) Instantiate(customizationListItemPrefab);
			listItem = listItemGO.GetComponent<WeaponCustomizationPanelListItem>();
			listItem.Initialize(bucket[i],this);
			
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(bucket[i]);
			if(info.isUnlocked){
				listItem.SetUnlockedStar();
			}
			
			scrollListCategory3.AddItem(listItemGO);
			
			listIndex.Add(bucket[i],listItem);
		}
		
		// Lists 1 to 3 are parked at 999 on every axis and their selectors hidden, leaving
		// category 0 as the visible list.
		categorySelector1.SetActive(false);
		categorySelector2.SetActive(false);
		categorySelector3.SetActive(false);
		
		scrollListCategory1.gameObject.transform.localPosition = 999*Vector3.one;
		scrollListCategory2.gameObject.transform.localPosition = 999*Vector3.one;
		scrollListCategory3.gameObject.transform.localPosition = 999*Vector3.one;
		
		initialized = true;
		
		// LanguageChanged ignores its argument and reads the current strings from
		// LocalizationModel, so this call just applies the current font and texts once.
		LanguageChanged(Language.English);
			
	}
	
	void OnDestroy()
	{
		
		Singleton<GameController>.instance.LanguageChangedDelegate -= LanguageChanged;
		closeButton.OnClick-= ClosePanel;
		
	}
	
	/// <summary>
	/// Reapplies the font and the localized "APPLY" and "PURCHASE" texts to both paint-button
	/// labels.
	/// </summary>
	void LanguageChanged(Language language)
	{
		
		LocalizationModel localizationModel = Singleton<LocalizationModel>.instance;
		localizationModel.SetFont(paintButtonTextApply, false);
		paintButtonTextApply.text = localizationModel.GetLocalizedString("APPLY");
		
		localizationModel.SetFont(paintButtonTextPurchase, false);
		paintButtonTextPurchase.text = localizationModel.GetLocalizedString("PURCHASE");
		
	}
	
	
    void CategoryButton0() {
		SwitchCategory(WeaponCustomizationCategory.Category0);
    }
	
	void CategoryButton1() {
		SwitchCategory(WeaponCustomizationCategory.Category1);
	}
	
	void CategoryButton2() {
		SwitchCategory(WeaponCustomizationCategory.Category2);
	}
	
	void CategoryButton3() {
		SwitchCategory(WeaponCustomizationCategory.Category3);
	}
	
	/// <summary>
	/// Hides the old category before showing the new one; picking the category already shown hides
	/// it and then restores it, with no net change.
	/// </summary>
	private void SwitchCategory(WeaponCustomizationCategory weaponCustomizationCategory){
		
		AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
		
		DeselectCategory(currentCategory);
		currentCategory = weaponCustomizationCategory;
		SelectCategory(currentCategory);
	}
	
	/// <summary>
	/// Hides the selector and moves the list to (999, 999, 999) rather than deactivating it.
	/// </summary>
	private void DeselectCategory(WeaponCustomizationCategory weaponCustomizationCategory)
	{
		if(weaponCustomizationCategory == WeaponCustomizationCategory.Category0)
		{
			categorySelector0.SetActive(false);
			
			scrollListCategory0.gameObject.transform.localPosition = 999 * Vector3.one;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category1)
		{
			categorySelector1.SetActive(false);
			
			scrollListCategory1.gameObject.transform.localPosition = 999 * Vector3.one;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category2)
		{
			categorySelector2.SetActive(false);
			
			scrollListCategory2.gameObject.transform.localPosition = 999 * Vector3.one;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category3)
		{
			categorySelector3.SetActive(false);
			
			scrollListCategory3.gameObject.transform.localPosition  = 999 * Vector3.one;
		}
	}
	
	/// <summary>
	/// Every list returns to the position captured from list 0, so all four lists must share list
	/// 0's place in the layout.
	/// </summary>
	private void SelectCategory(WeaponCustomizationCategory weaponCustomizationCategory)
	{
		if(weaponCustomizationCategory == WeaponCustomizationCategory.Category0)
		{
			categorySelector0.SetActive(true);
			
			scrollListCategory0.gameObject.transform.localPosition = scrollListInPos;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category1)
		{
			categorySelector1.SetActive(true);
			
			scrollListCategory1.gameObject.transform.localPosition = scrollListInPos;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category2)
		{
			categorySelector2.SetActive(true);
			scrollListCategory2.gameObject.transform.localPosition = scrollListInPos;
		}
		else if(weaponCustomizationCategory == WeaponCustomizationCategory.Category3)
		{
			categorySelector3.SetActive(true);
			
			scrollListCategory3.gameObject.transform.localPosition = scrollListInPos;
		}
	}
	
	/// <summary>
	/// Callable before Unity has run Start, for example right after the panel is instantiated. The
	/// lists are built first because LoadWeaponPrefab selects a row through listIndex.
	/// </summary>
	public void SetWeapon(WeaponID weaponID)
	{
		if(!initialized){
			Start();
		}
				
		LoadWeaponPrefab(weaponID);
	}
	
	/// <summary>
	/// Ignored while no real weapon prefab is loaded. A non-None customization is also refused when
	/// its levelToUnlock exceeds the player's level: with levelToUnlock 10, a level 9 player is
	/// turned away and a level 10 player gets through. None can always be picked.
	/// </summary>
	public void ButtonPressed(WeaponCustomizationID customization)
	{
		AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
		
		if(currentWeapon == WeaponID.None){
			return;
		}
		
		if(customization != WeaponCustomizationID.None){
			if(Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(customization).levelToUnlock > (int) Singleton<PlayerModel>.instance.level){
				return;
			}
		}
		
		
		
		
		SwitchToCustomization(customization);
		
		
	}
	
	/// <summary>
	/// Destroys the previous preview, then loads "WeaponCustomizationIcons/" + weaponID +
	/// "CustomizationPrefab" from Resources and parents the copy at the origin of
	/// customizationPrefabTransform.
	/// </summary>
	void LoadWeaponPrefab(WeaponID weaponID)
	{
		if(currentPrefab != null)
		{
			Destroy(currentPrefab.gameObject);
		}
		
		GameObject prefab = Resources.Load("WeaponCustomizationIcons/"+weaponID+"CustomizationPrefab") as GameObject;
		
		if(prefab == null){
			// With no prefab for this weapon, the None prefab is shown instead and currentWeapon
			// becomes None, which makes ButtonPressed ignore taps. The selection is then forced to
			// None. The None prefab must carry both WeaponCustomizationPrefabNone and
			// WeaponCustomizationWeaponPrefab components.
			prefab = Resources.Load("WeaponCustomizationIcons/NoneCustomizationPrefab") as GameObject;
			
			GameObject noneGo = (GameObject) Instantiate(prefab);
			noneGo.transform.parent = customizationPrefabTransform;
			noneGo.transform.localPosition = Vector3.zero;
			noneGo.GetComponent<WeaponCustomizationPrefabNone>().Initialize(weaponID);
			currentPrefab = noneGo.GetComponent<WeaponCustomizationWeaponPrefab>();
			currentWeapon = WeaponID.None;
			SwitchToCustomization(WeaponCustomizationID.None);
		}else{
			
			GameObject weaponPrefabGO = (GameObject) Instantiate(prefab);
			weaponPrefabGO.transform.parent = customizationPrefabTransform;
			weaponPrefabGO.transform.localPosition = Vector3.zero;
			currentPrefab = weaponPrefabGO.GetComponent<WeaponCustomizationWeaponPrefab>();
			currentWeapon = weaponID;
			// Selects the customization WeaponModel has saved for this weapon; that ID must have a
			// row in listIndex.
			SwitchToCustomization(Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID).customization);
		}
		
	}
	
	/// <summary>
	/// The old row is unhighlighted before the field is overwritten, then the new row is
	/// highlighted, the preview repainted and the button refreshed. On the very first call the old
	/// value is the field's default, which must also be a listIndex key.
	/// </summary>
	void SwitchToCustomization(WeaponCustomizationID weaponCustomizationID)
	{
		listIndex[currentCustomization].SetSelected(false);
		currentCustomization = weaponCustomizationID;
		listIndex[currentCustomization].SetSelected(true);
		
		currentPrefab.SetCustomization(currentCustomization);
		
		UpdateButtonContents();
		
	}
	
	/// <summary>
	/// If the selection is already applied to this weapon, the Apply label shows on a gray sprite.
	/// If it is None or already unlocked, the Apply label shows on a white sprite. Otherwise the
	/// cost container replaces the label. A locked coin item priced 500 shows "500" in the coin
	/// text with goldIcon, and the diamond text is hidden.
	/// </summary>
	void UpdateButtonContents()
	{
		
		//Check if alreadyBought
		if(Singleton<WeaponModel>.instance.GetCustomization(currentWeapon) == currentCustomization)
		{
			
			coinCostContainer.SetActive(false);
			paintButtonTextApply.gameObject.SetActive(true);
			
			paintButtonSprite.color = Color.gray;
			
		}
		else{
			paintButtonSprite.color = Color.white;
			//Check if none
			
			if(currentCustomization == WeaponCustomizationID.None)
			{
				coinCostContainer.SetActive(false);
				paintButtonTextApply.gameObject.SetActive(true);
				
			}
			else{
				WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(currentCustomization);
			
				//Check if bought
				if(info.isUnlocked)
				{
					coinCostContainer.SetActive(false);
					paintButtonTextApply.gameObject.SetActive(true);
					
				}
				else
				{
					paintButtonTextApply.gameObject.SetActive(false);
					coinCostContainer.SetActive(true);
						
					if(info.unlockType == CustomizationUnlockType.Coin)
					{
						paintButtonDiamondCostText.gameObject.SetActive(false);
						paintButtonCoinCostText.gameObject.SetActive(true);
						paintButtonCoinCostText.text = info.unlockPrice.ToString();
						paintButtonCostIcon.SetSprite("goldIcon");
					}
					else
					{
						paintButtonCoinCostText.gameObject.SetActive(false);
						paintButtonDiamondCostText.gameObject.SetActive(true);
						paintButtonDiamondCostText.text = info.unlockPrice.ToString();
						paintButtonCostIcon.SetSprite("diamondIcon");
					}
					
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the same cases as UpdateButtonContents. If the selection is already applied, the
	/// panel just closes. None, or an unlocked item, is applied and the panel closes. A locked item
	/// plays the purchase sound and tries to buy with its unlock currency.
	/// </summary>
	void PaintButtonPressed(){
		
		//already bought panel closes
		if(Singleton<WeaponModel>.instance.GetCustomization(currentWeapon) == currentCustomization)
		{
			AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
			ClosePanel();
			return;
		}
		
		//none paint scene closes and usesPaint
		if(currentCustomization == WeaponCustomizationID.None)
		{
			AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
			
			Singleton<WeaponModel>.instance.SetCustomization(currentWeapon,currentCustomization);
			ClosePanel();
		}
		else
		{
			WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(currentCustomization);
		
			//If its unlocked already, uses and returns
			if(info.isUnlocked)
			{
				AudioController.instance.PlaySound(SoundEnum.soundButtonClick, null, 1f);
				Singleton<WeaponModel>.instance.SetCustomization(currentWeapon,currentCustomization);
				startingCustomizationID = info.customizationID;
				ClosePanel();
			}
			else
			{
				
				AudioController.instance.PlaySound(SoundEnum.soundPurchase, null, 1f);
				//Tries to purchase with coin
				if(info.unlockType == CustomizationUnlockType.Coin)
				{
					// A successful coin purchase subtracts the price through AddGold with a
					// negative amount, then unlocks, stars and applies the item. If gold is short,
					// the funding panel gets the shortfall: price 500 with 320 gold asks for 180,
					// with gold truncated to int first.
					if(Singleton<PlayerModel>.instance.HaveEnoughGold(info.unlockPrice)){
						Singleton<PlayerModel>.instance.AddGold( -info.unlockPrice);
						info.SetToUnlocked();
						
						listIndex[currentCustomization].SetUnlockedStar();
						
						Singleton<WeaponModel>.instance.SetCustomization(currentWeapon,currentCustomization);
						
						
						if(Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate != null)
						{
							// Checked for null because invoking a delegate with no subscribers
							// throws.
							Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate(info.categoryID, info.customizationID);
						}
						
						
						startingCustomizationID = info.customizationID;
						ClosePanel();
						
					}else{
						//show purchase more coin panel
						Singleton<PanelModel>.instance.CreateCoinFundingPanel(info.unlockPrice - (int) Singleton<PlayerModel>.instance.gold);
					}
				}
				else
				{
					
					// The diamond check also receives the purchase type and the ID as a string.
					// When it returns false, nothing more happens here before the button refresh.
					if(Singleton<PlayerModel>.instance.HaveEnoughDiamond(info.unlockPrice, true, PurchaseType.WeaponCustomizaion, ""+info.customizationID))
					{
						Singleton<PlayerModel>.instance.AddDiamond( -info.unlockPrice);
						
						
						// The analytics item name is the purchase type and the customization ID
						// joined by a dot.
						Singleton<AnalyticsModel>.instance.LogPurchaseItem(PurchaseType.WeaponCustomizaion+"."+info.customizationID,ResourceType.Diamond,info.unlockPrice,1);
						
						info.SetToUnlocked();
						listIndex[currentCustomization].SetUnlockedStar();
						
						Singleton<WeaponModel>.instance.SetCustomization(currentWeapon,currentCustomization);
						
						if(Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate != null)
						{
							Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate(info.categoryID, info.customizationID);
						}
						
						startingCustomizationID = info.customizationID;
						ClosePanel();
					}
				
					
				}
					
					
				
				
			}
		}
		
		
		// Reached on every path except the already-applied early return, so the button reflects
		// any unlock that just happened, or still shows the price after a failed purchase.
		UpdateButtonContents();
		
	}
	
	/// <summary>
	/// Completes an unlock paid for elsewhere. It takes the same steps as a successful purchase but
	/// deducts nothing, and it acts on currentCustomization, so the selection must not have changed
	/// in the meantime.
	/// </summary>
	public void BoughtCustomizationThoughPanel()
	{
		WeaponCustomizationInfo info = Singleton<WeaponCustomizationModel>.instance.GetCustomizationInfo(currentCustomization);
		info.SetToUnlocked();
		listIndex[currentCustomization].SetUnlockedStar();
		Singleton<WeaponModel>.instance.SetCustomization(currentWeapon,currentCustomization);
		

		if(Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate != null)
		{
			Singleton<GameController>.instance.UnlockedWeaponCustomizationDelegate(info.categoryID, info.customizationID);
		}
		
		startingCustomizationID = info.customizationID;
		ClosePanel();
		
	}
	
	
	/// <summary>
	/// Hiding is left to the HUD; this class never destroys itself.
	/// </summary>
	void ClosePanel()
	{
		Singleton<HUD>.instance.HideWeaponCustomizationPanel();
	}
	
	/// <summary>
	/// A customization that was previewed but never applied makes this false, since only applying
	/// moves startingCustomizationID.
	/// </summary>
	public bool NoCustomizationChanges()
	{
		return startingCustomizationID == currentCustomization;
	}
	
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bosses tab of the main menu: the player's custom bosses, and the looks of each category. An
/// owned look tapped on a custom boss is kept; any other is only tried on until the tab closes.
/// </summary>
public class BossesPanel : Singleton<BossesPanel>
{
	private const int MAX_CUSTOM_BOSSES = 10;

	[Header("Customization")]
	public CustomizationPanel customizationPanel;
	// One toggle per BossCustomizationCategory, in enum order.
	public tk2dUIToggleButtonGroup categoryTabs;
	// One list per BossCustomizationCategory, in enum order.
	public UIScrollList[] categoryScrollLists;
	public GameObject bossesItemPrefab;

	[Header("Custom Bosses")]
	public UIScrollList customBossScrollList;
	// Holds three CustomBossesItem slots.
	public GameObject customBossesContainerPrefab;
	public tk2dUIItem renameButton;
	public tk2dUIItem voiceButton;

	private int customBossIndex = -1;

	/// <summary>
	/// The custom boss the player picked (0-based), -1 for none.
	/// </summary>
	public int currentCustomBossIndex
	{
		get { return customBossIndex; }
	}

	private bool isOpen;
	private BossCustomizationCategory currentCategory;

	private Dictionary<BossCustomizationCategory, List<BossesItem>> categoryItems = new Dictionary<BossCustomizationCategory, List<BossesItem>>(GHComparers.BossCustomizationCategoryComparer);
	// Looks tried on the boss and not kept, by category.
	private Dictionary<BossCustomizationCategory, int> triedLooks = new Dictionary<BossCustomizationCategory, int>(GHComparers.BossCustomizationCategoryComparer);

	private bool iconsLoaded;
	private BossCustomizationCategory iconCategory;
	private GameObject iconCollection;

	private List<CustomBossesItem> customBossItems;
	private Dictionary<CustomBossesItem, CustomBossState> customBossStates = new Dictionary<CustomBossesItem, CustomBossState>();
	private HashSet<int> newCustomBosses = new HashSet<int>();

	private void Start()
	{
		categoryTabs.OnChange += CategoryChanged;
		renameButton.OnClick += RenameButtonClicked;
		voiceButton.OnClick += VoiceButtonClicked;
	}

	#region Tab
	public void BossTabOpen()
	{
		if (isOpen)
		{
			return;
		}
		isOpen = true;

		if (customBossItems == null)
		{
			BuildCustomBossItems();
		}
		// Slots shown before get their animation back; slots opened since are set up by the refresh.
		foreach (CustomBossesItem item in customBossItems)
		{
			item.ReloadLWF();
		}
		RefreshCustomBossItems();

		ShowCategory(GetSelectedCategory());

		customizationPanel.ShowBossLWF(true);
		if (!customizationPanel.isInit)
		{
			customizationPanel.InitBossLWF();
		}
		UpdatePreview();
	}

	public void BossTabClose()
	{
		if (!isOpen)
		{
			return;
		}
		isOpen = false;

		UnloadCategoryIcons();
		customizationPanel.ShowBossLWF(false);
		foreach (CustomBossesItem item in customBossItems)
		{
			if (GetShownState(item) == CustomBossState.Unlocked)
			{
				item.UnloadLWF();
			}
		}

		if (triedLooks.Count > 0)
		{
			triedLooks.Clear();
			BossScript localBoss = Singleton<BossController>.instance.GetLocalBoss();
			if (localBoss != null)
			{
				localBoss.ResetBossCustomization();
			}
		}
	}

	private void CategoryChanged(tk2dUIToggleButtonGroup group)
	{
		if (isOpen)
		{
			ShowCategory(GetSelectedCategory());
		}
	}

	private BossCustomizationCategory GetSelectedCategory()
	{
		return (BossCustomizationCategory)categoryTabs.SelectedIndex;
	}
	#endregion

	#region Looks
	/// <summary>
	/// isUnlocked: the look is owned. The look goes on the local boss and the preview either way.
	/// </summary>
	public void ClickOn(BossCustomizationCategory category, int customization, bool isUnlocked)
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		PutOnLook(category, customization, isUnlocked);
	}

	private void PutOnLook(BossCustomizationCategory category, int customization, bool isUnlocked)
	{
		bool keep = isUnlocked && customBossIndex != -1;
		// A kept look goes into the boss's info first: the boss reads its skin from there when it
		// redraws the nose.
		if (keep)
		{
			triedLooks.Remove(category);
			KeepCustomBossLook(category, customization);
		}
		else
		{
			triedLooks[category] = customization;
		}

		BossScript localBoss = Singleton<BossController>.instance.GetLocalBoss();
		if (localBoss != null)
		{
			localBoss.SwitchCustomization(category, customization, !keep);
			customizationPanel.UpdateBossLWF(category, customization);
		}

		// The tapped look is marked; the buy button shows on it alone, and only while not owned.
		List<BossesItem> items;
		if (categoryItems.TryGetValue(category, out items))
		{
			foreach (BossesItem item in items)
			{
				bool isTapped = item.customization == customization;
				item.ShowSelector(isTapped);
				item.ShowBuyButton(isTapped && !isUnlocked);
			}
		}
	}

	/// <summary>
	/// Buys a look not owned yet. A coin look the player cannot afford opens the funding panel,
	/// which sells it for diamonds and comes back through BoughtThoughPanel.
	/// </summary>
	public void WantToBuy(BossCustomizationCategory category, int customization)
	{
		BossCustomizationInfo info = Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(category, customization);
		if (info.isUnlocked)
		{
			ClickOn(category, customization, true);
			return;
		}

		PlayerModel player = Singleton<PlayerModel>.instance;
		string itemName = category + "." + customization;
		switch (info.unlockType)
		{
			case CustomizationUnlockType.Coin:
				if (player.HaveEnoughGold(info.unlockPrice))
				{
					player.AddGold(-info.unlockPrice);
					Singleton<AnalyticsModel>.instance.LogPurchaseItem(PurchaseType.Customization + "." + itemName, ResourceType.Coin, info.unlockPrice, 1);
					UnlockLook(category, customization);
				}
				else
				{
					AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
					Singleton<PanelModel>.instance.CreateCustomizationFundingPanel(category, customization);
				}
				break;

			case CustomizationUnlockType.Diamond:
				// Short of diamonds this opens the diamond funding panel.
				if (player.HaveEnoughDiamond(info.unlockPrice, true, PurchaseType.Customization, itemName))
				{
					player.AddDiamond(-info.unlockPrice);
					Singleton<AnalyticsModel>.instance.LogPurchaseItem(PurchaseType.Customization + "." + itemName, ResourceType.Diamond, info.unlockPrice, 1);
					UnlockLook(category, customization);
				}
				break;

			case CustomizationUnlockType.Trophy:
				// Trophies are a threshold, not spent.
				if ((int)player.bossTrophies >= info.unlockPrice)
				{
					UnlockLook(category, customization);
				}
				else
				{
					AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
					Singleton<NotificationModel>.instance.CreateNotification(LocalizationModel.instance.GetLocalizedString("NOT_ENOUGH_TROPHIES"));
				}
				break;
		}
	}

	public void BoughtThoughPanel(BossCustomizationCategory category, int customization)
	{
		UnlockLook(category, customization);
	}

	private void UnlockLook(BossCustomizationCategory category, int customization)
	{
		AudioController.instance.PlaySound(SoundEnum.soundPurchase, null, 1f);
		Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(category, customization).SetToUnlocked();

		List<BossesItem> items;
		if (categoryItems.TryGetValue(category, out items))
		{
			foreach (BossesItem item in items)
			{
				if (item.customization == customization)
				{
					item.Unlocked();
					item.ShowBuyIcon(false);
					item.ShowLockedIcon(false);
				}
			}
		}

		// A bought look goes straight on, and stays on a custom boss.
		PutOnLook(category, customization, true);
	}

	private void KeepCustomBossLook(BossCustomizationCategory category, int customization)
	{
		BossModel bossModel = Singleton<BossModel>.instance;
		bossModel.SetCustomInfosCustomization(customBossIndex, category, customization);
		// Custom bosses are kept in the secondary save file, written at once as when one is added.
		Singleton<SaveModel>.instance.WriteSecondarySaveFile();

		// Custom sheets are cached by map number, so each size is drawn again with the new look.
		foreach (BossSizeLWF size in System.Enum.GetValues(typeof(BossSizeLWF)))
		{
			Singleton<BossController>.instance.SaveCustomLWFSheet(customBossIndex + 1, true, size);
		}

		SendCustomizationChange(bossModel.GetCustomBoss(customBossIndex));

		CustomBossesItem item = GetCustomBossItem(customBossIndex);
		if (item != null && isOpen)
		{
			item.UpdateLWF();
		}
	}

	private void ShowCategory(BossCustomizationCategory category)
	{
		currentCategory = category;
		for (int i = 0; i < categoryScrollLists.Length; i++)
		{
			categoryScrollLists[i].gameObject.SetActive(i == (int)category);
		}

		if (!categoryItems.ContainsKey(category))
		{
			BuildCategoryItems(category);
		}
		LoadCategoryIcons(category);
		RefreshCategoryItems(category);
	}

	private void BuildCategoryItems(BossCustomizationCategory category)
	{
		List<BossCustomizationInfo> infos = Singleton<BossCustomizationModel>.instance.GetOrderedCustomizationInfoFrom(category);
		List<BossesItem> items = new List<BossesItem>();
		for (int i = 0; i < infos.Count; i++)
		{
			GameObject itemGO = Instantiate(bossesItemPrefab) as GameObject;
			categoryScrollLists[(int)category].AddItem(itemGO);
			BossesItem item = itemGO.GetComponent<BossesItem>();
			item.Initialize(i + 1, infos[i]);
			items.Add(item);
		}
		categoryItems[category] = items;
	}

	private void RefreshCategoryItems(BossCustomizationCategory category)
	{
		BossCustomizationModel model = Singleton<BossCustomizationModel>.instance;
		int shownLook = GetShownLook(category);
		foreach (BossesItem item in categoryItems[category])
		{
			BossCustomizationInfo info = model.GetCustomizationInfo(category, item.customization);
			item.ShowBuyIcon(!info.isUnlocked);
			item.ShowLockedIcon(!info.isUnlocked);
			if (info.isUnlocked)
			{
				item.Unlocked();
			}
			else
			{
				item.LockedBy(info.unlockType, info.unlockPrice);
				item.ShowBuyButton(false);
			}
			item.ShowNewIcon(false);
			item.ShowSelector(item.customization == shownLook);
		}
	}

	/// <summary>
	/// The category's icon atlas is loaded only while its list is shown.
	/// </summary>
	private void LoadCategoryIcons(BossCustomizationCategory category)
	{
		if (iconsLoaded && iconCategory == category)
		{
			return;
		}
		UnloadCategoryIcons();

		// Same layout CoinFundingPanel loads from: "Collections/Boss<Category>IconCollection Data/".
		string collectionName = "Boss" + category + "IconCollection";
		iconCollection = Resources.Load("Collections/" + collectionName + " Data/" + collectionName) as GameObject;
		Texture atlas = Resources.Load("Collections/" + collectionName + " Data/atlas0") as Texture;
		tk2dSpriteCollectionData collectionData = iconCollection.GetComponent<tk2dSpriteCollectionData>();
		collectionData.materials[0].mainTexture = atlas;

		BossCustomizationModel model = Singleton<BossCustomizationModel>.instance;
		foreach (BossesItem item in categoryItems[category])
		{
			item.LoadImage(collectionData, category, model.GetCustomizationName(category, item.customization));
		}
		iconsLoaded = true;
		iconCategory = category;
	}

	private void UnloadCategoryIcons()
	{
		if (!iconsLoaded)
		{
			return;
		}
		foreach (BossesItem item in categoryItems[iconCategory])
		{
			item.UnloadImage();
		}
		Resources.UnloadAsset(iconCollection.GetComponent<tk2dSpriteCollectionData>().materials[0].mainTexture);
		iconCollection = null;
		iconsLoaded = false;
	}

	/// <summary>
	/// The look the boss shows in a category: one being tried on, else its own; -1 with no boss.
	/// </summary>
	private int GetShownLook(BossCustomizationCategory category)
	{
		int tried;
		if (triedLooks.TryGetValue(category, out tried))
		{
			return tried;
		}
		BossScript localBoss = Singleton<BossController>.instance.GetLocalBoss();
		if (localBoss == null || localBoss.currentBossInfo == null)
		{
			return -1;
		}
		return localBoss.currentBossInfo.GetCustomization(category);
	}

	/// <summary>
	/// Dresses the preview like the boss; there is nothing to show without one (on the map).
	/// </summary>
	private void UpdatePreview()
	{
		BossScript localBoss = Singleton<BossController>.instance.GetLocalBoss();
		if (localBoss == null || localBoss.currentBossInfo == null)
		{
			return;
		}
		customizationPanel.UpdateCurrentID();
		foreach (BossCustomizationCategory category in System.Enum.GetValues(typeof(BossCustomizationCategory)))
		{
			customizationPanel.UpdateBossLWF(category, GetShownLook(category));
		}
	}
	#endregion

	#region Custom bosses
	/// <summary>
	/// Picks a custom boss. In a stage it replaces the player's boss at once; on the map it is the
	/// one the custom boss's stage selector will spawn.
	/// </summary>
	public void ClickOnCustom(int index)
	{
		BossModel bossModel = Singleton<BossModel>.instance;
		if (index < 0 || index >= bossModel.GetCustomBossCount())
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		customBossIndex = index;
		triedLooks.Clear();
		newCustomBosses.Remove(index);

		if (Singleton<GameController>.instance.currentGameState != GameState.Map)
		{
			// Custom boss sheets are numbered from 1.
			Singleton<BossController>.instance.SpawnCustomBoss(index + 1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
			SendCustomizationChange(bossModel.GetCustomBoss(index));
		}

		if (isOpen)
		{
			RefreshCustomBossItems();
			RefreshCategoryItems(currentCategory);
			UpdatePreview();
		}
	}

	private void RenameButtonClicked()
	{
		if (customBossIndex == -1)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		TextInputPanelScript panel = Singleton<PanelModel>.instance.CreateTextInputPanel("CUSTOM_BOSS_NAME_DESC", "CUSTOM_BOSS_NAME", CustomBossNamed, null);
		panel.SetTextInput(Singleton<BossModel>.instance.GetCustomBoss(customBossIndex).bossName);
	}

	private void CustomBossNamed(TextInputPanelScript panel)
	{
		string bossName = panel.GetTextInput();
		if (customBossIndex == -1 || bossName == null || bossName.Trim().Length == 0)
		{
			return;
		}
		bossName = bossName.Trim();
		BossModel bossModel = Singleton<BossModel>.instance;
		bossModel.SetCustomName(customBossIndex, bossName);
		Singleton<SaveModel>.instance.WriteSecondarySaveFile();

		CustomBossesItem item = GetCustomBossItem(customBossIndex);
		if (item != null)
		{
			item.UpdateName(bossName);
		}
		SendCustomizationChange(bossModel.GetCustomBoss(customBossIndex));
	}

	private void VoiceButtonClicked()
	{
		if (customBossIndex == -1)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		BossModel bossModel = Singleton<BossModel>.instance;
		BossInfo info = bossModel.GetCustomBoss(customBossIndex);
		bossModel.SetCustomVoice(customBossIndex, (int)info.bossVoiceID % System.Enum.GetNames(typeof(BossVoiceID)).Length + 1);
		Singleton<SaveModel>.instance.WriteSecondarySaveFile();

		BossScript localBoss = Singleton<BossController>.instance.GetLocalBoss();
		if (localBoss != null)
		{
			localBoss.SetBossVoice(info.bossVoiceID);
		}
		SendCustomizationChange(info);
	}

	/// <summary>
	/// The player's boss is no longer a custom one (a boss was spawned by its ID).
	/// </summary>
	public void ResetCustomBoss()
	{
		customBossIndex = -1;
		triedLooks.Clear();
		if (isOpen)
		{
			RefreshCustomBossItems();
			RefreshCategoryItems(currentCategory);
		}
	}

	public void AddCustomBossItem()
	{
		newCustomBosses.Add(Singleton<BossModel>.instance.GetCustomBossCount() - 1);
		if (isOpen)
		{
			RefreshCustomBossItems();
		}
	}

	/// <summary>
	/// Containers of three slots, numbered 0 to MAX_CUSTOM_BOSSES - 1; extra slots stay hidden.
	/// </summary>
	private void BuildCustomBossItems()
	{
		customBossItems = new List<CustomBossesItem>();
		int slotsPerContainer = 3;
		for (int first = 0; first < MAX_CUSTOM_BOSSES; first += slotsPerContainer)
		{
			GameObject containerGO = Instantiate(customBossesContainerPrefab) as GameObject;
			customBossScrollList.AddItem(containerGO);
			CustomBossesContainer container = containerGO.GetComponent<CustomBossesContainer>();
			AddCustomBossSlot(container.item1, first);
			AddCustomBossSlot(container.item2, first + 1);
			AddCustomBossSlot(container.item3, first + 2);
		}
	}

	private void AddCustomBossSlot(CustomBossesItem item, int index)
	{
		if (index >= MAX_CUSTOM_BOSSES)
		{
			item.Hide();
			return;
		}
		item.Init(index);
		customBossItems.Add(item);
	}

	/// <summary>
	/// Won custom bosses show; the slots of maps still to play show locked ("Map N"); the rest
	/// hide. A slot is only redrawn when its state changes, as unlocking reloads its animation.
	/// </summary>
	private void RefreshCustomBossItems()
	{
		int customBossCount = Singleton<BossModel>.instance.GetCustomBossCount();
		int mapCount = Singleton<MapModel>.instance.TotalMapsCount;
		foreach (CustomBossesItem item in customBossItems)
		{
			int index = item.indexNumber;
			CustomBossState state = CustomBossState.Hidden;
			if (index < customBossCount)
			{
				state = CustomBossState.Unlocked;
			}
			else if (index < mapCount)
			{
				state = CustomBossState.Locked;
			}

			if (GetShownState(item) != state)
			{
				customBossStates[item] = state;
				if (state == CustomBossState.Unlocked)
				{
					item.Unlock();
				}
				else if (state == CustomBossState.Locked)
				{
					item.Lock();
				}
				else
				{
					item.Hide();
				}
			}

			if (state == CustomBossState.Unlocked)
			{
				item.Selector(index == customBossIndex);
				item.NewIcon(newCustomBosses.Contains(index));
			}
		}
	}

	private CustomBossState GetShownState(CustomBossesItem item)
	{
		CustomBossState state;
		if (customBossStates.TryGetValue(item, out state))
		{
			return state;
		}
		return CustomBossState.None;
	}

	private CustomBossesItem GetCustomBossItem(int index)
	{
		if (customBossItems == null)
		{
			return null;
		}
		foreach (CustomBossesItem item in customBossItems)
		{
			if (item.indexNumber == index)
			{
				return item;
			}
		}
		return null;
	}

	private void SendCustomizationChange(BossInfo bossInfo)
	{
		GameController gameController = Singleton<GameController>.instance;
		if (bossInfo != null && gameController.ChangeCustomizationDelegate != null)
		{
			gameController.ChangeCustomizationDelegate(bossInfo);
		}
	}
	#endregion
}

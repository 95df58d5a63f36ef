using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Creates the game's pop-up panels from Resources/Prefabs/Panels and keeps the list of those open.
/// Each new panel is placed in front of the HUD and of the panels already open.
/// </summary>
public class PanelModel : Singleton<PanelModel>
{
	private const string PANEL_FOLDER = "Prefabs/Panels/";

	// Prefab names under PANEL_FOLDER. The alert prefab is named after its size ("AlertPanelNormal").
	private const string ALERT_PANEL = "AlertPanel";
	private const string COIN_FUNDING_PANEL = "CoinFundingPanel";
	private const string DIAMOND_FUNDING_PANEL = "DiamondFundingPanel";
	private const string LEVEL_UP_PANEL = "LevelUpPanel";
	private const string FAIRY_VIDEO_PANEL = "FairyVideoPanel";
	private const string CROWN_BOSS_PANEL = "CrownBossPanel";
	private const string CROWN_BOSS_REWARD_PANEL = "CrownBossRewardPanel";
	private const string CUSTOMIZATION_CONFIRM_PANEL = "CustomizationConfirmPanel";
	private const string MAP_BUILDING_INFO_PANEL = "MapBuildingInfoPanel";
	private const string NEW_WEAPON_NOTIFICATION_PANEL = "NewWeaponsNotificationPanel";
	private const string OBJECTIVE_PANEL = "ObjectivePanel";
	private const string OPTIONS_PANEL = "OptionPanelPrefab";
	private const string BLOOD_PANEL = "BloodPanel";
	private const string TEXT_INPUT_PANEL = "TextInputPanel";
	private const string LOGIN_PANEL = "LoginPanel";

	private const int LOGIN_NAME_MIN_LENGTH = 3;
	private const int LOGIN_NAME_MAX_LENGTH = 20;

	// The HUD's own pieces come as far forward as z -33 (menu over the map), so panels start in
	// front of that; every panel already open puts the next one two units further forward.
	private const float PANEL_Z = -40f;
	private const float PANEL_Z_STEP = -2f;

	// Half the width of the map building panel, to keep it on screen under the tapped building.
	private const float MAP_BUILDING_PANEL_HALF_WIDTH = 3f;

	/// <summary>
	/// Loaded on the first map building panel and kept while the map is up; MapBossScript clears it
	/// when its boss goes away, so the next panel loads it again.
	/// </summary>
	public GameObject mapBuildingPanelPrefab;

	private static List<GameObject> openPanels = new List<GameObject>();

	private MapBossInfoPanelScript currentMapBuildingPanel;
	private GameObject currentOptionsPanel;
	private GameObject currentBloodPanel;
	private GameObject currentObjectivePanel;

	#region Open panels
	public static void AddPanel(GameObject panel)
	{
		if (panel == null)
		{
			return;
		}
		if (!openPanels.Contains(panel))
		{
			openPanels.Add(panel);
		}
	}

	public static void RemovePanel(GameObject panel)
	{
		openPanels.Remove(panel);
		RemoveDestroyedPanels();
	}

	/// <summary>
	/// Panels destroyed without going through RemovePanel drop out here, as Unity's null check turns
	/// true for them.
	/// </summary>
	private static int GetOpenPanelCount()
	{
		RemoveDestroyedPanels();
		return openPanels.Count;
	}

	private static void RemoveDestroyedPanels()
	{
		for (int i = openPanels.Count - 1; i >= 0; i--)
		{
			if (openPanels[i] == null)
			{
				openPanels.RemoveAt(i);
			}
		}
	}
	#endregion

	#region Alerts and confirmations
	public AlertPanelScript CreateAlertPanel(string message, AlertPanelSize size)
	{
		AlertPanelScript panel = CreatePanel(ALERT_PANEL + size).GetComponent<AlertPanelScript>();
		panel.SetDescription(message);
		// An alert is the confirmation panel with only its yes button, centred, reading "Okay".
		panel.HideNoButton();
		panel.SetYesButtonText(LocalizationModel.instance.GetLocalizedString("PANEL_OKAY"));
		return panel;
	}

	public AlertPanelScript CreateAlertPanel(AlertPanelScript.YesButtonDelegate yesDelegate, AlertPanelScript.CloseButtonDelegate closeDelegate, string message)
	{
		AlertPanelScript panel = CreateAlertPanel(message, AlertPanelSize.Normal);
		panel.yesButtonDelegate = yesDelegate;
		panel.closeButtonDelegate = closeDelegate;
		return panel;
	}

	/// <summary>
	/// message and title are localization keys or text already localized; a null title keeps the
	/// prefab's.
	/// </summary>
	public AlertPanelScript CreateConfirmationPanel(AlertPanelScript.YesButtonDelegate yesDelegate, AlertPanelScript.NoButtonDelegate noDelegate, AlertPanelScript.CloseButtonDelegate closeDelegate, string message, string title = null, bool needToAutoExpand = true)
	{
		AlertPanelScript panel = CreatePanel(ALERT_PANEL + AlertPanelSize.Normal).GetComponent<AlertPanelScript>();
		panel.yesButtonDelegate = yesDelegate;
		panel.noButtonDelegate = noDelegate;
		panel.closeButtonDelegate = closeDelegate;
		if (title != null)
		{
			panel.SetTitle(title);
		}
		panel.SetDescription(message, needToAutoExpand);
		return panel;
	}

	public void CreateAccountCreationPromptPanel(Action onCreate)
	{
		CreateConfirmationPanel(
			delegate(PanelScript panelScript) {
				if (onCreate != null)
				{
					onCreate();
				}
			},
			null, null, "ACCOUNT_CREATION_PROMPT_DESC", "ACCOUNT_CREATION_PROMPT");
	}

	/// <summary>
	/// The map is asked for behind the loading screen; refusing the download (no or close) lifts it.
	/// </summary>
	public void CreateMapDownloadPanel(MapID map, AlertPanelScript.YesButtonDelegate onDownload)
	{
		string message = GHTool.ReplaceStringInString(LocalizationModel.instance.GetLocalizedString("MAP_DOWNLOAD_DESC"), "[XXX]", ((int)map).ToString());
		CreateConfirmationPanel(onDownload, HideLoadingScreen, HideLoadingScreen, message, "MAP_DOWNLOAD");
	}

	private void HideLoadingScreen(PanelScript panelScript)
	{
		Singleton<HUD>.instance.HideLoadingScreen();
	}

	public void CreateMapLockedPanel(MapInfo mapInfo)
	{
		LocalizationModel localization = LocalizationModel.instance;
		string message = GHTool.ReplaceStringInString(localization.GetLocalizedString("MAP_LOCKED_DESC"), "[XXX]", mapInfo.badgesRequired.ToString());
		message += "\n" + (int)Singleton<PlayerModel>.instance.bossTrophies + " / " + mapInfo.badgesRequired;
		AlertPanelScript panel = CreateAlertPanel(message, AlertPanelSize.Normal);
		panel.SetTitle("MAP_LOCKED");
	}
	#endregion

	#region Funding
	/// <summary>
	/// Not enough gold for a weapon: offers it for diamonds (1% of the gold price).
	/// </summary>
	public void CreateWeaponFundingPanel(WeaponPanelItem weapon)
	{
		CreateCoinFundingPanelScript().InitializeWeaponPanel(weapon);
	}

	public void CreateCoinFundingPanel(int coinNeeded)
	{
		CreateCoinFundingPanelScript().InitializeEditPanel(coinNeeded);
	}

	public void CreateHeartFundingPanel(int coinCost)
	{
		CreateCoinFundingPanelScript().InitializeHeartPanel(coinCost);
	}

	/// <summary>
	/// Not enough gold for a boss customization: the panel sells it for diamonds.
	/// </summary>
	public void CreateCustomizationFundingPanel(BossCustomizationCategory category, int customization)
	{
		CreateCoinFundingPanelScript().InitializeCustomizationPanel(category, customization);
	}

	/// <summary>
	/// Not enough diamonds: offers the diamond pack. The purchase type and item name are what the
	/// diamonds were wanted for.
	/// </summary>
	public void CreateDiamondFundingPanel(int diamondNeeded, PurchaseType purchaseType, string itemName)
	{
		LocalizationModel localization = LocalizationModel.instance;
		AlertPanelScript panel = CreatePanel(DIAMOND_FUNDING_PANEL).GetComponent<AlertPanelScript>();
		panel.SetTitle("NEED_MORE_DIAMONDS");
		panel.SetDescription(GHTool.ReplaceStringInString(localization.GetLocalizedString("DIAMOND_FUNDING_DEC"), "[XXX]", diamondNeeded.ToString()));
		panel.SetYesButtonText(IAPModel.GetIAPAmount(IAPItem.diamonds1) + " " + localization.GetLocalizedString("DIAMOND") + " - " + IAPModel.instance.GetIAPPrice(IAPItem.diamonds1));
		panel.yesButtonDelegate = delegate(PanelScript panelScript) {
			IAPModel.instance.PurchaseIAP(IAPItem.diamonds1, purchaseType, itemName);
		};
	}

	private CoinFundingPanel CreateCoinFundingPanelScript()
	{
		return CreatePanel(COIN_FUNDING_PANEL).GetComponent<CoinFundingPanel>();
	}
	#endregion

	#region Rewards
	/// <summary>
	/// droppedDiamonds and droppedHearts are the share of the reward not credited, which falls from the
	/// boss as pickups once the panel is closed.
	/// </summary>
	public void CreateLevelUpPanel(int level, float prevBonusEarnRate, float bonusEarnRate, int diamonds, int hearts, int droppedDiamonds, int droppedHearts)
	{
		LocalizationModel localization = LocalizationModel.instance;
		AlertPanelScript panel = CreatePanel(LEVEL_UP_PANEL).GetComponent<AlertPanelScript>();

		if (panel.title != null)
		{
			localization.SetFont(panel.title);
			panel.title.text = GHTool.ReplaceStringInString(localization.GetLocalizedString("LEVEL_UP_TITLE"), "[XXX]", level.ToString());
		}

		// The earn rate is a fraction: 0.07 reads "7%".
		string message = localization.GetLocalizedString("BONUS_EARN_RATE") + " " + Mathf.RoundToInt(prevBonusEarnRate * 100f) + "% > " + Mathf.RoundToInt(bonusEarnRate * 100f) + "%";
		if (diamonds > 0)
		{
			message += "\n" + localization.GetLocalizedString("DIAMOND") + " x " + diamonds;
		}
		if (hearts > 0)
		{
			message += "\n" + localization.GetLocalizedString("HEART") + " x " + hearts;
		}
		panel.SetDescription(message);

		StartCoroutine(DropLevelUpRewardsWhenClosed(panel.gameObject, droppedDiamonds, droppedHearts));

		AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
	}

	/// <summary>
	/// However the panel goes (a button, the back key), the held-back share drops once it is gone.
	/// </summary>
	private IEnumerator DropLevelUpRewardsWhenClosed(GameObject levelUpPanel, int droppedDiamonds, int droppedHearts)
	{
		while (levelUpPanel != null)
		{
			yield return null;
		}
		if (droppedDiamonds > 0)
		{
			Singleton<StageController>.instance.DropDiamonds(droppedDiamonds, Vector2.zero, true);
		}
		if (droppedHearts > 0)
		{
			Singleton<StageController>.instance.DropHearts(droppedHearts, Vector2.zero, true);
		}
	}

	public FairyVideoPanel CreateFairyVideoPanel(FairyBonusInfo info)
	{
		FairyVideoPanel panel = CreatePanel(FAIRY_VIDEO_PANEL).GetComponent<FairyVideoPanel>();
		panel.InitializePanel(info);
		return panel;
	}

	public void CreateCrownBossPanel()
	{
		CreatePanel(CROWN_BOSS_PANEL);
	}

	public void CreateCrownBossRewardPanel(bool isMorning, bool isBonus)
	{
		CreatePanel(CROWN_BOSS_REWARD_PANEL).GetComponent<CrownBossRewardPanel>().Initialize(isMorning, isBonus);
	}
	#endregion

	#region Menus
	public void CreateCustomizationConfirmPanel()
	{
		CreatePanel(CUSTOMIZATION_CONFIRM_PANEL);
	}

	public void CreateNewWeaponNotificationPanel()
	{
		AlertPanelScript panel = CreatePanel(NEW_WEAPON_NOTIFICATION_PANEL).GetComponent<AlertPanelScript>();
		panel.SetTitle("NEW_WEAPON_NOTIFICATION");
		panel.SetDescription("NEW_WEAPON_NOTIFICATION_DESC");
	}

	// The options, blood and objective panels open once: a second tap while one is up does nothing.
	public void CreateObjectivePanel()
	{
		if (currentObjectivePanel != null)
		{
			return;
		}
		currentObjectivePanel = CreatePanel(OBJECTIVE_PANEL);
	}

	public void CreateOptionsPanel()
	{
		if (currentOptionsPanel != null)
		{
			return;
		}
		currentOptionsPanel = CreatePanel(OPTIONS_PANEL);
	}

	public void CreateBloodPanel()
	{
		if (currentBloodPanel != null)
		{
			return;
		}
		currentBloodPanel = CreatePanel(BLOOD_PANEL);
	}

	/// <summary>
	/// Only one map boss panel is up at a time, under the tapped boss and kept inside the screen.
	/// </summary>
	public void CreateMapBuildingInfoPanel(Vector3 position, StageID stage, BossID boss)
	{
		if (mapBuildingPanelPrefab == null)
		{
			mapBuildingPanelPrefab = Resources.Load(PANEL_FOLDER + MAP_BUILDING_INFO_PANEL) as GameObject;
		}
		if (currentMapBuildingPanel != null)
		{
			currentMapBuildingPanel.Destroy();
			currentMapBuildingPanel = null;
		}

		GameObject panelGO = InstantiatePanel(mapBuildingPanelPrefab);

		HUD hud = Singleton<HUD>.instance;
		float halfWidth = hud.hudCamera.orthographicSize * hud.hudCamera.aspect - MAP_BUILDING_PANEL_HALF_WIDTH;
		Vector3 localPosition = panelGO.transform.localPosition;
		localPosition.x = Mathf.Clamp(position.x - hud.transform.position.x, -halfWidth, halfWidth);
		panelGO.transform.localPosition = localPosition;

		currentMapBuildingPanel = panelGO.GetComponent<MapBossInfoPanelScript>();
		currentMapBuildingPanel.InitializePanel(boss, stage);
	}
	#endregion

	#region Text input and login
	/// <summary>
	/// description and label are localization keys.
	/// </summary>
	public TextInputPanelScript CreateTextInputPanel(string description, string label, Action<TextInputPanelScript> submit, Action<TextInputPanelScript> cancel)
	{
		TextInputPanelScript panel = CreatePanel(TEXT_INPUT_PANEL).GetComponent<TextInputPanelScript>();
		panel.Init(description, label, submit, cancel);
		return panel;
	}

	/// <summary>
	/// The account panel: CreateAccount uploads the save under the entered name, AccountRecovery
	/// downloads and loads the account's save. onFail runs on a refusal, a failure or a cancel.
	/// </summary>
	public void CreateLoginPanel(LoginPanelMode mode, string description = null, string label = null, Action onSuccess = null, Action onFail = null)
	{
		if (description == null)
		{
			description = mode == LoginPanelMode.CreateAccount ? "CREATE_ACCOUNT_DESC" : "ACCOUNT_RECOVERY_DESC";
		}
		if (label == null)
		{
			label = "LOGIN_NAME";
		}

		CreateLoginTextInputPanel(description, label,
			delegate(TextInputPanelScript panel) {
				string loginName = GetEnteredLoginName(panel);
				if (loginName == null)
				{
					RunAction(onFail);
				}
				else if (mode == LoginPanelMode.CreateAccount)
				{
					CreateAccount(loginName, onSuccess, onFail);
				}
				else
				{
					RecoverAccount(loginName, onSuccess, onFail);
				}
			},
			delegate(TextInputPanelScript panel) {
				RunAction(onFail);
			});
	}

	/// <summary>
	/// The server refused the player's session: once the player confirms the account name, onRelogin
	/// retries what was refused.
	/// </summary>
	public void CreateReloginPanel(Action onRelogin)
	{
		TextInputPanelScript panel = CreateLoginTextInputPanel("RELOGIN_DESC", "LOGIN_NAME",
			delegate(TextInputPanelScript inputPanel) {
				string loginName = GetEnteredLoginName(inputPanel);
				if (loginName != null)
				{
					SetLoginName(loginName);
					RunAction(onRelogin);
				}
			}, null);
		panel.SetTextInput(AccountModel.instance.loginName);
	}

	private TextInputPanelScript CreateLoginTextInputPanel(string description, string label, Action<TextInputPanelScript> submit, Action<TextInputPanelScript> cancel)
	{
		TextInputPanelScript panel = CreatePanel(LOGIN_PANEL).GetComponent<TextInputPanelScript>();
		panel.Init(description, label, submit, cancel);
		// Closing the panel is cancelling too.
		panel.closeButtonDelegate = delegate(PanelScript panelScript) {
			if (cancel != null)
			{
				cancel(panel);
			}
		};
		return panel;
	}

	private string GetEnteredLoginName(TextInputPanelScript panel)
	{
		string loginName = panel.GetTextInput();
		loginName = loginName == null ? string.Empty : loginName.Trim();
		if (!IsValidLoginName(loginName))
		{
			CreateAlertPanel("INVALID_LOGIN_NAME", AlertPanelSize.Normal);
			return null;
		}
		return loginName;
	}

	/// <summary>
	/// 3 to 20 letters, digits or underscores: the name travels in server URLs and room messages.
	/// </summary>
	private static bool IsValidLoginName(string loginName)
	{
		if (loginName.Length < LOGIN_NAME_MIN_LENGTH || loginName.Length > LOGIN_NAME_MAX_LENGTH)
		{
			return false;
		}
		foreach (char c in loginName)
		{
			if (!char.IsLetterOrDigit(c) && c != '_')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// If the server does not take the save, the player keeps the name they had.
	/// </summary>
	private void CreateAccount(string loginName, Action onSuccess, Action onFail)
	{
		string previousLoginName = AccountModel.instance.loginName;
		SetLoginName(loginName);

		SaveModel saveModel = Singleton<SaveModel>.instance;
		saveModel.Save(true);
		string save = saveModel.GetEncryptedStringFromSaveFile();
		int score = (int)Singleton<PlayerModel>.instance.bossTrophies;

		HUD hud = Singleton<HUD>.instance;
		int blockerID = hud.AddScreenBlocker();
		ServerAPI.Save(save, score, delegate(ServerResponse response) {
			hud.RemoveScreenBlocker(blockerID);
			if (response.IsSuccess)
			{
				Singleton<AdsModel>.instance.LogAccountRegistered(loginName);
				RunAction(onSuccess);
			}
			else
			{
				SetLoginName(previousLoginName);
				RunAction(onFail);
			}
		});
	}

	/// <summary>
	/// When the server does not give the save or it cannot be read, the player stays as they were.
	/// </summary>
	private void RecoverAccount(string loginName, Action onSuccess, Action onFail)
	{
		HUD hud = Singleton<HUD>.instance;
		int blockerID = hud.AddScreenBlocker();
		ServerAPI.Load(loginName, delegate(ServerResponse response) {
			hud.RemoveScreenBlocker(blockerID);
			if (response.IsSuccess && Singleton<SaveModel>.instance.LoadSaveFromEncryptedString(response.GetString("data")))
			{
				SetLoginName(loginName);
				RunAction(onSuccess);
			}
			else
			{
				RunAction(onFail);
			}
		});
	}

	/// <summary>
	/// The local boss is keyed by the login name, so it follows the change.
	/// </summary>
	private void SetLoginName(string loginName)
	{
		AccountModel.instance.loginName = loginName;
		Singleton<BossController>.instance.UpdateLocalBossID();
	}

	private static void RunAction(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
	#endregion

	#region Helpers
	private GameObject CreatePanel(string prefabName)
	{
		GameObject prefab = Resources.Load(PANEL_FOLDER + prefabName) as GameObject;
		return InstantiatePanel(prefab);
	}

	/// <summary>
	/// The panel is counted as open from here on, so two panels made in the same frame do not share
	/// a depth.
	/// </summary>
	private GameObject InstantiatePanel(GameObject prefab)
	{
		float z = PANEL_Z + PANEL_Z_STEP * GetOpenPanelCount();
		GameObject panelGO = Instantiate(prefab) as GameObject;
		Vector3 prefabPosition = panelGO.transform.localPosition;
		panelGO.transform.parent = Singleton<HUD>.instance.transform;
		panelGO.transform.localPosition = new Vector3(prefabPosition.x, prefabPosition.y, z);
		AddPanel(panelGO);
		return panelGO;
	}
	#endregion
}

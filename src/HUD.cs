/*
 * Runs the in-game HUD layer. Awake wires click and toggle handlers on the UI items and subscribes
 * to game, boss and language events. HUD pieces then slide between stored "in" and "out" local
 * positions through GHTool tweens, and each piece has a hide flag that its Set...Hidden method
 * keeps in step with its position. The menu open and close handlers only animate pieces whose flag
 * is clear. Start runs after Awake: it applies the iPad layout, then progress-based hiding, then
 * syncs the three tabs and closes the menu. The customization and assembly panels are created on
 * first use and tracked by showing flags, so that showing one hides the other.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/*
 * This is the game hud - this will have the buttons, gold and diamond indicators,
 * along with navigation for in-game actions. This is the default
 * game structure point. 
 * 
 */

public class HUD : Singleton<HUD>
{
	//HUD positioning variables
	[Header("Camera and Anchors")]
	public Camera hudCamera;
	/// <summary>
	/// Anchor roots that Awake slides in with GHTool.MoveIn; ShowHUD and HideHUD activate or
	/// deactivate all three together.
	/// </summary>
	public GameObject topLeftGO;
	public GameObject topRightGO;
	public GameObject leftGO;
	
	[Header("Menu Positioning")]
	public GameObject menuPosGO;
	public MainMenu mainMenu;
	/// <summary>
	/// Local targets for menuPosGO while the main menu is open or closed. MakeIPADLayout overwrites
	/// both, so they cannot be readonly.
	/// </summary>
	private Vector3 menuInPos = new Vector3(-3.97f, -5f, 0);
	private Vector3 menuOutPos = new Vector3(8f, -5f, 0);
	/// <summary>
	/// Base tween length in seconds. Opening tweens use the full 0.3 s, while closing and most
	/// "out" tweens use half of it, 0.15 s.
	/// </summary>
	private readonly float menuShowHideAnimDur = 0.3f;
	private readonly Vector3 panelInPos = Vector3.zero;
	/// <summary>
	/// Tab panels are parked 500 units to the right rather than deactivated, so a tab toggle only
	/// changes localPosition.
	/// </summary>
	private readonly Vector3 panelOutPos = new Vector3(500, 0, 0);
	private readonly Color panelInColor = Color.white;
	/// <summary>
	/// Half-alpha white, which DimHeart also uses as the dimmed tint for the heart icon.
	/// </summary>
	private readonly Color panelOutColor = new Color(1f, 1f, 1f, 0.5f);
	
	
	[SerializeField] public tk2dUIItem menuButton;
	private bool hideMenuButton;
	/// <summary>
	/// Captured in CheckAndSetUpProgressBasedHiding before the button can be moved off. The hidden
	/// spot is 10 units to the right of this value.
	/// </summary>
	private Vector3 menuButtonInPosition;
	
	[SerializeField] private tk2dUIItem menuCloseButton;
	[Header("Menu Buttons")]
	public tk2dUIItem mapButton;

	public tk2dUIItem upgradeButton;
	public tk2dUIItem resetButton;

	public tk2dUIItem weaponCustomizationButton;
	public tk2dSprite weaponCustomizationIcon;

	/// <summary>
	/// Map, weapon customization and favourites are hidden by deactivation instead of by position,
	/// and these flags skip repeated calls.
	/// </summary>
	private bool hideMapButton;
	private bool hideWeaponCustomizationButton;

	//Sub Menus
	[Header("Sub Menus")]
	public GameObject weaponsPanel;	
	public GameObject bossPanel;
	public GameObject storePanel;

	[SerializeField] public tk2dUIToggleControl weaponsTab;
	[SerializeField] public tk2dUIToggleControl bossTab;
	[SerializeField] public tk2dUIToggleControl storeTab;
	public GameObject weaponsPanelNewIcon;

	[Header("Other Panels")]
	[SerializeField] Transform assemblyPanelTransform;
	/// <summary>
	/// Y value that MakeIPADLayout gives to assemblyPanelTransform on iPad.
	/// </summary>
	private float assemblyPanelTransformIpadY = -3.36f;
	
	private readonly Vector3 assemblyPanelShowPos = new Vector3(-8.68f, 0, 0);
	/// <summary>
	/// Parking spot 100 units up, applied by MoveAssemblyPanelOut once the hide tween has had time
	/// to finish.
	/// </summary>
	private readonly Vector3 assemblyPanelHidePos = new Vector3(0, 100, 0);

	[SerializeField] Transform weaponCustomizationPanelTransform;
	private readonly Vector3 weaponCustomizationPanelShowPos = new Vector3(-8.68f, -1.4f, 0);
	private readonly Vector3 weaponCustomizationPanelHidePos = new Vector3(0, 100, 0);
	
	[Header("Narrator")]
	public Narrator narrator;
	
	//Resources
	[Header("Resources Display")]
	public GameObject currentResource;
	public GameObject currentGold;
	public GameObject currentDiamond;
	/// <summary>
	/// Gold uses the in spot while the menu is open and the out spot while it is closed. When
	/// hidden, gold sits 5 units above the out spot.
	/// </summary>
	private Vector3 currentGoldMenuInPos = new Vector3(0, 0.36f, -3f);
	private Vector3 currentGoldMenuOutPos = new Vector3(-5.97f, 0.36f, -3f);
	/// <summary>
	/// The diamond rests at currentDiamondOutPos, which is also where opening the menu sends it. It
	/// is pulled to currentDiamondInPos while diamonds are being collected.
	/// </summary>
	private Vector3 currentDiamondInPos = new Vector3(-5.97f, -0.36f, -3f);
	private Vector3 currentDiamondOutPos = new Vector3(0, -0.36f, -3f);
	private bool hideGold = false, hideDiamond = false;
	
	[Header("HUD Buttons")]
	public GameObject HUDTopLeftButtons;
	public tk2dUIItem objectivesButton;
	public tk2dUIItem heartButton;
	public tk2dUIItem multiplayerButton;
	public tk2dUIItem optionsButton;

	public tk2dUIItem playerInfoButton;
	public tk2dUIItem bloodButton;

	public GameObject multiplayerCounter;
	public tk2dTextMesh multiplayerCounterText;

	private bool hideObjectivesButton;
	/// <summary>
	/// On phones, RefreshUIForMapAndInGame uses these as the off-screen X and Y for the top-left
	/// buttons in game. On the map it swaps them for the In values.
	/// </summary>
	private readonly float topLeftButtonOutY = 5f;
	private readonly float topLeftButtonOutX = -5f;
	private readonly float topLeftButtonInY;
	private readonly float topLeftButtonInX;
	private bool hideHeartButton;
	private bool hideMultiplayerButton;
	private bool hideOptionsButton;
	/// <summary>
	/// Set once a player with an account opens friends from the multiplayer button. From then on,
	/// CloseMainMenu leaves that button at its in spot.
	/// </summary>
	private bool multiplayerButtonAlwaysShow = false;

	private bool hidePlayerInfoButton;

	/// <summary>
	/// Top-left button targets. They are filled by RefreshUIForMapAndInGame or
	/// AdjustTopLeftButtonHelper and stay Vector3.zero until one of those runs.
	/// </summary>
	private Vector3 PLAYER_STAT_POS_IN;
	private Vector3 PLAYER_STAT_POS_OUT;
	private Vector3 OBJECTIVE_POS_IN;
	private Vector3 OBJECTIVE_POS_OUT;
	private Vector3 HEART_POS_IN;
	private Vector3 HEART_POS_OUT;
	private Vector3 MULTI_POS_IN;
	private Vector3 MULTI_POS_OUT;
	private Vector3 OPTION_POS_IN;
	private Vector3 OPTION_POS_OUT;

	/// <summary>
	/// Values passed to GHTool.Pulsate for the coin, diamond and heart icons: 1.1 scale, back to 1,
	/// over 0.15 s.
	/// </summary>
	private readonly Vector3 scaleUp = new Vector3(1.1f,1.1f,1.1f);
	private readonly Vector3 scaleNormal = Vector3.one;
	private readonly float scaleTime = 0.15f;
		
	/// <summary>
	/// Read by the gold and diamond unhide paths to pick which resting spot to tween to.
	/// </summary>
	private bool mainMenuOpen = false;
	/// <summary>
	/// Flipped on every upgrade click and broadcast through UpgradeButtonClickedDelegate.
	/// ShowWeaponCustomizationPanel clicks again to leave upgrade mode.
	/// </summary>
	private bool isUpgrading;
	
	public WeaponCustomizationPanel weaponCustomizationPanel;
	private AssemblyPanel assemblyPanel;

	/// <summary>
	/// StorePanel component cached from storePanel in Awake. OnStoreTabToggle uses it, so Awake
	/// must run before any tab handler.
	/// </summary>
	private StorePanel storePanel2;

	/// <summary>
	/// True from a Show...Assembly call until HideAssemblyPanel. The tab handlers and CloseMainMenu
	/// check it before hiding.
	/// </summary>
	private bool assemblyPanelShowing = false;

	[Header("IPOOD")]
	public GameObject ipadStatsBar;

	[Header("Misc")]
	public tk2dTextMesh languageText;
	public GameObject objectiveCheckMark;

	public ScreenBlocker screenBlocker;

	public GameObject bossTrophyIcon;
	public tk2dTextMesh bossTrophyText;
	/// <summary>
	/// Trophy icon spots in game and on the map. MakeIPADLayout makes both equal.
	/// </summary>
	private Vector3 BOSS_TROPHY_POS_GAME = new Vector3(-0.93f, -2.24777f, 2);
	private Vector3 BOSS_TROPHY_POS_MAP = new Vector3(-0.93f, -1.05f, -15);
	
	//Map Menu Mask
	public GameObject mapMenuMaskForWeaponPanel;
	
	//Loading Blocker
	public GameObject chrisBlocker;
	public tk2dTextMesh chrisBlockerText;

	//Favs Panel
	public FavouritesPanelScript favouritesPanel;
	private bool hideFavouritesPanel;
	
	//Level Loading Script
	public GameObject loadingGamePrefab;
	/// <summary>
	/// Only one loading animation is tracked at a time. ShowLoadingScreen tears down a leftover one
	/// before spawning another.
	/// </summary>
	private LoadingAnimationScript currentLoadingPrefab;

	void Awake()
	{
		base.Awake ();
		multiplayerButtonAlwaysShow = false;

		// Backing state for the auto-property, cleared before any handler can read it.
		weaponCustomizationPanelShowing = false;

		//Event listeners
		menuButton.OnClick += MenuButtonClicked;
		menuCloseButton.OnClick += CloseMainMenu;

		// Each anchor is slid into place before the button groups inside it are adjusted.
		GHTool.MoveIn(topLeftGO);
		GHTool.MoveIn(topRightGO);

		GHTool.MoveIn(leftGO);

	    // Only z changes here; x and y keep their scene layout.
	    var hudLocalPos = HUDTopLeftButtons.transform.localPosition;
        hudLocalPos.z = -15;
        HUDTopLeftButtons.transform.localPosition = hudLocalPos;

		weaponsTab.OnToggle += OnWeaponsTabToggle;
		bossTab.OnToggle += OnBossTabToggle;
		storeTab.OnToggle += OnStoreTabToggle;
		
		mapButton.OnClick += MapButtonClicked;

		upgradeButton.OnClick += UpgradeButtonClicked;
		resetButton.OnClick += ResetButtonClicked;
		
		weaponCustomizationButton.OnClick += WeaponCustomizationButtonClicked;
		
		objectivesButton.OnClick += ObjectivesButtonClicked;
		heartButton.OnClick += HeartButtonClicked;
		multiplayerButton.OnClick += MultiplayerButtonClicked;
		optionsButton.OnClick += OptionsButtonClicked;
		bloodButton.OnClick += BloodButtonClicked;
		
		// OnDestroy removes the language, game-state, trophy and boss handlers added here.
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;
		
		GameController.instance.GameStateUpdatedDelegate += GameStateChangedHandler;
		GameController.instance.BossTrophyUpdatedDelegate += BossTrophyUpdateHandler;

		BossController.instance.bossDeathDelegate += HandleBossKilled;
		BossController.instance.bossWokeUpDelegate += HandleBossSpawned;
		GameController.instance.WeaponChangedDelegate += UpdateWeaponCustomizationIcon;
		
		//POOD
		if (GameModel.IsIPad())
		{
			// On iPad the resource display is reparented under the top-right anchor.
			currentResource.transform.parent = this.topRightGO.transform;
		}
		
		//Boss trophy icon
		bossTrophyIcon.transform.localPosition = BOSS_TROPHY_POS_MAP;
		
		//Objectives
		showingObjectiveComplete = false;
		// Both objective flags start false, so the first ObjectiveCompleteIcon(true) is accepted.
		showingObjectivePanel = false;
		
		//Weapons Panel
        storePanel2 = storePanel.GetComponent<StorePanel>();
		// The map-menu mask starts off. DisplayButtonsAndTabs turns it on only when it hides the
		// menu buttons.
		mapMenuMaskForWeaponPanel.gameObject.SetActive(false);
		
		//Loading Blocker
		chrisBlocker.SetActive(false);

    }	

	private void Start()
	{
		// Loads the blocker font and LOADING text for the language already current, since the
		// language event only fires on later changes.
		UpdateLanguage(LocalizationModel.instance.currentLanguage);
		
		if (GameModel.IsIPad())
		{
			// The iPad layout runs before progress hiding because it fills the POS_IN/OUT vectors
			// that the hide methods position against.
			MakeIPADLayout();
		}

		//Check for prog based hiding
		CheckAndSetUpProgressBasedHiding();
		// Calling each tab handler with its own toggle places the three panels to match the
		// toggles' current states. The boss handler also starts its blocker coroutine either way.
		OnWeaponsTabToggle(weaponsTab);
		OnBossTabToggle(bossTab);
		OnStoreTabToggle(storeTab);
		// Closing last puts the top-left buttons at their out spots and resets the panel z values.
		CloseMainMenu();
	}

	private void OnDestroy()
	{
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
		
		GameController.instance.GameStateUpdatedDelegate -= GameStateChangedHandler;
		GameController.instance.BossTrophyUpdatedDelegate -= BossTrophyUpdateHandler;
		BossController.instance.bossDeathDelegate -= HandleBossKilled;
		BossController.instance.bossWokeUpDelegate -= HandleBossSpawned;
	}
	
	#region Main HUD Functions
	/// <summary>
	/// Hides HUD pieces the player has not unlocked yet, judged by narrator messages already shown
	/// and by player level. Apart from the favourites panel, which it also shows once any weapon is
	/// unlocked, it only hides. Example: at level 1 with IntroSequence3 never shown, it hides gold,
	/// diamond, menu, options, player info and multiplayer, plus map and objectives when their
	/// unlock levels are above 1.
	/// </summary>
	public void CheckAndSetUpProgressBasedHiding()
	{
        //HUD GOLD & DIAMOND
	    if (NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence3).timesHasShown < 1)
        {
            SetCurrentGoldHidden(true);
            SetCurrentDiamondHidden(true);
        }
        
        // The menu button's scene position is recorded as its in spot before SetMenuButtonHidden
        // can move it. This must run while the button is still in place.
        menuButtonInPosition = menuButton.transform.localPosition;
        if (NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence3).timesHasShown < 1)
        {
            SetMenuButtonHidden(true);
        }       
	    if (NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence3).timesHasShown < 1)
        {
            SetOptionsButtonHidden(true);
        }
	    if (NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroRevive).timesHasShown < 1)
        {
            SetHeartButtonHidden(true);
        }
	    if ((int)PlayerModel.instance.level < GHConst.LEVEL_UNLOCK_MAP)
        {
            SetMapButtonHidden(true);
        }
	    if ((int)PlayerModel.instance.level < 2)
        {
            SetPlayerInfoButtonHidden(true);
        }
	    if ((int)PlayerModel.instance.level < 2)
        {
            SetMultiplayerButtonHidden(true);
        }
        if ((int)PlayerModel.instance.level < GHConst.LEVEL_UNLOCK_OBJECTIVES)
        {
            SetObjectiveButtonHidden(true);
        }
        if (WeaponModel.instance.numUnlockedWeapon < 1)
        {
            SetFavouritesPanelHidden(true);
        }
        else
        {
            SetFavouritesPanelHidden(false);
        }
	}
	
	/// <summary>
	/// Hiding snaps gold 5 units above its out spot with no tween. Showing starts from that same
	/// raised spot and tweens to the menu-in or menu-out spot, depending on mainMenuOpen. A call
	/// with the current state returns at once, so the flag is the only record of visibility.
	/// </summary>
	public void SetCurrentGoldHidden(bool hidden, float animTime = 0)
	{
		if (hideGold == hidden) return;
		hideGold = hidden;
		if (hidden)
		{
			Vector3 outPos = currentGoldMenuOutPos + 5 * Vector3.up;
			currentGold.transform.localPosition = outPos;
		}
		else
		{
			if (mainMenuOpen)
			{
				Vector3 outPos = currentGoldMenuInPos + 5 * Vector3.up;
				currentGold.transform.localPosition = outPos;
				GHTool.MoveTo(currentGold, currentGoldMenuInPos, animTime);
			}
			else
			{
				Vector3 outPos = currentGoldMenuOutPos + 5 * Vector3.up;
				currentGold.transform.localPosition = outPos;
				GHTool.MoveTo(currentGold, currentGoldMenuOutPos, animTime);
			}
		}
	}
	
	/// <summary>
	/// Follows the gold pattern for hiding. When showing with the menu open, the diamond tweens to
	/// currentDiamondInPos; otherwise it tweens to its resting out spot.
	/// </summary>
	public void SetCurrentDiamondHidden(bool hidden, float animTime = 0)
	{
		if (hideDiamond == hidden) return;
		hideDiamond = hidden;
		if (hidden)
		{
			Vector3 outPos = currentDiamondOutPos + 5 * Vector3.up;
			currentDiamond.transform.localPosition = outPos;
		}
		else
		{
			if (mainMenuOpen)
			{
				Vector3 outPos = currentGoldMenuInPos + 5 * Vector3.up;
				currentDiamond.transform.localPosition = outPos;
				GHTool.MoveTo(currentDiamond, currentDiamondInPos, animTime);
			}
			else
			{
				Vector3 outPos = currentGoldMenuOutPos + 5 * Vector3.up;
				currentDiamond.transform.localPosition = outPos;
				GHTool.MoveTo(currentDiamond, currentDiamondOutPos, animTime);
			}
		}
	}
	
	/// <summary>
	/// Matches SetCurrentDiamondHidden except in the open-menu case, where the diamond tweens to
	/// currentDiamondOutPos, the spot that opening the menu uses.
	/// </summary>
	public void SetCurrentDiamondHidden2(bool hidden, float animTime = 0)
	{
		if (hideDiamond == hidden) return;
		hideDiamond = hidden;
		if (hidden)
		{
			Vector3 outPos = currentDiamondOutPos + 5 * Vector3.up;
			currentDiamond.transform.localPosition = outPos;
		}
		else
		{
			if (mainMenuOpen)
			{
				Vector3 outPos = currentGoldMenuInPos + 5 * Vector3.up;
				currentDiamond.transform.localPosition = outPos;
				GHTool.MoveTo(currentDiamond, currentDiamondOutPos, animTime);
			}
			else
			{
				Vector3 outPos = currentGoldMenuOutPos + 5 * Vector3.up;
				currentDiamond.transform.localPosition = outPos;
				GHTool.MoveTo(currentDiamond, currentDiamondOutPos, animTime);
			}
		}
	}
	
	/// <summary>
	/// Clears the heart dimming on every call, even when the state does not change, because
	/// DimHeart runs before the early return. Hidden means 10 units right of menuButtonInPosition;
	/// showing snaps there and tweens back.
	/// </summary>
	public void SetMenuButtonHidden(bool hidden, float animTime = 0)
	{
		DimHeart(false);
		
		if (hideMenuButton == hidden) return;
		hideMenuButton = hidden;
		
		if (hidden)
		{
			Vector3 outPos = menuButtonInPosition + 10 * Vector3.right;
			menuButton.transform.localPosition = outPos;
		}
		else
		{
			Vector3 outPos = menuButtonInPosition + 10 * Vector3.right;
			menuButton.transform.localPosition = outPos;
			GHTool.MoveTo(menuButton.gameObject, menuButtonInPosition, animTime);
		}
	}
	
	/// <summary>
	/// Both branches first place the button 5 units above OPTION_POS_IN. Showing then tweens it
	/// back down.
	/// </summary>
	public void SetOptionsButtonHidden(bool hidden, float animTime = 0)
	{
		if (hideOptionsButton == hidden) return;
		hideOptionsButton = hidden;
		if (hidden)
		{
			Vector3 outPos = OPTION_POS_IN + 5 * Vector3.up;
			optionsButton.gameObject.transform.localPosition = outPos;
		}
		else
		{
			Vector3 outPos = OPTION_POS_IN + 5 * Vector3.up;
			optionsButton.gameObject.transform.localPosition = outPos;
			GHTool.MoveTo(optionsButton.gameObject, OPTION_POS_IN, animTime);
		}
	}
	
	/// <summary>
	/// Hidden places the heart 5 above its out spot. Showing tweens from there to HEART_POS_IN.
	/// </summary>
	public void SetHeartButtonHidden(bool hidden, float animTime = 0)
	{
		if (hideHeartButton == hidden) return;
		hideHeartButton = hidden;
		if (hidden)
		{
			Vector3 outPos = HEART_POS_OUT + 5 * Vector3.up;
			heartButton.gameObject.transform.localPosition = outPos;
		}
		else
		{
			Vector3 outPos = HEART_POS_OUT + 5 * Vector3.up;
			heartButton.gameObject.transform.localPosition = outPos;
			GHTool.MoveTo(heartButton.gameObject, HEART_POS_IN, animTime);
		}
	}
	
	/// <summary>
	/// Unlike the other top-left buttons, the objectives button is also deactivated while hidden.
	/// It is reactivated before positioning, so the tween runs on an active object.
	/// </summary>
	public void SetObjectiveButtonHidden(bool hidden, float animTime = 0)
	{
		if (hideObjectivesButton == hidden) return;
		hideObjectivesButton = hidden;
		
		if (hidden)
		{
			Vector3 outPos = OBJECTIVE_POS_OUT + 5 * Vector3.up;
			objectivesButton.gameObject.transform.localPosition = outPos;
			
			objectivesButton.gameObject.SetActive(false);
		} else
		{
			objectivesButton.gameObject.SetActive(true);
			
			Vector3 outPos = OBJECTIVE_POS_OUT + 5 * Vector3.up;
			objectivesButton.gameObject.transform.localPosition = outPos;
			GHTool.MoveTo(objectivesButton.gameObject, OBJECTIVE_POS_IN, animTime);
		}
	}
	
	public void SetMultiplayerButtonHidden(bool hidden, float animTime = 0)
	{
		if (hideMultiplayerButton == hidden) return;
		hideMultiplayerButton = hidden;
		if (hidden)
		{
			Vector3 outPos = MULTI_POS_OUT + 5 * Vector3.up;
			multiplayerButton.gameObject.transform.localPosition = outPos;
		}
		else
		{
			Vector3 outPos = MULTI_POS_OUT + 5 * Vector3.up;
			multiplayerButton.gameObject.transform.localPosition = outPos;
			GHTool.MoveTo(multiplayerButton.gameObject, MULTI_POS_IN, animTime);
		}
	}
	
	/// <summary>
	/// Tweens the button to its out spot without touching hideMultiplayerButton, so a later unhide
	/// call with false still returns early.
	/// </summary>
	public void MoveMultiplayerButtonOut()
	{
		GHTool.MoveTo(multiplayerButton.gameObject, MULTI_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
	}
	
	public void SetPlayerInfoButtonHidden(bool hidden, float animTime = 0)
	{
		if (hidePlayerInfoButton == hidden) return;
		hidePlayerInfoButton = hidden;
		if (hidden)
		{
			Vector3 outPos = PLAYER_STAT_POS_OUT + 5 * Vector3.up;
			playerInfoButton.gameObject.transform.localPosition = outPos;
		}
		else
		{
			Vector3 outPos = PLAYER_STAT_POS_OUT + 5 * Vector3.up;
			playerInfoButton.gameObject.transform.localPosition = outPos;
			GHTool.MoveTo(playerInfoButton.gameObject, PLAYER_STAT_POS_IN, animTime);
		}
	}
	
	/// <summary>
	/// Like MoveMultiplayerButtonOut: moves the button but leaves its hide flag as it is.
	/// </summary>
	public void MovePlayerInfoButtonOut()
	{
		GHTool.MoveTo(playerInfoButton.gameObject, PLAYER_STAT_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
	}
	
	public void SetMapButtonHidden(bool hidden)
	{
		if (hideMapButton == hidden) return;
		hideMapButton = hidden;
		mapButton.gameObject.SetActive(!hidden);
	}

	public void SetWeaponCustomizationButtonHidden(bool hidden)
	{
		if (hideWeaponCustomizationButton == hidden) return;
		hideWeaponCustomizationButton = hidden;
		weaponCustomizationButton.gameObject.SetActive(!hidden);
	}

	public void SetFavouritesPanelHidden(bool hidden)
	{
		if (hideFavouritesPanel == hidden) return;
		hideFavouritesPanel = hidden;
		favouritesPanel.gameObject.SetActive(!hidden);
	}

	/// <summary>
	/// Recomputes the top-left button targets for the new game state and tweens each visible button
	/// to its out spot. On iPad it only loads the fixed row from AdjustTopLeftButtonHelper and
	/// moves nothing. On phones, the map state swaps the player-info out X and the heart,
	/// multiplayer and options out Y for the In values. In game they take the -5 X and 5 Y offsets,
	/// so HEART_POS_OUT becomes (heart x, 5, 0).
	/// </summary>
	public void RefreshUIForMapAndInGame(GameState iGameState)
	{
		if (GameModel.IsIPad())
		{
			AdjustTopLeftButtonHelper();
		}
		else
		{
			float playerInfoOutX = this.topLeftButtonOutX;
			float topLeftButtonOutY = this.topLeftButtonOutY;
			
			if (iGameState == GameState.Map)
			{
				playerInfoOutX = this.topLeftButtonInX;
				topLeftButtonOutY = this.topLeftButtonInY;
			}
			// Each target keeps the axis it does not set from the button's current localPosition,
			// so the result depends on where the button sits when this runs.
			PLAYER_STAT_POS_IN = new Vector3(topLeftButtonInX, playerInfoButton.transform.localPosition.y, 0);
			PLAYER_STAT_POS_OUT = new Vector3(playerInfoOutX, playerInfoButton.transform.localPosition.y, 0);
			
			OBJECTIVE_POS_IN = new Vector3(objectivesButton.transform.localPosition.x, topLeftButtonInY, 0);
			OBJECTIVE_POS_OUT = new Vector3(objectivesButton.transform.localPosition.x, topLeftButtonInY, 0);
			
			HEART_POS_IN = new Vector3(heartButton.transform.localPosition.x, topLeftButtonInY, 0);
			HEART_POS_OUT = new Vector3(heartButton.transform.localPosition.x, topLeftButtonOutY, 0);
			
			MULTI_POS_IN = new Vector3(multiplayerButton.transform.localPosition.x, topLeftButtonInY, 0);
			MULTI_POS_OUT = new Vector3(multiplayerButton.transform.localPosition.x, topLeftButtonOutY, 0);
			
			OPTION_POS_IN = new Vector3(optionsButton.transform.localPosition.x, topLeftButtonInY, 0);
			OPTION_POS_OUT = new Vector3(optionsButton.transform.localPosition.x, topLeftButtonOutY, 0);
			
			if (!hideObjectivesButton)
			{
				GHTool.MoveTo(objectivesButton.gameObject, OBJECTIVE_POS_OUT, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
			}
			
			if (!hideHeartButton)
			{
				GHTool.MoveTo(heartButton.gameObject, HEART_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
			
			if (!hideMultiplayerButton && !hideMultiplayerButton)
			{
				GHTool.MoveTo(multiplayerButton.gameObject, MULTI_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
			
			if (!hidePlayerInfoButton)
			{
				GHTool.MoveTo(playerInfoButton.gameObject, PLAYER_STAT_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
			
			// Phones with an aspect ratio of 1.55 or less, such as 4:3 at about 1.33, place
			// options at x 1.3 and 1.3 below the out Y instead of at OPTION_POS_OUT.
			if (!GameModel.IsIPad() && GetAspectRatio() <= 1.55f)
			{
				if (!hideOptionsButton)
				{
					GHTool.MoveTo(optionsButton.gameObject, new Vector3(1.3f, topLeftButtonOutY-1.3f, 0), EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
				}
			}
			else
			{
				if (!hideOptionsButton)
				{
					GHTool.MoveTo(optionsButton.gameObject, OPTION_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the main menu. It tweens menuPosGO and every visible top-left button to its in spot
	/// and swaps the menu button for the close button. On a loaded map it also hides the tabs and
	/// action buttons and pulls the panels and resources to world z -33.
	/// </summary>
	private void MenuButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		// During a boss battle sequence on phones, the boss HUD is hidden while the menu is open;
		// CloseMainMenu shows it again.
		if (BossBattleController.instance.isDoingBattleSequence && !GameModel.IsIPad())
		{
			BossBattleController.instance.DisplayBossHud(false);
		}
		
		// Set before the tweens, so any gold or diamond unhide during the open menu picks the in
		// spots.
		mainMenuOpen = true;
		GHTool.MoveTo(menuPosGO, menuInPos, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		
		if (!hideGold)
		{
			GHTool.MoveTo(currentGold, currentGoldMenuInPos, menuShowHideAnimDur / 2f);
		}
		if (!hideDiamond)
		{
			GHTool.MoveTo(currentDiamond, currentDiamondOutPos, menuShowHideAnimDur/2f);
		}
		
		//Turn off Menu Button
		if (!GameModel.IsIPad())
		{
			// On iPad the menu button stays active alongside the close button.
			menuButton.gameObject.SetActive(false);
		}
		menuCloseButton.gameObject.SetActive(true);
		
		if (!hideObjectivesButton)
		{
			GHTool.MoveTo(objectivesButton.gameObject, OBJECTIVE_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		}
		
		if (!hideHeartButton)
		{
			GHTool.MoveTo(heartButton.gameObject, HEART_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		}
		
		if (!hideMultiplayerButton)
		{
			GHTool.MoveTo(multiplayerButton.gameObject, MULTI_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		}
		if (!hidePlayerInfoButton)
		{
			GHTool.MoveTo(playerInfoButton.gameObject, PLAYER_STAT_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		}
		if (!GameModel.IsIPad() && GetAspectRatio() <= 1.55f)
		{
			if (!hideOptionsButton)
			{
				GHTool.MoveTo(optionsButton.gameObject, new Vector3(1.3f, topLeftButtonInY-1.3f, 0), EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
			}
		}
		else
		{
			if (!hideOptionsButton)
			{
				GHTool.MoveTo(optionsButton.gameObject, OPTION_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
			}
		}
		
		if (FriendsController.instance.friendsPanel != null && FriendsController.instance.friendsPanel.isVisible)
		{
			FriendsController.instance.ShowFriendsPanel(true);
		}
		
		// Show boss tab.
		if (bossTab.IsOn)
		{
			StartCoroutine(ShowBossTabEnum(true));
		}

		// On a map the menu opens without its tabs and action buttons and sits at z -33.
		// CloseMainMenu puts these z values back to 0.
		if (MapController.instance.currentMap)
		{
			DisplayButtonsAndTabs(false);
			
			float panelPosZ = -33f;
			weaponsPanel.transform.position    = new Vector3(weaponsPanel.transform.position.x, weaponsPanel.transform.position.y, panelPosZ);
			mainMenu.transform.position        = new Vector3(mainMenu.transform.position.x, mainMenu.transform.position.y, panelPosZ);
			currentGold.transform.position     = new Vector3(currentGold.transform.position.x, currentGold.transform.position.y, panelPosZ);
			currentDiamond.transform.position  = new Vector3(currentDiamond.transform.position.x, currentDiamond.transform.position.y, panelPosZ);
		}
		else
		{
			DisplayButtonsAndTabs(true);
		}
	}
	
	/// <summary>
	/// Map entry point. It does nothing until the boss with the ID checked here is Defeated, then
	/// turns the weapons tab on before opening the menu.
	/// </summary>
	public void MapMenuButtonClicked()
	{
		if (BossModel.instance.GetBossInfo(BossID.JasonGameshop).bossState != BossState.Defeated) return;

		weaponsTab.IsOn = true;
		MenuButtonClicked();
	}

	/// <summary>
	/// Has no effect until that same boss is Defeated. After that, hiding the buttons turns the
	/// map-menu mask on, and showing them turns it off.
	/// </summary>
	public void DisplayButtonsAndTabs(bool isDisplay)
	{
		if (BossModel.instance.GetBossInfo(BossID.JasonGameshop).bossState == BossState.Defeated)
		{
			bossTab.gameObject.SetActive(isDisplay);
			storeTab.gameObject.SetActive(isDisplay);
			
			resetButton.gameObject.SetActive(isDisplay);
			upgradeButton.gameObject.SetActive(isDisplay);
			mapButton.gameObject.SetActive(isDisplay);

			bloodButton.gameObject.SetActive(isDisplay);
			weaponCustomizationButton.gameObject.SetActive(isDisplay);
			
			mapMenuMaskForWeaponPanel.gameObject.SetActive(!isDisplay);
		}
	}

	/// <summary>
	/// Reverses MenuButtonClicked. If the customization panel has unsaved changes,
	/// HideWeaponCustomizationPanel raises a confirm panel and returns false, and this method
	/// returns with the menu still open. The diamond is not moved here.
	/// </summary>
	public void CloseMainMenu()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		if (weaponCustomizationPanelShowing)
		{
			if (!HideWeaponCustomizationPanel())
			{
				return;
			}
		}

		// The boss tab's close work starts before the open flag and tweens change.
		if (bossTab.IsOn)
		{
			StartCoroutine(ShowBossTabEnum(false));
		}
		
		mainMenuOpen = false;
		GHTool.MoveTo(menuPosGO, menuOutPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		
		if (!hideGold)
		{
			GHTool.MoveTo(currentGold, currentGoldMenuOutPos, menuShowHideAnimDur/2f);
		}

		//After Animation Layout
		if (!GameModel.IsIPad() && BossBattleController.instance.isDoingBattleSequence )
		{
			BossBattleController.instance.DisplayBossHud(true);
		}
		menuButton.gameObject.SetActive(true);
		menuCloseButton.gameObject.SetActive(false);

		if (assemblyPanelShowing)
		{
			HideAssemblyPanel();
		}

		if (!hideObjectivesButton)
		{
			GHTool.MoveTo(objectivesButton.gameObject, OBJECTIVE_POS_OUT, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
		}
		
		if (!hideHeartButton)
		{
			GHTool.MoveTo(heartButton.gameObject, HEART_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		}

		if (!hidePlayerInfoButton)
		{
			GHTool.MoveTo(playerInfoButton.gameObject, PLAYER_STAT_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		}
		
		// Once multiplayerButtonAlwaysShow is set, the multiplayer button stays at its in spot
		// after closing.
		if (!multiplayerButtonAlwaysShow && !hideMultiplayerButton)
		{
			GHTool.MoveTo(multiplayerButton.gameObject, MULTI_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		}

		if (!GameModel.IsIPad() && GetAspectRatio() <= 1.55f)
		{
			if (!hideOptionsButton)
			{
				GHTool.MoveTo(optionsButton.gameObject, new Vector3(1.3f, topLeftButtonOutY-1.3f, 0), EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
			}
		}
		else
		{
			if (!hideOptionsButton)
			{
				GHTool.MoveTo(optionsButton.gameObject, OPTION_POS_OUT, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
		}

		// Hiding and then showing the tabs and buttons around the z reset restores them after an
		// on-map open, and leaves the map-menu mask off.
		DisplayButtonsAndTabs(false);

		// World z goes back to 0 for all four objects, undoing the -33 from an on-map open. This
		// runs even when the menu was opened off the map.
		weaponsPanel.transform.position = new Vector3(weaponsPanel.transform.position.x, weaponsPanel.transform.position.y, 0);
		mainMenu.transform.position = new Vector3(mainMenu.transform.position.x, mainMenu.transform.position.y, 0);
		currentGold.transform.position = new Vector3(currentGold.transform.position.x, currentGold.transform.position.y, 0);
		currentDiamond.transform.position = new Vector3(currentDiamond.transform.position.x, currentDiamond.transform.position.y, 0);
		
		DisplayButtonsAndTabs(true);

	}

	/// <summary>
	/// Turns on the loading blocker and waits one frame before running the boss panel's open or
	/// close work, then removes the blocker.
	/// </summary>
	IEnumerator ShowBossTabEnum(bool show)
	{
		chrisBlocker.SetActive(true);
		yield return null;
		if (show)
		{
			BossesPanel.instance.BossTabOpen();
		}
		else
		{
			BossesPanel.instance.BossTabClose();
		}
		chrisBlocker.SetActive(false);
	}
	
	/// <summary>
	/// Unlike the boss and store handlers, this one leaves the assembly and customization panels
	/// alone.
	/// </summary>
	private void OnWeaponsTabToggle(tk2dUIToggleButton toggle)
	{
		weaponsPanel.transform.localPosition = toggle.IsOn ? panelInPos : panelOutPos;
        if (toggle.IsOn)
		{
			mainMenu.SetWeaponPanelLayout();
		}
	}

	/// <summary>
	/// Runs for both on and off states. Start also calls it once, so with the tab off the blocker
	/// coroutine still runs once with false.
	/// </summary>
	private void OnBossTabToggle(tk2dUIToggleButton toggle)
	{
		if (assemblyPanelShowing)
		{
			HideAssemblyPanel();
		}

		CheckAndHideCustomizationPanel();

		bossPanel.transform.localPosition = toggle.IsOn ? panelInPos : panelOutPos;
		if (toggle.IsOn)
		{
			mainMenu.SetBossPanelLayout();
		}

		if (this.bossTab.IsOn)
		{
            StartCoroutine(ShowBossTabEnum(true));
			BossesPanel.instance.customizationPanel.UpdateCurrentID();
		}
		else
		{
            StartCoroutine(ShowBossTabEnum(false));
		}
	}

	/// <summary>
	/// Hides the assembly and customization panels, moves the store panel, and hands the toggle to
	/// StorePanel.ShowScrollList.
	/// </summary>
	private void OnStoreTabToggle(tk2dUIToggleButton toggle)
	{
		if (assemblyPanelShowing)
		{
			HideAssemblyPanel();
		}

		CheckAndHideCustomizationPanel();

		storePanel.transform.localPosition = toggle.IsOn ? panelInPos : panelOutPos;
		if (toggle.IsOn)
		{
			mainMenu.SetStorePanelLayout();
		}
	    storePanel2.ShowScrollList(toggle);
	}

	/// <summary>
	/// newWeapons must not be null. An empty list hides the weapons-tab badge, and the list is
	/// passed on to set the per-category badges.
	/// </summary>
	public void UpdateWeaponPanelNewIcons(List<WeaponID> newWeapons)
	{
		weaponsPanelNewIcon.SetActive(newWeapons.Count > 0);
		weaponsPanel.GetComponent<WeaponPanel>().SetCategoryNewIcons(newWeapons);
	}
	
	/// <summary>
	/// Closes the menu, then starts the loading animation whose in-done event loads the last map.
	/// It then dims the heart icon, which the next SetMenuButtonHidden call undoes, and collects
	/// any dropped items.
	/// </summary>
	private void MapButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		CloseMainMenu();
		ShowLoadingScreen(LoadingAnimationFinished);
		DimHeart(true);
		DroppedItem.CollectAllItemsNow();
	}
	
	void LoadingAnimationFinished()
	{
		MapController.instance.LoadLastMap(false);
	}
	
	/// <summary>
	/// Unsubscribes itself, destroys the animation object and clears the reference, so
	/// ShowLoadingScreen can spawn a fresh one.
	/// </summary>
	void LoadingAnimationOutFinished()
	{
		currentLoadingPrefab.LoadingAnimationOutDone -= LoadingAnimationOutFinished;
		Destroy(currentLoadingPrefab.gameObject);
		currentLoadingPrefab = null;
	}

	/// <summary>
	/// Spawns the loading prefab at (0, 100, -80) and hooks the caller's action to its in-done
	/// event. A leftover animation is destroyed immediately, without waiting for its out animation.
	/// </summary>
	public void ShowLoadingScreen(Action animationFinishedDelegate)
	{
		//If last loading is still not killed.. force kill
		if (currentLoadingPrefab != null)
		{
			LoadingAnimationOutFinished();
		}

		Vector3 startPos = new Vector3(0, 100, -80);
		GameObject animationGO = Instantiate(loadingGamePrefab, startPos, Quaternion.identity) as GameObject;
		if (animationGO != null) 
		{
			currentLoadingPrefab = animationGO.GetComponent<LoadingAnimationScript>();
		}
		if (currentLoadingPrefab != null)
		{
			currentLoadingPrefab.LoadingAnimationInDone += animationFinishedDelegate;
			currentLoadingPrefab.ShowLoadingScreen();
		}
	}

	/// <summary>
	/// Does nothing when no animation is tracked. Otherwise it starts the out animation and hooks
	/// both the cleanup and the optional caller action to the out-done event.
	/// </summary>
	public void HideLoadingScreen(Action animationFinishedDelegate = null)
	{
		if (currentLoadingPrefab != null)
		{
			currentLoadingPrefab.HideLoadingScreen();
			currentLoadingPrefab.LoadingAnimationOutDone += LoadingAnimationOutFinished;
			if (animationFinishedDelegate != null)
			{
				currentLoadingPrefab.LoadingAnimationOutDone += animationFinishedDelegate;
			}
		}
	}

	/// <summary>
	/// Finds the heartIcon child on every call and tints it half-transparent when dimmed, or plain
	/// white otherwise.
	/// </summary>
	void DimHeart(bool isDim)
	{
		var heartIconSprite = heartButton.transform.Find("heartIcon").GetComponent<tk2dSprite>();
		heartIconSprite.color = isDim ? panelOutColor : panelInColor;
	}

	/// <summary>
	/// Toggles upgrade mode and tells listeners the new state. Entering upgrade mode also tries to
	/// close the customization panel.
	/// </summary>
	public void UpgradeButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		isUpgrading = !isUpgrading;
		
		if (Singleton<GameController>.instance.UpgradeButtonClickedDelegate != null)
		{
			GameController.instance.UpgradeButtonClickedDelegate(isUpgrading);
		}

		if (isUpgrading)
		{
			CheckAndHideCustomizationPanel();
		}
	}

	/// <summary>
	/// Closes the menu, then resets weapons, calls ClearAllManagedPS, reloads the current stage by
	/// its ID, resets all bosses and records the reset with the narrator.
	/// </summary>
	void ResetButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		CloseMainMenu();
		
		WeaponController.instance.ResetWeapons();
		StageController.instance.ClearAllManagedPS();

		StageController.instance.LoadStage(StageController.instance.currentStage.stageID);
		BossController.instance.ResetAllBosses();
		
		NarratorModel.instance.MarkResetButtonUsed();
	}

	/// <summary>
	/// The panel flag is set before the check mark is cleared, so ObjectiveCompleteIcon(true) calls
	/// are refused while the flag stays set.
	/// </summary>
	void ObjectivesButtonClicked()
	{
		showingObjectivePanel = true;
		PanelModel.instance.CreateObjectivePanel();
		HUD.instance.ObjectiveCompleteIcon(false);

		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
	}

	public bool showingObjectiveComplete{ get; set; }
	public bool showingObjectivePanel { get; set; }
	/// <summary>
	/// A request to show is refused while a check mark is already up or the objective panel flag is
	/// set. Hiding always goes through.
	/// </summary>
	public void ObjectiveCompleteIcon(bool iShow)
	{
		if (iShow)//Show Check Mark
		{
			if (showingObjectiveComplete || showingObjectivePanel)
			{
				return;
			}
		}
		
		showingObjectiveComplete = iShow;
		objectiveCheckMark.SetActive(iShow);
	}
	
	/// <summary>
	/// A heart is spent only when the local boss is dead. On success, bosses are revived locally
	/// and through the multiplayer controller. With no hearts left, or with a living boss, the boss
	/// plays a text line instead. With no local boss, only the click sound plays.
	/// </summary>
	void HeartButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		var localBoss = BossController.instance.GetLocalBoss();
		if (localBoss != null)
		{
			if (localBoss.bossDead)
			{
				if (PlayerModel.instance.TryUseHeart())
				{
					BossController.instance.ReviveAllBosses();
					MultiplayerController.instance.ReviveAllBosses();
				}
				else
				{
					localBoss.PlayBossTextFromID(BossTextID.NoMoreRevive);
				}
			}
			else
			{
				localBoss.PlayBossTextFromID(BossTextID.NotDead);
			}
		}
	}

	/// <summary>
	/// Blocked during a boss battle sequence, where it shows a localized notification instead. With
	/// an account the action opens friends and keeps the multiplayer button shown from then on;
	/// without one it opens the create-account login panel. The first time, the action is wrapped
	/// in the account creation prompt and the prompt flag is set.
	/// </summary>
	void MultiplayerButtonClicked()
	{
		if (!BossBattleController.instance.isDoingBattleSequence)
		{
			AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

			Action showFriendsPanel = null;
			if (AccountModel.AccountExists())
			{
				showFriendsPanel = FriendsController.instance.ShowFriendsPanel;
				multiplayerButtonAlwaysShow = true;
			}
			else
			{
				showFriendsPanel = () => PanelModel.instance.CreateLoginPanel(LoginPanelMode.CreateAccount);
			}

			if (PlayerModel.instance.shownAccountCreationPrompt)
			{
				showFriendsPanel();
			}
			else
			{
				PanelModel.instance.CreateAccountCreationPromptPanel(showFriendsPanel);
				PlayerModel.instance.shownAccountCreationPrompt = true;
			}
		}
		else
		{
			NotificationModel.instance.CreateNotification(LocalizationModel.instance.GetLocalizedString("MULTIPLAYER_DISABLED_NOTIFICATION"));
		}
	}
	
	/// <summary>
	/// A count of zero or less hides the badge and clears its text.
	/// </summary>
	public void UpdateMultiplayerCounter(int count)
	{
		if (count > 0)
		{
			multiplayerCounter.SetActive(true);
			multiplayerCounterText.text = count.ToString();
		}
		else
		{
			multiplayerCounter.SetActive(false);
			multiplayerCounterText.text = string.Empty;
		}
	}

	void OptionsButtonClicked()
	{
		PanelModel.instance.CreateOptionsPanel();
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
	}

	void BloodButtonClicked()
	{
		PanelModel.instance.CreateBloodPanel();
	}

	/// <summary>
	/// Shows the trophy icon with one less than the current count, so
	/// PlayBossTrophyCollectAnimation can tick it up. Example: with 5 trophies the text reads 4,
	/// changes to 5 after 0.25 s, and the icon hides 2 s after that.
	/// </summary>
	public void PrimeBossTrophyCollectAnimation()
	{
	    bossTrophyIcon.SetActive(true);
        var numTrophy = (int)PlayerModel.instance.bossTrophies;
        bossTrophyText.text = (numTrophy - 1).ToString();
	}

    public void PlayBossTrophyCollectAnimation()
	{
	    StartCoroutine(BossTrophyAnimation());
	}

	IEnumerator BossTrophyAnimation()
	{
		// The count is read before the waits, so the text shows the value from the start of the
		// animation.
		var numTrophy = (int)PlayerModel.instance.bossTrophies;
		
		yield return new WaitForSeconds(0.25f);
		bossTrophyText.text = numTrophy.ToString();
		
		yield return new WaitForSeconds(2.0f);
		bossTrophyIcon.SetActive(false);
	}

	/// <summary>
	/// Only updates the text while it is active in the hierarchy. A hidden icon gets its count on
	/// the next map entry or prime.
	/// </summary>
	private void BossTrophyUpdateHandler(int numTrophies, int increment)
	{
		if (bossTrophyText.gameObject.activeInHierarchy)
		{
			bossTrophyText.text = numTrophies.ToString();
		}
	}

    /// <summary>
    /// A boss death slides the heart button in so a revive is at hand. A spawn slides it back out;
    /// both respect hideHeartButton.
    /// </summary>
    private void HandleBossKilled(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
    {
        MoveHeartIn();
    }

    private void HandleBossSpawned(string iOwnerID, bool isRespawn)
    {
        MoveHeartOut();
    }
	
	/// <summary>
	/// The Map state shows the trophy icon at its map spot with the current count, and the Game
	/// state hides it at its game spot. Any other state leaves the icon alone. Every state then
	/// refreshes the top-left button targets.
	/// </summary>
	private void GameStateChangedHandler(GameState newState)
	{
		if (newState == GameState.Map)
		{
			bossTrophyIcon.transform.localPosition = BOSS_TROPHY_POS_MAP;

			bossTrophyIcon.SetActive(true);
			bossTrophyText.text = PlayerModel.instance.bossTrophies.ToString();
		}
		else if (newState == GameState.Game)
		{
			bossTrophyIcon.transform.localPosition = BOSS_TROPHY_POS_GAME;
			bossTrophyIcon.SetActive(false);
		}

		RefreshUIForMapAndInGame(newState);
	}
	
	public bool IsMainMenuOpen()
	{
		return mainMenuOpen;
	}
	#endregion
	

	#region Weapon Customization
	/// <summary>
	/// Set only inside this class, by Awake, ShowWeaponCustomizationPanel and
	/// ForceHideCustomizationPanel.
	/// </summary>
	public bool weaponCustomizationPanelShowing { get; private set; }

	/// <summary>
	/// Hides the assembly panel and leaves upgrade mode first. The panel is loaded from Resources
	/// on first use and parented under weaponCustomizationPanelTransform. It only tweens in when
	/// not already showing, but SetWeapon runs on every call, so an open panel just switches
	/// weapon. On iPad the show spot is 1.85 lower.
	/// </summary>
	public void ShowWeaponCustomizationPanel(WeaponID weapon)
	{
		if (assemblyPanelShowing)
		{
			HideAssemblyPanel();
		}
		
		if (isUpgrading)
		{
			UpgradeButtonClicked();
		}

		if (weaponCustomizationPanel == null)
		{
			weaponCustomizationPanel = Instantiate(Resources.Load<GameObject>("Prefabs/HUD/WeaponCustomizationPanel")).GetComponent<WeaponCustomizationPanel>();
			weaponCustomizationPanel.transform.SetParent(weaponCustomizationPanelTransform);
		}

		if (!weaponCustomizationPanelShowing)
		{
			GHTool.MoveTo(weaponCustomizationPanel.gameObject, GameModel.IsIPad() ? weaponCustomizationPanelShowPos + Vector3.up * -1.85f : weaponCustomizationPanelShowPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		}

		weaponCustomizationPanel.SetWeapon(weapon);
		weaponCustomizationPanelShowing = true;
	}

	/// <summary>
	/// Needs the panel to exist; callers check the showing flag first. It returns true when it hid
	/// the panel. With pending changes it opens a confirm panel and returns false, leaving the
	/// panel up.
	/// </summary>
	public bool HideWeaponCustomizationPanel()
	{
	    if (weaponCustomizationPanel.NoCustomizationChanges())
	    {
	        ForceHideCustomizationPanel();
	        return true;
	    }

        PanelModel.instance.CreateCustomizationConfirmPanel();
        return false;
    }

    /// <summary>
    /// Tweens for 0.15 s, then MoveWeaponCustomizationPanelOut parks the panel 100 units up after
    /// 0.3 s. On iPad the tween target is 10 units right of the iPad show spot; on phones it is the
    /// show spot itself, so the parking step does the hiding. Invoke takes the method name as a
    /// string, so renaming that method breaks this silently.
    /// </summary>
    public void ForceHideCustomizationPanel()
    {
        GHTool.MoveTo(weaponCustomizationPanel.gameObject, GameModel.IsIPad() ? weaponCustomizationPanelShowPos + Vector3.up * -1.85f + Vector3.right * 10 : weaponCustomizationPanelShowPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
        Invoke("MoveWeaponCustomizationPanelOut", menuShowHideAnimDur);
        weaponCustomizationPanelShowing = false;
    }

    /// <summary>
    /// If changes are pending, the confirm panel appears and the calling handler carries on anyway.
    /// </summary>
    private void CheckAndHideCustomizationPanel()
	{
		if (weaponCustomizationPanelShowing)
		{
			if (!HideWeaponCustomizationPanel())
			{
				return;
			}
		}
	}
	
	private void MoveWeaponCustomizationPanelOut()
	{
		weaponCustomizationPanel.transform.localPosition = weaponCustomizationPanelHidePos;
	}
	
	void WeaponCustomizationButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		if (!weaponCustomizationPanelShowing)
		{
			ShowWeaponCustomizationPanel(WeaponController.instance.lastSelectedWeapon);
		}
	}

	/// <summary>
	/// The sprite name is "weaponIcon" followed by the WeaponID enum name, so sprite names must
	/// match the enum members.
	/// </summary>
	private void UpdateWeaponCustomizationIcon(WeaponID weaponID)
	{
		weaponCustomizationIcon.SetSprite("weaponIcon" + weaponID.ToString());
	}

	#endregion

	#region Assembly
	/// <summary>
	/// Refuses to open while the customization panel holds unsaved changes. The panel is created on
	/// first use. When it was hidden, it snaps to the local origin and tweens to the show spot,
	/// with z -31.6 on the map so it lines up with the map-z menu. Initialize runs on every call.
	/// </summary>
	public void ShowAssemblyPanel(WeaponID weapon, Action updateAssemblyTimerAction)
	{
		if (weaponCustomizationPanelShowing)
		{
			if (!HideWeaponCustomizationPanel())
			{
				return;
			}
		}

		if (assemblyPanel == null)
		{
			assemblyPanel = Instantiate(Resources.Load<GameObject>("Prefabs/HUD/AssemblyPanel")).GetComponent<AssemblyPanel>();
			assemblyPanel.transform.SetParent(assemblyPanelTransform);
		}

		if (!assemblyPanelShowing)
		{
			assemblyPanel.transform.localPosition = Vector3.zero;
			if (GameController.instance.currentGameState == GameState.Map)
			{
				var showPos = assemblyPanelShowPos;
				showPos.z = -31.6f;
				GHTool.MoveTo(assemblyPanel.gameObject, showPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
			else
			{
				GHTool.MoveTo(assemblyPanel.gameObject, assemblyPanelShowPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
		}

		assemblyPanel.Initialize(weapon, updateAssemblyTimerAction);

		assemblyPanelShowing = true;
	}

	/// <summary>
	/// Same placement as ShowAssemblyPanel, but it skips the customization check and initializes
	/// speed-up mode with the assembly end time.
	/// </summary>
	public void ShowAssemblySpeedUpPanel(WeaponID weapon, DateTime assemblyEndTime, Action updateAssemblyTimerAction)
	{
		if (assemblyPanel == null)
		{
			assemblyPanel = Instantiate(Resources.Load<GameObject>("Prefabs/HUD/AssemblyPanel")).GetComponent<AssemblyPanel>();
			assemblyPanel.transform.SetParent(assemblyPanelTransform);
		}

		if (!assemblyPanelShowing)
		{
			assemblyPanel.transform.localPosition = Vector3.zero;
			if (GameController.instance.currentGameState == GameState.Map)
			{
				var showPos = assemblyPanelShowPos;
				showPos.z = -31.6f;
				GHTool.MoveTo(assemblyPanel.gameObject, showPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
			else
			{
				GHTool.MoveTo(assemblyPanel.gameObject, assemblyPanelShowPos, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
			}
		}

		assemblyPanel.InitializeSpeedUp(weapon, assemblyEndTime, updateAssemblyTimerAction);
		assemblyPanelShowing = true;
	}
	
	/// <summary>
	/// Needs the panel to exist. It tweens the panel back to the local origin and parks it 100
	/// units up after 0.3 s through a string-named Invoke.
	/// </summary>
	public void HideAssemblyPanel()
	{
		GHTool.MoveTo(assemblyPanel.gameObject, Vector3.zero, EZAnimation.EASING_TYPE.Linear, menuShowHideAnimDur / 2f, 0);
		Invoke("MoveAssemblyPanelOut", menuShowHideAnimDur);
		assemblyPanelShowing = false;
	}

	private void MoveAssemblyPanelOut()
	{
		assemblyPanel.transform.localPosition = assemblyPanelHidePos;
	}

	#endregion

	#region Show + Hide Functions
	/// <summary>
	/// Restores the three anchor roots, matching HideHUD.
	/// </summary>
	public void ShowHUD()
	{
		leftGO.SetActive (true);
		topRightGO.SetActive (true);
		topLeftGO.SetActive (true);		
	}
	
	public void HideHUD()
	{
		leftGO.SetActive (false);
		topRightGO.SetActive (false);
		topLeftGO.SetActive (false);
	}
	
	/// <summary>
	/// Caches the goldIcon child on first use, then pulses it.
	/// </summary>
	public void PulseCoinIcon()
	{
		if (coinIcon == null)
		{
			coinIcon = currentGold.transform.Find("goldIcon").gameObject;
		}
		GHTool.Pulsate(coinIcon, scaleUp, scaleNormal, scaleTime);
	}

	private GameObject coinIcon;
	private GameObject diamondIcon;
	/// <summary>
	/// Number of diamond pickups in flight. The display slides in on the first one and slides back
	/// 2 s after the last one lands.
	/// </summary>
	private int collectingDiamondCount;
	public void CollectingDiamond()
	{
		// Cancels any pending slide-out, so a new pickup during the 2 s wait keeps the display in
		// place.
		CancelInvoke("MoveDiamondOut");

		if (collectingDiamondCount == 0 && !hideDiamond)
		{
			GHTool.MoveTo(currentDiamond, currentDiamondInPos, menuShowHideAnimDur);
		}
		collectingDiamondCount++;
	}
	
	public void CollectedDiamond()
	{
		// Example: two pickups raise the count to 2. The first landing takes it to 1 and schedules
		// nothing; the second takes it to 0, and MoveDiamondOut runs 2 s later.
		collectingDiamondCount--;
		
		if (diamondIcon == null)
		{
			diamondIcon = currentDiamond.transform.Find("diamondsIcon").gameObject;
		}
		GHTool.Pulsate(diamondIcon, scaleUp, scaleNormal, scaleTime);
		
		if (collectingDiamondCount <= 0)
		{
			CancelInvoke("MoveDiamondOut");
			Invoke("MoveDiamondOut", 2f);
		}
	}
	
	private void MoveDiamondOut()
	{
		if (!hideDiamond)
		{
			GHTool.MoveTo(currentDiamond, currentDiamondOutPos, menuShowHideAnimDur);
		}
	}

	private GameObject heartIcon;
	/// <summary>
	/// Same in-flight counting as the diamonds, applied to the heart button.
	/// </summary>
	private int collectingHeartCount;
	public void CollectingHeart()
	{
		// A pending slide-out is cancelled, so hearts arriving during the 2 s wait keep the button
		// in.
		CancelInvoke("MoveHeartOut");

		if (collectingHeartCount == 0 && !hideHeartButton)
		{
			GHTool.MoveTo(heartButton.gameObject, HEART_POS_IN, menuShowHideAnimDur, 0);
		}
		collectingHeartCount++;
	}
	
	public void CollectedHeart()
	{
		collectingHeartCount--;

		if (heartIcon == null)
		{
			heartIcon = heartButton.transform.Find("heartIcon").gameObject;
		}
		GHTool.Pulsate(heartIcon, scaleUp, scaleNormal, scaleTime);
		
		//Hide if no more
		if (collectingHeartCount == 0)
		{
			CancelInvoke("MoveHeartOut");
			Invoke("MoveHeartOut", 2f);
		}
	}
	
	/// <summary>
	/// Also runs on boss spawn. It leaves a hidden heart button where it is.
	/// </summary>
	private void MoveHeartOut()
	{
		if (hideHeartButton) return;
		
		GHTool.MoveTo(heartButton.gameObject, HEART_POS_OUT, menuShowHideAnimDur, 0);
	}

	private void MoveHeartIn()
	{
		if (hideHeartButton) return;

		GHTool.MoveTo(heartButton.gameObject, HEART_POS_IN, EZAnimation.EASING_TYPE.Spring, menuShowHideAnimDur, 0);
	}

	/// <summary>
	/// Ignores its argument and reads the current font and the LOADING string from
	/// LocalizationModel.
	/// </summary>
	void UpdateLanguage(Language language)
	{
		LocalizationModel.instance.SetFont(chrisBlockerText);
		chrisBlockerText.text = LocalizationModel.instance.GetLocalizedString("LOADING");
	}

    /// <summary>
    /// Returns an ID from ScreenBlocker; pass the same ID to RemoveScreenBlocker to lift that
    /// block.
    /// </summary>
    public int AddScreenBlocker()
    {
        return screenBlocker.Add();
    }

    public void RemoveScreenBlocker(int ID)
    {
        screenBlocker.Remove(ID);
    }

    /// <summary>
    /// Called from Start only on iPad. It moves the stats bar, adds the black-bar prefab as a child
    /// at z -5, and overwrites the gold, diamond and menu positions. Gold and diamond get equal in
    /// and out spots, so the menu tweens leave them in place, and the map trophy spot is used in
    /// game too.
    /// </summary>
    private void MakeIPADLayout()
    {
        if ( ipadStatsBar != null )
        {
            ipadStatsBar.transform.localPosition = new Vector3(0, 5.4f, -12f);
        }

        //Add the dark bars ontop and bottom
        GameObject darkBarPrefab = Resources.Load( "Prefabs/HUD/iPadMapBlackBars") as GameObject;
        GameObject darkBar = (GameObject) Instantiate(darkBarPrefab);
        darkBar.transform.parent = transform;
        darkBar.transform.localPosition = new Vector3(0, 0, -5f);

        //Move the Gold and Stats down
        currentGoldMenuInPos   = new Vector3(-6.1f, 0.2f, -14f);
        currentGoldMenuOutPos  = new Vector3(-6.1f, 0.2f, -14f);
        currentGold.transform.localPosition = currentGoldMenuInPos;

        currentDiamondInPos   = new Vector3(-9.8f, 0.2f, -14f);
        currentDiamondOutPos  = new Vector3(-9.8f, 0.2f, -14f);
        currentDiamond.transform.localPosition = currentDiamondInPos;

        menuInPos  = new Vector3(-3.97f, -6.34f, 0);
        menuOutPos = new Vector3(6.2f, -6.34f, 0);

        //Menu Button Z to -14
        menuButton.transform.localPosition = new Vector3(menuButton.transform.localPosition.x, menuButton.transform.localPosition.y, -14);

        //The MapButton
        mapButton.transform.localPosition = new Vector3(-5.11f, 3.5f, 1f);

        BOSS_TROPHY_POS_MAP = new Vector3(-0.93f, -2.48f, -15);
        BOSS_TROPHY_POS_GAME = BOSS_TROPHY_POS_MAP;
        bossTrophyIcon.transform.localPosition = BOSS_TROPHY_POS_MAP;

        //Adjust the TopLeftButton so that they are closer to gold and Diamond
        AdjustTopLeftButtonHelper();

        //Adjusting AssemblyPanel
        Vector3 assemblyPanelTransVector3 = assemblyPanelTransform.localPosition;
        assemblyPanelTransVector3.y = assemblyPanelTransformIpadY;
        assemblyPanelTransform.localPosition = assemblyPanelTransVector3;
    }

    /// <summary>
    /// Lays the five top-left buttons in one row, 1.5 apart, from x 0.24 at y -0.21. In and out are
    /// identical, so the open and close tweens do not move them. Example: the heart is fourth, at x
    /// 0.24 + 1.5 × 3 = 4.74.
    /// </summary>
    private void AdjustTopLeftButtonHelper()
    {
        //TopLeftButtons
        const float X_FIRST = 0.24f;
        const float X_INC = 1.5f;
        const float Y_FIRST = -0.21f;

        PLAYER_STAT_POS_IN = new Vector3(X_FIRST, Y_FIRST, 0);
        PLAYER_STAT_POS_OUT = new Vector3(X_FIRST, Y_FIRST, 0);
        
        OBJECTIVE_POS_IN = new Vector3(X_FIRST + X_INC, Y_FIRST, 0);
        OBJECTIVE_POS_OUT = new Vector3(X_FIRST + X_INC, Y_FIRST, 0);
        
        MULTI_POS_IN = new Vector3(X_FIRST + X_INC * 2, Y_FIRST, 0);
        MULTI_POS_OUT = new Vector3(X_FIRST + X_INC * 2, Y_FIRST, 0);
        
        HEART_POS_IN = new Vector3(X_FIRST + X_INC * 3, Y_FIRST, 0);
        HEART_POS_OUT = new Vector3(X_FIRST + X_INC * 3, Y_FIRST, 0);
        
        OPTION_POS_IN = new Vector3(X_FIRST + X_INC * 4, Y_FIRST, 0);
        OPTION_POS_OUT = new Vector3(X_FIRST + X_INC * 4, Y_FIRST, 0);
    }

	/// <summary>
	/// Read once from Camera.main on the first call and then cached for the rest of the run. The
	/// value -1 means it has not been read yet.
	/// </summary>
	static float aspectRatio = -1;
	public static float GetAspectRatio()
	{
		if (aspectRatio == -1)
			aspectRatio = Camera.main.aspect;
		
		return aspectRatio;
	}
	#endregion
}

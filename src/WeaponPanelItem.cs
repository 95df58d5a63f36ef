/*
 * Draws one weapon slot in the panel and handles taps on it. Initialize reads the weapon's level
 * and info from WeaponModel, hides every indicator, and then shows the right state: a locked
 * weapon is dimmed and shows either an assembly icon or its unlock price, and an upgraded one
 * shows a star. It also shows the assembly countdown, the "new" marker and the upgrade-mode price.
 * Taps are routed by level and by upgrade mode, which GameController's
 * UpgradeButtonClickedDelegate toggles through isUpgrading. Initialize runs again after each
 * change of state (a purchase, an upgrade, an assembly callback or the timer running out) to
 * redraw the slot.
 */
using UnityEngine;
using System;

public class WeaponPanelItem : MonoBehaviour 
{
	public UIButton selectButton;
	public tk2dTextMesh weaponNameText;
	public tk2dSprite weaponIcon;
	public tk2dTextMesh priceText;
	public GameObject coinIcon;
	public GameObject upgradeIcon;
	public GameObject upgradedStar;
	public GameObject assemblyIcon;
	public tk2dTextMesh assemblyTimerText;
	public GameObject newIcon;
	public GameObject lockedIcon;
	private WeaponID m_weapon;
	private WeaponLevel weaponLevel;
	private WeaponInfo weaponInfo;
	private bool isUpgrading;
	/// <summary>
	/// The default DateTime means no assembly end time is known for this weapon.
	/// </summary>
	private DateTime assemblyEndTime = new DateTime();
	
	public WeaponID weapon
	{
		get
		{
			return m_weapon;
		}
		private set
		{
			m_weapon = value;
		}
	}
	
	private void Awake()
	{
		selectButton.AddInputDelegate(new EZInputDelegate(selectedButtonClicked));
		Singleton<GameController>.instance.UpgradeButtonClickedDelegate += MenuUpgradeButtonClicked;
	}
	
	public void Initialize(WeaponID weapon)
	{
		this.weapon = weapon;
		
		weaponLevel = Singleton<WeaponModel>.instance.GetWeaponLevel(weapon);
		weaponInfo = Singleton<WeaponModel>.instance.GetWeaponInfo(weapon);
		
		Singleton<GameController>.instance.LanguageChangedDelegate += UpdateLanguage;
		Singleton<LocalizationModel>.instance.SetFont(weaponNameText, false);
		weaponNameText.text = Singleton<LocalizationModel>.instance.GetLocalizedString(weapon.ToString() + "_WEAPON");
		
		priceText.transform.parent.gameObject.SetActive(false);
		assemblyIcon.SetActive(false);
		lockedIcon.SetActive(false);
		upgradeIcon.SetActive(false);
		upgradedStar.SetActive(false);
		assemblyTimerText.gameObject.SetActive(false);
		GHTool.ChangeSprite(weaponIcon, "weaponIcon" + weapon);
		
		if(weaponLevel == WeaponLevel.Locked)
		{
			weaponIcon.color = new Color(0.45f, 0.45f, 0.45f);
			
			// assemblyEndTime still holds the value read by the previous SetAssemblyTimer call
			// (the default on the first call), because SetAssemblyTimer runs later in this method.
			if(weaponInfo.RequireAssembly == true && assemblyEndTime == new DateTime())
			{	
				lockedIcon.SetActive(false);
				assemblyIcon.SetActive(true);
			}
			else
			{
				ShowPrice(weaponInfo.unlockCost);
			}
		}
		else if(weaponLevel == WeaponLevel.UnUpgraded)
		{
			weaponIcon.color = Color.white;
			HidePrice();
		}
		else if(weaponLevel == WeaponLevel.Upgraded)
		{
			weaponIcon.color = Color.white;
			HidePrice();
			upgradedStar.SetActive(true);
		}
		
		SetAssemblyTimer();		
		newIcon.SetActive(Singleton<WeaponModel>.instance.WeaponIsNew(weapon));
		
		if(isUpgrading == true)
		{
			SetUpgrading();
		}
	}
	
	private void ShowPrice(int price)
	{
		priceText.transform.parent.gameObject.SetActive(true);
		priceText.text = price.ToString();
		Vector3 tempVector3 = coinIcon.transform.localPosition;
		// Puts the coin 0.3 units left of the price text's estimated left edge, so it stays next
		// to the number whatever its width.
		tempVector3.x = (priceText.GetEstimatedMeshBoundsForString(priceText.text).min.x - 0.3f);
		coinIcon.transform.localPosition = tempVector3;
	}
	
	private void HidePrice()
	{
		priceText.transform.parent.gameObject.SetActive(false);
	}
	
	private void selectedButtonClicked(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(weaponLevel == WeaponLevel.Locked)
			{
				if(weaponInfo.RequireAssembly == true)
				{
					// With no end time, assembly has not started, so the assembly panel opens;
					// otherwise the speed-up panel opens. Both redraw this item through their
					// callback.
					if(assemblyEndTime == new DateTime())
					{
						Singleton<HUD>.instance.ShowAssemblyPanel(weapon, () => {Initialize(weapon);});
					}
					else
					{
						Singleton<HUD>.instance.ShowAssemblySpeedUpPanel(weapon, assemblyEndTime, () => {Initialize(weapon);});
					}
				}
				else
				{
					// A successful purchase redraws the slot, then selects the weapon and closes
					// the menu.
					if(Singleton<WeaponModel>.instance.BuyWeapon(this) == true)
					{
						Initialize(weapon);
						SelectWeapon();		
					}
				}
			}
			else if(weaponLevel == WeaponLevel.UnUpgraded)
			{
				// In upgrade mode, a tap on a weapon that is not yet upgraded tries to upgrade it
				// instead of selecting it.
				if(isUpgrading == true)
				{
					Singleton<HUD>.instance.UpgradeButtonClicked();
					
					if(Singleton<WeaponModel>.instance.UpgradeWeapon(weapon) == true)
					{
						Initialize(weapon);
					}
				}
				else
				{
					// While the customization panel is open, it switches to this weapon and the
					// menu stays open.
					if(Singleton<HUD>.instance.weaponCustomizationPanelShowing == true)
					{
						Singleton<HUD>.instance.ShowWeaponCustomizationPanel(weapon);
						SelectWeapon(false);
					}
					else
					{
						SelectWeapon();
					}
				}
			}
			else
			{
				// Upgraded weapons ignore taps while upgrade mode is on.
				if(isUpgrading == true) return;
								
				if(Singleton<HUD>.instance.weaponCustomizationPanelShowing == true)
				{
					Singleton<HUD>.instance.ShowWeaponCustomizationPanel(weapon);
					SelectWeapon(false);
				}
				else
				{	
					SelectWeapon();
				}
			}
		}
	}
	
	private void SelectWeapon(bool closeMenu = true)
	{
		// Selection only has an effect in the menu game state.
		if(Singleton<GameController>.instance.currentGameState != GameState.Menu) return;
		
		// Removing the handler before adding it keeps repeated selections from stacking several
		// subscriptions.
		Singleton<GameController>.instance.WeaponChangedDelegate -= OnWeaponChanged;
		Singleton<GameController>.instance.WeaponChangedDelegate += OnWeaponChanged;
		
		Singleton<WeaponController>.instance.SelectWeapon(weapon);
		Singleton<WeaponModel>.instance.WeaponSelected(weapon);
		
		newIcon.SetActive(false);
		
		if(closeMenu == true)
		{
			Singleton<HUD>.instance.CloseMainMenu();
		}
	}
	
	private void OnWeaponChanged(WeaponID weaponID)
	{
		// The handler stays until some other weapon is selected, and then removes itself.
		if(weaponID != weapon)
		{
			Singleton<GameController>.instance.WeaponChangedDelegate -= OnWeaponChanged;
		}
	}
	
	private void SetAssemblyTimer()
	{
		// Stops any earlier countdown so that redrawing never leaves two timers running.
		CancelInvoke("UpdateAssemblyTimer");
		
		assemblyEndTime = Singleton<WeaponModel>.instance.GetWeaponAssemblyEndTime(weapon);
		
		if(assemblyEndTime == new DateTime())
		{
			return;
		}
		
		assemblyTimerText.gameObject.SetActive(true);
		assemblyIcon.SetActive(false);
		// Updates the text right away and then every half second.
		InvokeRepeating("UpdateAssemblyTimer", 0, 0.5f);
	}
	
	private void UpdateAssemblyTimer()
	{
		TimeSpan timeRemaining = assemblyEndTime - Singleton<GameController>.instance.GetCurrentTimeUTC();
		
		// Formats as hours:mm:ss, e.g. 1 h 2 min 3 s gives "1:02:03"; the Hours value does not
		// include whole days.
		if(timeRemaining >= TimeSpan.FromSeconds(0))
		{
			assemblyTimerText.text = timeRemaining.Hours.ToString()
				+ ":" + timeRemaining.Minutes.ToString("00")
				+ ":" + timeRemaining.Seconds.ToString("00");
		}
		else if(timeRemaining <= TimeSpan.FromSeconds(-1))
		{
			// Once the end time is at least one second past, the countdown stops and Initialize
			// redraws from the model; between 0 and −1 seconds the text keeps its last value.
			CancelInvoke("UpdateAssemblyTimer");
			Initialize(weapon);
		}
	}
	
	private void MenuUpgradeButtonClicked(bool isUpgrading)
	{
		this.isUpgrading = isUpgrading;
		
		if(isUpgrading == true)
		{
			SetUpgrading();
		}
		else
		{
			upgradeIcon.gameObject.SetActive(false);
			
			// When upgrade mode turns off, the price is hidden, except for locked weapons that
			// need no assembly, which show their unlock price in normal mode.
			if(weaponLevel != WeaponLevel.Locked || weaponInfo.RequireAssembly == true)
			{
				HidePrice();
			}
		}
	}
	
	private void UpdateLanguage(Language iLanuage)
	{
		Singleton<LocalizationModel>.instance.SetFont(weaponNameText, false);
		weaponNameText.text = Singleton<LocalizationModel>.instance.GetLocalizedString(weapon.ToString() + "_WEAPON");
	}
	
	private void SetUpgrading()
	{
		// Locked weapons show their unlock cost and not-yet-upgraded weapons their upgrade cost;
		// upgraded weapons get no icon or price.
		if(weaponLevel == WeaponLevel.Locked)
		{
			upgradeIcon.gameObject.SetActive(true);
			ShowPrice(weaponInfo.unlockCost);
		}
		if(weaponLevel == WeaponLevel.UnUpgraded)
		{
			upgradeIcon.gameObject.SetActive(true);
			ShowPrice(weaponInfo.upgradeCost);
		}
	}
}

/*
 * Drives a workshop panel through three modes held in mode. Initialize enters Assemble mode and
 * draws the recipe from WeaponModel. The assemble and sell clicks check parts or gold before
 * calling WeaponModel, the buy click calls it directly, and part-count and gold events redraw the
 * recipe. A successful assemble moves to SpeedUp mode, where Update polls WeaponModel each frame
 * and redraws the timer only when its whole second changes. When WeaponModel no longer reports the
 * weapon assembling, AssemblyDone sets mode to None, calls the caller's onUpdate and asks HUD to
 * hide the panel; every handler checks mode first.
 */
using UnityEngine;
using System;

/// <summary>
/// Workshop panel for a weapon assembled from parts: the recipe and the assemble button, or while
/// it is assembled, the time left and the diamond price of finishing now.
/// </summary>
public class AssemblyPanel : MonoBehaviour
{
	/// <summary>
	/// None makes every click and event handler return at once; Assemble shows the recipe and
	/// SpeedUp the countdown, and only SpeedUp is polled in Update.
	/// </summary>
	private enum PanelMode
	{
		None,
		Assemble,
		SpeedUp
	}

	public tk2dTextMesh titleText;
	public tk2dSprite weaponIcon;

	[Header("Assemble")]
	public GameObject assembleContainer;
	public tk2dUIItem assembleButton;
	public tk2dTextMesh assembleButtonText;
	public tk2dTextMesh goldCostText;
	public tk2dTextMesh assembleTimeText;
	// One slot per recipe part, in recipe order.
	public tk2dSprite[] partIcons;
	public tk2dTextMesh[] partCountTexts;
	public tk2dUIItem[] partBuyButtons;
	public tk2dTextMesh[] partBuyPriceTexts;
	public tk2dUIItem[] partSellButtons;
	public tk2dTextMesh[] partSellPriceTexts;

	[Header("Speed Up")]
	public GameObject speedUpContainer;
	public tk2dUIItem speedUpButton;
	public tk2dTextMesh speedUpCostText;
	public tk2dTextMesh timerText;

	/// <summary>
	/// Starts at None, so clicks and model events that arrive before Initialize or
	/// InitializeSpeedUp do nothing.
	/// </summary>
	private PanelMode mode = PanelMode.None;
	private WeaponID weapon;
	private DateTime assemblyEndTime;
	/// <summary>
	/// Set by the caller; run after a successful assemble and again when AssemblyDone closes the
	/// panel.
	/// </summary>
	private Action onUpdate;
	/// <summary>
	/// -1 cannot equal a clamped seconds count, which is never below 0, so the first RefreshSpeedUp
	/// after InitializeSpeedUp always draws.
	/// </summary>
	private int shownSecondsLeft = -1;

	private void Awake()
	{
		assembleButton.OnClick += AssembleButtonClicked;
		speedUpButton.OnClick += SpeedUpButtonClicked;
		for (int i = 0; i < partBuyButtons.Length; i++)
		{
			// A fresh copy per pass: the lambda would otherwise capture the one shared loop
			// variable, and every button would see its final value.
			int slot = i;
			partBuyButtons[i].OnClick += () => BuyPartClicked(slot);
		}
		for (int i = 0; i < partSellButtons.Length; i++)
		{
			int slot = i;
			partSellButtons[i].OnClick += () => SellPartClicked(slot);
		}
		// These static and singleton subscriptions are removed in OnDestroy; the handlers redraw
		// only in Assemble mode.
		WeaponModel.weaponPartCountChangedDelegate += WeaponPartCountChanged;
		GameController.instance.GoldUpdatedDelegate += GoldUpdated;
	}

	private void OnDestroy()
	{
		WeaponModel.weaponPartCountChangedDelegate -= WeaponPartCountChanged;
		GameController.instance.GoldUpdatedDelegate -= GoldUpdated;
	}

	private void Update()
	{
		if (mode == PanelMode.SpeedUp)
		{
			RefreshSpeedUp();
		}
	}

	public void Initialize(WeaponID weapon, Action onUpdate)
	{
		this.weapon = weapon;
		this.onUpdate = onUpdate;
		mode = PanelMode.Assemble;

		assembleContainer.SetActive(true);
		speedUpContainer.SetActive(false);
		ShowWeapon();
		RefreshAssemble();
	}

	public void InitializeSpeedUp(WeaponID weapon, DateTime endTime, Action onUpdate)
	{
		this.weapon = weapon;
		this.onUpdate = onUpdate;
		assemblyEndTime = endTime;
		mode = PanelMode.SpeedUp;

		assembleContainer.SetActive(false);
		speedUpContainer.SetActive(true);
		ShowWeapon();

		LocalizationModel.instance.SetFont(speedUpCostText);
		// Reset so the timer and cost are redrawn even when the new count matches the one shown
		// before.
		shownSecondsLeft = -1;
		RefreshSpeedUp();
	}

	#region Assemble
	private void ShowWeapon()
	{
		LocalizationModel.instance.SetFont(titleText);
		titleText.text = Singleton<WeaponModel>.instance.GetWeaponInfo(weapon).GetWeaponName();
		weaponIcon.SetSprite("weaponIcon" + weapon);
	}

	/// <summary>
	/// Every slot is first hidden with its buttons. Used slots then show owned/needed, with a buy
	/// button while short and a sell button while any are owned; for example, 1 owned of 3 shows
	/// "1/3" with both buttons. partCountTexts must be at least as long as partIcons, while the
	/// button and price arrays may be shorter.
	/// </summary>
	private void RefreshAssemble()
	{
		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		WeaponInfo info = weaponModel.GetWeaponInfo(weapon);

		for (int i = 0; i < partIcons.Length; i++)
		{
			WeaponPart part = GetRecipePart(info, i);
			bool used = part != null;
			partIcons[i].gameObject.SetActive(used);
			partCountTexts[i].gameObject.SetActive(used);
			if (i < partBuyButtons.Length)
			{
				partBuyButtons[i].gameObject.SetActive(false);
			}
			if (i < partSellButtons.Length)
			{
				partSellButtons[i].gameObject.SetActive(false);
			}
			if (!used)
			{
				continue;
			}

			int owned = weaponModel.GetWeaponPartCount(part.weaponPartID);
			partIcons[i].SetSprite("weaponPartIcon" + part.weaponPartID);
			partCountTexts[i].text = owned + "/" + part.weaponPartCount;

			// Parts still missing can be bought one at a time for diamonds.
			if (i < partBuyButtons.Length && owned < part.weaponPartCount)
			{
				partBuyButtons[i].gameObject.SetActive(true);
				if (i < partBuyPriceTexts.Length)
				{
					partBuyPriceTexts[i].text = weaponModel.GetWeaponPartBuyPrice(part.weaponPartID).ToString();
				}
			}

			// Parts owned can be sold one at a time for gold.
			if (i < partSellButtons.Length && owned > 0)
			{
				partSellButtons[i].gameObject.SetActive(true);
				if (i < partSellPriceTexts.Length)
				{
					partSellPriceTexts[i].text = weaponModel.GetWeaponPartSellPrice(part.weaponPartID).ToString();
				}
			}
		}

		goldCostText.text = info.unlockCost.ToString();
		// assembleTime counts minutes: 90 becomes 1:30:00 and 45 becomes 45:00.
		assembleTimeText.text = FormatTime(TimeSpan.FromMinutes(info.assembleTime));

		LocalizationModel.instance.SetFont(assembleButtonText);
		assembleButtonText.text = LocalizationModel.instance.GetLocalizedString("ASSEMBLE");
	}

	/// <summary>
	/// The recipe's slot-th real part, or null for an empty slot (no part, or the Gold and None
	/// markers of a weapon bought with gold).
	/// </summary>
	private WeaponPart GetRecipePart(WeaponInfo info, int slot)
	{
		if (info.weaponParts == null || slot >= info.weaponParts.Length)
		{
			return null;
		}
		WeaponPart part = info.weaponParts[slot];
		if (part == null || part.weaponPartCount <= 0 || part.weaponPartID == WeaponPartID.Gold || part.weaponPartID == WeaponPartID.None)
		{
			return null;
		}
		return part;
	}

	/// <summary>
	/// Empty slots count as met, so a recipe with only Gold or None markers passes.
	/// </summary>
	private bool HasAllParts(WeaponInfo info)
	{
		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		for (int i = 0; i < info.weaponParts.Length; i++)
		{
			WeaponPart part = GetRecipePart(info, i);
			if (part != null && weaponModel.GetWeaponPartCount(part.weaponPartID) < part.weaponPartCount)
			{
				return false;
			}
		}
		return true;
	}

	private void AssembleButtonClicked()
	{
		if (mode != PanelMode.Assemble)
		{
			return;
		}

		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		WeaponInfo info = weaponModel.GetWeaponInfo(weapon);
		LocalizationModel localization = LocalizationModel.instance;

		// WeaponModel takes the parts and gold without checking them, so the panel does.
		if (!HasAllParts(info))
		{
			AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
			Singleton<NotificationModel>.instance.CreateNotification(localization.GetLocalizedString("NEED_MORE_PARTS"));
			return;
		}
		if (!Singleton<PlayerModel>.instance.HaveEnoughGold(info.unlockCost))
		{
			AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
			Singleton<NotificationModel>.instance.CreateNotification(localization.GetLocalizedString("NOT_ENOUGH_COINS"));
			return;
		}

		AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
		DateTime endTime = weaponModel.AssembleWeapon(weapon);
		if (endTime == new DateTime())
		{
			// Refused (and logged) by WeaponModel.
			return;
		}

		if (onUpdate != null)
		{
			onUpdate();
		}
		// The model may report the weapon not assembling right after AssembleWeapon; the panel
		// then closes instead of counting down.
		if (weaponModel.IsWeaponAssembling(weapon))
		{
			InitializeSpeedUp(weapon, endTime, onUpdate);
		}
		else
		{
			AssemblyDone();
		}
	}

	private void BuyPartClicked(int slot)
	{
		if (mode != PanelMode.Assemble)
		{
			return;
		}
		WeaponPart part = GetRecipePart(Singleton<WeaponModel>.instance.GetWeaponInfo(weapon), slot);
		if (part == null)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		// Short of diamonds this opens the diamond funding panel instead.
		Singleton<WeaponModel>.instance.BuyWeaponPart(part.weaponPartID);
		RefreshAssemble();
	}

	private void SellPartClicked(int slot)
	{
		if (mode != PanelMode.Assemble)
		{
			return;
		}
		WeaponModel weaponModel = Singleton<WeaponModel>.instance;
		WeaponPart part = GetRecipePart(weaponModel.GetWeaponInfo(weapon), slot);
		// WeaponModel sells without counting the parts, so the panel does.
		if (part == null || weaponModel.GetWeaponPartCount(part.weaponPartID) <= 0)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundPurchase);
		weaponModel.SellWeaponPart(part.weaponPartID);
		RefreshAssemble();
	}

	private void WeaponPartCountChanged(WeaponPartID weaponPartID, int count, int offset)
	{
		if (mode == PanelMode.Assemble)
		{
			RefreshAssemble();
		}
	}

	private void GoldUpdated(int gold, int change)
	{
		if (mode == PanelMode.Assemble)
		{
			RefreshAssemble();
		}
	}
	#endregion

	#region Speed up
	/// <summary>
	/// Counts down once a second; the panel closes when WeaponModel has finished the weapon.
	/// </summary>
	private void RefreshSpeedUp()
	{
		if (!Singleton<WeaponModel>.instance.IsWeaponAssembling(weapon))
		{
			AssemblyDone();
			return;
		}

		TimeSpan timeLeft = assemblyEndTime - GameController.instance.GetCurrentTimeUTC();
		// Whole seconds are rounded up and clamped at 0: 4.2 s left shows 0:05, and a time already
		// past shows 0:00 until WeaponModel finishes the weapon.
		int secondsLeft = Mathf.Max(0, (int)Math.Ceiling(timeLeft.TotalSeconds));
		// Text and diamond cost are rewritten only when the whole second changes, not every frame.
		if (secondsLeft == shownSecondsLeft)
		{
			return;
		}
		shownSecondsLeft = secondsLeft;

		timerText.text = FormatTime(TimeSpan.FromSeconds(secondsLeft));
		speedUpCostText.text = Singleton<WeaponModel>.instance.GetAssemblySpeedUpDiamondCost(weapon).ToString();
	}

	private void SpeedUpButtonClicked()
	{
		if (mode != PanelMode.SpeedUp)
		{
			return;
		}
		// WeaponModel takes the diamonds, or opens the diamond funding panel when short.
		Singleton<WeaponModel>.instance.SpeedUpAssembly(weapon);
		// Redraws at once; if WeaponModel finished the weapon, this closes the panel.
		RefreshSpeedUp();
	}

	private void AssemblyDone()
	{
		// Mode is cleared before onUpdate and the hide, so events fired meanwhile no longer redraw
		// or act.
		mode = PanelMode.None;
		if (onUpdate != null)
		{
			onUpdate();
		}
		Singleton<HUD>.instance.HideAssemblyPanel();
	}
	#endregion

	/// <summary>
	/// "1:05:09" with hours, "5:09" without.
	/// </summary>
	private static string FormatTime(TimeSpan time)
	{
		if (time.TotalHours >= 1)
		{
			// TotalHours is cast, so days fold into hours: 26 hours 3 minutes 9 seconds gives
			// 26:03:09.
			return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
		return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
	}
}

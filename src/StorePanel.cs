/*
 * Fills the store tab's texts and forwards its button clicks: hearts are bought through
 * PlayerModel, the diamond and starter packs through IAPModel, and the offer wall and rating page
 * are opened through AdsModel. Start hooks up the buttons and language changes and fills every
 * text once. ShowScrollList shows or hides the list and refreshes the prices when it shows. While
 * the tab is showing, Update keeps the starter pack's visibility and countdown current.
 */
using UnityEngine;
using System;

/// <summary>
/// The store tab of the main menu: hearts, the diamond and starter packs, free diamonds from the offer
/// wall, rating the game and the bird game.
/// </summary>
public class StorePanel : MonoBehaviour
{
	// Hearts that one purchase gives (PlayerModel.BuyHearts).
	private const int HEARTS_PER_PURCHASE = 5;

	public GameObject storeScollList;

	[Header("Hearts")]
	public tk2dUIItem heartsButton;
	public tk2dTextMesh heartsTitleText;
	public tk2dTextMesh heartsPriceText;

	[Header("Diamonds")]
	public tk2dUIItem diamondsButton;
	public tk2dTextMesh diamondsAmountText;
	public tk2dTextMesh diamondsPriceText;

	[Header("Starter Pack")]
	public GameObject starterPackItem;
	public tk2dUIItem starterPackButton;
	public tk2dTextMesh starterPackPriceText;
	public tk2dTextMesh starterPackTimeText;

	[Header("Free Diamonds")]
	public tk2dUIItem freeDiamondsButton;
	public tk2dTextMesh freeDiamondsText;
	public tk2dUIItem rateGameButton;
	public tk2dTextMesh rateGameText;

	private bool isShowing;
	/// <summary>
	/// Whole seconds last written to the countdown; -1 never equals a live count, so it forces the
	/// next rewrite.
	/// </summary>
	private int shownSecondsLeft = -1;

	private void Start()
	{
		if (heartsButton != null)
		{
			heartsButton.OnClick += HeartsButtonClicked;
		}
		if (diamondsButton != null)
		{
			diamondsButton.OnClick += DiamondsButtonClicked;
		}
		if (starterPackButton != null)
		{
			starterPackButton.OnClick += StarterPackButtonClicked;
		}
		if (freeDiamondsButton != null)
		{
			freeDiamondsButton.OnClick += FreeDiamondsButtonClicked;
		}
		if (rateGameButton != null)
		{
			rateGameButton.OnClick += RateGameButtonClicked;
		}

		// UpdateLanguage is called once right away so the texts start in the current language
		// rather than only after the next change; OnDestroy removes the handler again.
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;
		UpdateLanguage(LocalizationModel.instance.currentLanguage);
		RefreshItems();
	}

	private void OnDestroy()
	{
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
	}

	private void Update()
	{
		// While hidden, nothing updates the countdown or the starter pack's visibility until the
		// tab shows again.
		if (isShowing)
		{
			UpdateStarterPackTime();
		}
	}

	/// <summary>
	/// Called by the HUD whenever the store tab toggles.
	/// </summary>
	public void ShowScrollList(tk2dUIToggleButton toggle)
	{
		isShowing = toggle.IsOn;
		// storeScollList is used without a null check, so it must be assigned.
		storeScollList.SetActive(isShowing);
		if (isShowing)
		{
			RefreshItems();
		}
	}

	private void RefreshItems()
	{
		if (heartsPriceText != null)
		{
			heartsPriceText.text = Singleton<PlayerModel>.instance.GetCoinCostForHearts().ToString();
		}
		if (diamondsAmountText != null)
		{
			// An amount of 50 would read "x 50".
			diamondsAmountText.text = "x " + IAPModel.GetIAPAmount(IAPItem.diamonds1);
		}
		if (diamondsPriceText != null)
		{
			diamondsPriceText.text = IAPModel.instance.GetIAPPrice(IAPItem.diamonds1);
		}
		if (starterPackPriceText != null)
		{
			starterPackPriceText.text = IAPModel.instance.GetIAPPrice(IAPItem.special1);
		}
		// Reset so the countdown text is written even if the seconds match what was shown last
		// time.
		shownSecondsLeft = -1;
		UpdateStarterPackTime();
	}

	private void UpdateStarterPackTime()
	{
		if (starterPackItem == null)
		{
			return;
		}

		TimeSpan timeLeft = Singleton<PlayerModel>.instance.starterPackExpireTime - GameController.instance.GetCurrentTimeUTC();
		// A pack that expires exactly now counts as gone; SetActive runs only when the visibility
		// actually changes.
		bool available = timeLeft.TotalSeconds > 0;
		if (starterPackItem.activeSelf != available)
		{
			starterPackItem.SetActive(available);
		}
		if (!available || starterPackTimeText == null)
		{
			return;
		}

		// The text changes once a second, not every frame.
		int secondsLeft = (int)timeLeft.TotalSeconds;
		// secondsLeft truncates: 59.7 seconds left counts as 59.
		if (secondsLeft != shownSecondsLeft)
		{
			shownSecondsLeft = secondsLeft;
			// Hours are not wrapped at a day: 1 day, 2 h, 3 min and 4 s left gives a TotalHours of
			// 26, shown as 26:03:04.
			starterPackTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
		}
	}

	private void HeartsButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		// Short of gold this opens the heart funding panel, which updates the price itself when
		// the hearts are bought with diamonds.
		Singleton<PlayerModel>.instance.BuyHearts();
		// The price is read again after the purchase attempt, whatever its outcome.
		if (heartsPriceText != null)
		{
			heartsPriceText.text = Singleton<PlayerModel>.instance.GetCoinCostForHearts().ToString();
		}
	}

	private void DiamondsButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		IAPModel.instance.PurchaseIAP(IAPItem.diamonds1, PurchaseType.Unknown, "Store");
	}

	private void StarterPackButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		IAPModel.instance.PurchaseIAP(IAPItem.special1, PurchaseType.Unknown, "StarterPack");
	}

	private void FreeDiamondsButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<AdsModel>.instance.ShowTapjoyOfferwall();
	}

	private void RateGameButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<AdsModel>.instance.ShowRateGamePage();
	}

	private void UpdateLanguage(Language language)
	{
		LocalizationModel localization = LocalizationModel.instance;
		if (heartsTitleText != null)
		{
			localization.SetFont(heartsTitleText);
			// With HEARTS_PER_PURCHASE at 5, the title is the localized HEART string followed by "
			// x 5".
			heartsTitleText.text = localization.GetLocalizedString("HEART") + " x " + HEARTS_PER_PURCHASE;
		}
		if (freeDiamondsText != null)
		{
			localization.SetFont(freeDiamondsText);
			freeDiamondsText.text = localization.GetLocalizedString("FREE_DIAMONDS");
		}
		if (rateGameText != null)
		{
			localization.SetFont(rateGameText);
			rateGameText.text = localization.GetLocalizedString("RATE_GAME");
		}
	}
}

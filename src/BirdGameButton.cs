/*
 * Starts the bird game from the store list and shows the player's ticket count and the countdown
 * to the next free ticket. Start subscribes to the button click, ticket-update and language-change
 * events and fills the texts once; OnDestroy removes the same handlers. A click spends a ticket,
 * claiming a due free one first if none are left, then closes the main menu and spawns the game at
 * the HUD. Update refreshes the countdown every frame, but the text is only rewritten when the
 * whole-second value changes.
 */
using UnityEngine;
using System;

/// <summary>
/// The bird game's item in the store list. A play costs one game ticket; with none left, a due free
/// ticket is claimed first.
/// </summary>
public class BirdGameButton : MonoBehaviour
{
	// The bird game's own z in front of the HUD and its menu.
	private const float BIRD_GAME_Z = -50f;

	public tk2dUIItem birdGameButton;
	public tk2dTextMesh titleText;
	public tk2dTextMesh ticketCountText;
	public tk2dTextMesh nextTicketText;

	public GameObject birdGamePrefab;

	/// <summary>
	/// The countdown is never below 0, so -1 never matches it, and setting this forces the next
	/// UpdateNextTicketTime to rewrite the text.
	/// </summary>
	private int shownSecondsLeft = -1;

	private void Start()
	{
		birdGameButton.OnClick += BirdGameButtonClicked;
		GameController.instance.GameTicketUpdatedDelegate += GameTicketUpdated;
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;

		UpdateLanguage(LocalizationModel.instance.currentLanguage);
		GameTicketUpdated((int)Singleton<PlayerModel>.instance.gameTicket);
	}

	private void OnDestroy()
	{
		birdGameButton.OnClick -= BirdGameButtonClicked;
		GameController.instance.GameTicketUpdatedDelegate -= GameTicketUpdated;
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
	}

	private void Update()
	{
		UpdateNextTicketTime();
	}

	private void BirdGameButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		PlayerModel player = Singleton<PlayerModel>.instance;
		if (!player.HaveGameTicket())
		{
			// ClaimFreeTicket checks the server clock itself and says so when it cannot reach it.
			if (player.GetNextTicketTime() <= Singleton<SecurityModel>.instance.GetCurrentTimeUTC())
			{
				player.ClaimFreeTicket();
			}
			// Checked again because the claim can leave the count at zero; the player then gets a
			// notice and no ticket is spent.
			if (!player.HaveGameTicket())
			{
				Singleton<NotificationModel>.instance.CreateNotification(LocalizationModel.instance.GetLocalizedString("NO_GAME_TICKET"));
				return;
			}
		}

		player.AddGameTicket(-1);
		player.IncrementBirdGamePlayCount();
		Singleton<NarratorModel>.instance.MarkBirdGamePlayed();
		Singleton<AnalyticsModel>.instance.LogEvent("BirdGame.Played");

		HUD hud = Singleton<HUD>.instance;
		hud.CloseMainMenu();

		Vector3 position = hud.transform.position;
		// Only z is replaced, so x and y still follow the HUD.
		position.z = BIRD_GAME_Z;
		Instantiate(birdGamePrefab, position, Quaternion.identity);
	}

	private void GameTicketUpdated(int tickets)
	{
		if (ticketCountText != null)
		{
			ticketCountText.text = "x " + tickets;
		}
		shownSecondsLeft = -1;
		UpdateNextTicketTime();
	}

	private void UpdateNextTicketTime()
	{
		if (nextTicketText == null)
		{
			return;
		}

		TimeSpan timeLeft = Singleton<PlayerModel>.instance.GetNextTicketTime() - Singleton<SecurityModel>.instance.GetCurrentTimeUTC();
		// Rounds up, so 0.2 s left shows 00:00:01 rather than the ready text; a time already
		// passed clamps to 0 and shows FREE_TICKET_READY.
		int secondsLeft = Mathf.Max(0, (int)Math.Ceiling(timeLeft.TotalSeconds));
		if (secondsLeft == shownSecondsLeft)
		{
			return;
		}
		shownSecondsLeft = secondsLeft;

		if (secondsLeft == 0)
		{
			nextTicketText.text = LocalizationModel.instance.GetLocalizedString("FREE_TICKET_READY");
		}
		else
		{
			TimeSpan shown = TimeSpan.FromSeconds(secondsLeft);
			// Casting TotalHours keeps hours past 24 instead of wrapping them; 3725 s shows
			// 01:02:05.
			nextTicketText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)shown.TotalHours, shown.Minutes, shown.Seconds);
		}
	}

	private void UpdateLanguage(Language language)
	{
		if (titleText != null)
		{
			LocalizationModel.instance.SetFont(titleText);
			titleText.text = LocalizationModel.instance.GetLocalizedString("BIRD_GAME");
		}
		// FREE_TICKET_READY is localized, so a language change resets the cache to rewrite the
		// countdown text.
		shownSecondsLeft = -1;
		UpdateNextTicketTime();
	}
}

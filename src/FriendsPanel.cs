/*
 * Shows the party and room state held by FriendsController and MultiplayerController, and turns
 * the panel's clicks into calls on them. Show and Hide slide the panel between two inspector-set
 * positions through GHTool. Refresh rebuilds every text from those controllers and keeps no state
 * of its own, so Show, a room join, the matching switch and a language change each end by calling
 * it. FriendsController also calls Refresh when the party or the room state changes. Start
 * subscribes to the language event and OnDestroy unsubscribes, so a destroyed panel is not called
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The friends panel: who is in the player's room, its ID to give to friends, joining a friend's room
/// by its ID, and the random matching switch.
/// </summary>
public class FriendsPanel : MonoBehaviour
{
	/// <summary>
	/// Seconds for each slide. A newer slide started through GHTool replaces one still running, so
	/// a quick open and close do not fight over the position.
	/// </summary>
	private const float SLIDE_TIME = 0.25f;

	/// <summary>
	/// Set when a slide starts, not when it ends, so it tells where the panel is heading.
	/// </summary>
	public bool isVisible { get; private set; }

	/// <summary>
	/// Local positions, because GHTool.MoveTo tweens localPosition; FriendsController parents the
	/// panel to the HUD.
	/// </summary>
	public Vector3 shownPosition;
	public Vector3 hiddenPosition;

	public tk2dUIItem closeButton;
	public tk2dUIItem createRoomButton;
	public tk2dUIItem joinRoomButton;
	public tk2dUIToggleButton randomMatchingToggle;

	public tk2dTextMesh titleText;
	public tk2dTextMesh roomIDText;
	public tk2dTextMesh roomStateText;
	// One line per party slot (MultiplayerController.MAX_PLAYERS - 1 of them).
	public tk2dTextMesh[] partyNameTexts;
	public tk2dTextMesh[] partyTrophyTexts;

	private void Start()
	{
		closeButton.OnClick += CloseButtonClicked;
		createRoomButton.OnClick += CreateRoomButtonClicked;
		joinRoomButton.OnClick += JoinRoomButtonClicked;
		randomMatchingToggle.OnToggle += RandomMatchingToggled;
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;

		// Called once by hand so the title is set without waiting for a language change; it also
		// does the first Refresh.
		UpdateLanguage(LocalizationModel.instance.currentLanguage);
	}

	private void OnDestroy()
	{
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
	}

	public void Show()
	{
		isVisible = true;
		GHTool.MoveTo(gameObject, shownPosition, SLIDE_TIME);
		Refresh();
	}

	public void Hide()
	{
		isVisible = false;
		GHTool.MoveTo(gameObject, hiddenPosition, SLIDE_TIME);
	}

	public void Refresh()
	{
		FriendsController friends = Singleton<FriendsController>.instance;
		List<string> members = friends.GetPartyMembers();
		// With 2 members and 3 name slots, slots 0 and 1 get a login name and a trophy count, and
		// slot 2 is blanked, so a player who left disappears from the list.
		for (int i = 0; i < partyNameTexts.Length; i++)
		{
			bool used = i < members.Count;
			partyNameTexts[i].text = used ? members[i] : string.Empty;
			// The trophy array may be shorter than the name array; name slots past its end get no
			// trophy text.
			if (i < partyTrophyTexts.Length)
			{
				partyTrophyTexts[i].text = used ? friends.GetBossTrophies(members[i]).ToString() : string.Empty;
			}
		}

		MultiplayerController multiplayer = MultiplayerController.instance;
		LocalizationModel localization = LocalizationModel.instance;

		localization.SetFont(roomStateText);
		// The key is built from the room state's enum name in upper case, so each RoomState member
		// needs a matching ROOM_STATE_ localisation entry to show proper text.
		roomStateText.text = localization.GetLocalizedString("ROOM_STATE_" + multiplayer.roomState.ToString().ToUpper());

		string roomID = multiplayer.GetCurrentRoomId();
		// Without a room ID the line is blanked instead of showing the label on its own.
		roomIDText.text = string.IsNullOrEmpty(roomID) ? string.Empty : localization.GetLocalizedString("ROOM_ID") + " " + roomID;

		// Setting the switch to the state it already has changes nothing in MultiplayerController.
		randomMatchingToggle.IsOn = multiplayer.randomMatchingEnabled;
	}

	private void CloseButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<FriendsController>.instance.ShowFriendsPanel(false);
	}

	/// <summary>
	/// Opens a new friends' room; its ID then shows on the panel for the player to pass on.
	/// </summary>
	private void CreateRoomButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		MultiplayerController.instance.JoinFriendlyRoom(null, RoomJoined);
	}

	private void JoinRoomButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<PanelModel>.instance.CreateTextInputPanel("JOIN_ROOM_DESC", "ROOM_ID",
			delegate(TextInputPanelScript panel) {
				string roomID = panel.GetTextInput();
				// Blank or whitespace-only input is dropped without a message, and the ID is
				// trimmed before joining.
				if (roomID != null && roomID.Trim().Length > 0)
				{
					MultiplayerController.instance.JoinFriendlyRoom(roomID.Trim(), RoomJoined);
				}
			}, null);
	}

	private void RandomMatchingToggled(tk2dUIToggleButton toggle)
	{
		// Refresh then sets the switch back from MultiplayerController, so what the panel shows
		// matches what the controller kept.
		MultiplayerController.instance.SetRandomMatching(toggle.IsOn);
		Refresh();
	}

	/// <summary>
	/// Called after either kind of join attempt. A failure shows a notification, and the panel is
	/// refreshed in both cases because the room may have changed.
	/// </summary>
	private void RoomJoined(bool success)
	{
		if (!success)
		{
			Singleton<NotificationModel>.instance.CreateNotification(LocalizationModel.instance.GetLocalizedString("ROOM_JOIN_FAILED"));
		}
		Refresh();
	}

	private void UpdateLanguage(Language language)
	{
		LocalizationModel.instance.SetFont(titleText);
		titleText.text = LocalizationModel.instance.GetLocalizedString("FRIENDS");
		Refresh();
	}
}

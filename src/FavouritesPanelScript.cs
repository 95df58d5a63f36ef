/*
 * Keeps the weapons used most recently, newest first, capped at the number of slot buttons, and
 * shows them as icons on a sliding panel. Start wires the toggle button and each slot, subscribes
 * to weapon changes, and seeds the list with the last selected weapon; OnDestroy unsubscribes.
 * Each weapon change moves that weapon to the front and redraws the slots. Tapping a filled slot
 * selects its weapon and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HUD's quick weapon bar: the weapons used last, most recent first; tapping one selects it
/// without opening the main menu.
/// </summary>
public class FavouritesPanelScript : MonoBehaviour
{
	private const float SLIDE_TIME = 0.2f;

	public tk2dUIItem button;
	public GameObject slotsContainer;
	public Vector3 slotsOpenPosition;
	public Vector3 slotsClosedPosition;
	public tk2dUIItem[] slotButtons;
	public tk2dSprite[] slotIcons;

	private List<WeaponID> favourites = new List<WeaponID>();
	private bool isOpen;

	private void Start()
	{
		button.OnClick += ButtonClicked;
		for (int i = 0; i < slotButtons.Length; i++)
		{
			// Each lambda needs its own copy, because capturing i itself would leave every slot
			// seeing its final value.
			int slot = i;
			slotButtons[i].OnClick += () => SlotClicked(slot);
		}
		GameController.instance.WeaponChangedDelegate += WeaponChanged;

		AddFavourite(Singleton<WeaponController>.instance.lastSelectedWeapon);
		// A time of zero snaps the panel closed without sliding.
		SetOpen(false, 0f);
	}

	private void OnDestroy()
	{
		GameController.instance.WeaponChangedDelegate -= WeaponChanged;
	}

	private void ButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		SetOpen(!isOpen, SLIDE_TIME);
		if (isOpen)
		{
			Singleton<NarratorModel>.instance.MarkFavMenuOpen();
		}
	}

	private void SlotClicked(int slot)
	{
		// Slots past the end of the list are hidden, and a tap on one is ignored.
		if (slot >= favourites.Count)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		WeaponID weapon = favourites[slot];
		Singleton<WeaponController>.instance.SelectWeapon(weapon);
		Singleton<WeaponModel>.instance.WeaponSelected(weapon);
		SetOpen(false, SLIDE_TIME);
	}

	private void WeaponChanged(WeaponID weapon)
	{
		AddFavourite(weapon);
	}

	/// <summary>
	/// Moves the weapon to the front; the oldest drops off when every slot is taken.
	/// </summary>
	private void AddFavourite(WeaponID weapon)
	{
		if (weapon == WeaponID.None || weapon == WeaponID.NoWeapon || weapon == WeaponID.StageWeapon)
		{
			return;
		}
		// Removing before inserting keeps each weapon only once. With three slots, [A,B,C] becomes
		// [B,A,C] when B is chosen, then [D,B,A] when D is chosen, and C drops off.
		favourites.Remove(weapon);
		favourites.Insert(0, weapon);
		while (favourites.Count > slotButtons.Length)
		{
			favourites.RemoveAt(favourites.Count - 1);
		}
		RefreshSlots();
	}

	private void RefreshSlots()
	{
		for (int i = 0; i < slotButtons.Length; i++)
		{
			bool used = i < favourites.Count;
			slotButtons[i].gameObject.SetActive(used);
			if (used && i < slotIcons.Length)
			{
				slotIcons[i].SetSprite("weaponIcon" + favourites[i]);
			}
		}
	}

	private void SetOpen(bool open, float time)
	{
		isOpen = open;
		Vector3 target = open ? slotsOpenPosition : slotsClosedPosition;
		if (time <= 0f)
		{
			slotsContainer.transform.localPosition = target;
		}
		else
		{
			GHTool.MoveTo(slotsContainer, target, time);
		}
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The strip of map buttons under the map, one per map in MapID order. It can be moved down out of the
/// way (the narrator does so for a tutorial) and back up.
/// </summary>
public class MapSelectorScript : MonoBehaviour
{
	private const float MOVE_TIME = 0.25f;
	// How far down the strip goes when moved out of the way.
	private const float MOVE_DOWN_DISTANCE = 3f;

	public GameObject mapButtonPrefab;
	public UIScrollList buttonScrollList;
	/// <summary>
	/// Optional: the tab on the strip that moves it down and up.
	/// </summary>
	public tk2dUIItem handleButton;

	private List<MapSelectorButtonScript> mapButtons = new List<MapSelectorButtonScript>();
	private Vector3 upPosition;
	private bool upPositionKnown;
	private bool isDown;

	private void Start()
	{
		RememberUpPosition();
		if (handleButton != null)
		{
			handleButton.OnClick += HandleButtonClicked;
		}
		CreateButtons();
		UpdateAllButtons();
		Singleton<MapModel>.instance.isMapSelectorShowing = true;
	}

	private void OnDestroy()
	{
		MapModel mapModel = Singleton<MapModel>.instance;
		if (mapModel != null)
		{
			mapModel.isMapSelectorShowing = false;
		}
	}

	/// <summary>
	/// The map now shown counts as viewed.
	/// </summary>
	public void UpdateAllButtons()
	{
		MapScript currentMap = Singleton<MapController>.instance.currentMap;
		if (currentMap != null)
		{
			MapInfo currentMapInfo = Singleton<MapModel>.instance.GetMapInfo(currentMap.mapID);
			if (currentMapInfo != null)
			{
				currentMapInfo.SetViewed();
			}
		}

		foreach (MapSelectorButtonScript mapButton in mapButtons)
		{
			if (mapButton != null && mapButton.buttonMapInfo != null)
			{
				mapButton.UpdateMapButton();
			}
		}
	}

	public void MoveMapSelectorDown(bool down)
	{
		if (isDown == down)
		{
			return;
		}
		RememberUpPosition();
		isDown = down;
		Vector3 target = down ? upPosition + Vector3.down * MOVE_DOWN_DISTANCE : upPosition;
		GHTool.MoveTo(gameObject, target, MOVE_TIME);
		Singleton<MapModel>.instance.isMapSelectorShowing = !down;
	}

	/// <summary>
	/// Where MapController placed the strip; read on first use, as it is placed after Awake.
	/// </summary>
	private void RememberUpPosition()
	{
		if (!upPositionKnown)
		{
			upPosition = transform.localPosition;
			upPositionKnown = true;
		}
	}

	private void HandleButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		MoveMapSelectorDown(!isDown);
	}

	private void CreateButtons()
	{
		MapModel mapModel = Singleton<MapModel>.instance;
		foreach (MapID mapID in Enum.GetValues(typeof(MapID)))
		{
			MapInfo mapInfo = mapModel.GetMapInfo(mapID);
			if (mapInfo == null)
			{
				continue;
			}

			GameObject buttonGO = Instantiate(mapButtonPrefab) as GameObject;
			buttonScrollList.AddItem(buttonGO);

			MapSelectorButtonScript mapButton = buttonGO.GetComponent<MapSelectorButtonScript>();
			mapButton.SetUpMapButton(mapInfo);
			mapButtons.Add(mapButton);
		}
	}
}

/*
 * Shows one card for each objective that ObjectiveModel reports as active, stacked downward under
 * containerParent, and handles each card's click. Clicking a collectable objective collects it in
 * the model. A coroutine then animates that card's rewards, waits, rebuilds every card and clears
 * the HUD's completion icon once nothing is left to collect. Clicking an unfinished objective
 * tries to skip it and refreshes only that card. isCollecting blocks clicks during the wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The objectives panel: one card per objective on offer, whose button collects a completed objective
/// or skips an unfinished one for diamonds.
/// </summary>
public class ObjectivePanel : PanelScript
{
	// How long the collected card's rewards animate before the cards are rebuilt.
	private const float COLLECT_ANIMATION_TIME = 1f;

	public GameObject objectiveContainerPrefab;
	public Transform containerParent;
	// Distance between two cards, top to bottom.
	public float containerSpacing = 2f;

	public tk2dUIItem closeButton;
	public tk2dTextMesh titleText;

	private List<ObjectiveContainer> containers = new List<ObjectiveContainer>();
	/// <summary>
	/// Stays true for the whole collect coroutine, so clicks during the reward animation are
	/// ignored instead of starting a second collect.
	/// </summary>
	private bool isCollecting;

	protected override void Start()
	{
		base.Start();

		closeButton.OnClick += CloseButtonClicked;
		if (titleText != null)
		{
			LocalizationModel.instance.SetFont(titleText);
			titleText.text = LocalizationModel.instance.GetLocalizedString("OBJECTIVES");
		}
		BuildContainers();
	}

	protected override void OnDestroy()
	{
		HUD hud = Singleton<HUD>.instance;
		// The HUD singleton may already be gone when the panel is destroyed, hence the null check.
		if (hud != null)
		{
			hud.showingObjectivePanel = false;
		}
		base.OnDestroy();
	}

	public void ClickedOn(ObjectiveInfo info)
	{
		if (isCollecting || info == null)
		{
			return;
		}
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		ObjectiveModel model = Singleton<ObjectiveModel>.instance;
		// A completed objective that is not collectable fails both tests and the click does
		// nothing.
		if (info.isCollectable())
		{
			if (model.CollectObjective(info.objectiveID))
			{
				StartCoroutine(CollectAndRebuild(info));
			}
		}
		else if (!info.isCompleted())
		{
			// Short of diamonds this opens the diamond funding panel and changes nothing.
			if (model.SkipObjective(info.objectiveID))
			{
				ObjectiveContainer container = GetContainer(info);
				if (container != null)
				{
					container.UpdateProgress();
				}
			}
		}
	}

	private IEnumerator CollectAndRebuild(ObjectiveInfo collected)
	{
		isCollecting = true;
		AudioController.instance.PlayUISound(SoundEnum.soundPurchase);

		ObjectiveContainer container = GetContainer(collected);
		if (container != null)
		{
			container.AnimateRewards();
		}
		yield return new WaitForSeconds(COLLECT_ANIMATION_TIME);

		// The collected card is replaced by whatever GetActiveObjectives now returns.
		BuildContainers();
		if (Singleton<ObjectiveModel>.instance.GetCollectableCount() == 0)
		{
			Singleton<HUD>.instance.ObjectiveCompleteIcon(false);
		}
		isCollecting = false;
	}

	private void BuildContainers()
	{
		foreach (ObjectiveContainer old in containers)
		{
			if (old != null)
			{
				old.DestroyContainer();
			}
		}
		containers.Clear();

		List<ObjectiveInfo> objectives = Singleton<ObjectiveModel>.instance.GetActiveObjectives();
		for (int i = 0; i < objectives.Count; i++)
		{
			GameObject containerGO = Instantiate(objectiveContainerPrefab) as GameObject;
			containerGO.transform.parent = containerParent;
			// Cards go downward from the parent; with the default spacing of 2, the third card (i
			// = 2) sits at y = -4.
			containerGO.transform.localPosition = new Vector3(0f, -i * containerSpacing, 0f);

			ObjectiveContainer container = containerGO.GetComponent<ObjectiveContainer>();
			container.InitContainer(objectives[i], this);
			containers.Add(container);
		}
	}

	private ObjectiveContainer GetContainer(ObjectiveInfo info)
	{
		foreach (ObjectiveContainer container in containers)
		{
			// The match is by reference to the ObjectiveInfo the card was initialised with.
			if (container != null && container.objInfo == info)
			{
				return container;
			}
		}
		return null;
	}

	private void CloseButtonClicked()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Destroy();
	}
}

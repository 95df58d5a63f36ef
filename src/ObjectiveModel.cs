using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objectives of the ObjectiveInfo sheet and the player's progress. A few are active at a time, in
/// sheet order; a completed one stays until its rewards are collected, then the next takes its place.
/// </summary>
public class ObjectiveModel : Singleton<ObjectiveModel>, ISavable
{
	public const int ACTIVE_OBJECTIVE_COUNT = 3;

	private List<ObjectiveInfo> allObjectiveInfo;
	private Dictionary<ObjectiveID, ObjectiveInfo> objectiveInfoByID;
	private List<ObjectiveID> activeObjectives = new List<ObjectiveID>();

	private bool initialized = false;

	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	/// <summary>
	/// Runs once, from Awake or from LoadSaveDict, whichever comes first.
	/// </summary>
	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;

		allObjectiveInfo = new List<ObjectiveInfo>();
		objectiveInfoByID = new Dictionary<ObjectiveID, ObjectiveInfo>();

		InfoDoc doc = InfoDocs.GetInfoDoc("ObjectiveInfo");
		if (doc == null)
		{
			Debug.LogError("ObjectiveInfo not found");
			return;
		}

		foreach (InfoDocRow row in doc)
		{
			ObjectiveID objectiveID;
			// A row with any cell that fails to parse is logged and skipped.
			if (!row.TryGetCell("ObjectiveID", out objectiveID))
			{
				Debug.LogError("ObjectiveID parsing failed at " + row.GetCell<string>("ObjectiveID"));
				continue;
			}

			ObjectiveCategory objectiveCategory;
			if (!row.TryGetCell("ObjectiveCategory", out objectiveCategory))
			{
				Debug.LogError("ObjectiveCategory parsing failed at " + objectiveID);
				continue;
			}

			WeaponID weapon;
			if (!row.TryGetCell("Weapon", out weapon))
			{
				Debug.LogError("Weapon parsing failed at " + objectiveID);
				continue;
			}

			int totalProgress;
			if (!row.TryGetCell("TotalProgress", out totalProgress) || totalProgress < 1)
			{
				Debug.LogError("TotalProgress parsing failed at " + objectiveID);
				continue;
			}

			int rewardCoin;
			if (!row.TryGetCell("RewardCoin", out rewardCoin))
			{
				Debug.LogError("RewardCoin parsing failed at " + objectiveID);
				continue;
			}

			int rewardDiamond;
			if (!row.TryGetCell("RewardDiamond", out rewardDiamond))
			{
				Debug.LogError("RewardDiamond parsing failed at " + objectiveID);
				continue;
			}

			int rewardHeart;
			if (!row.TryGetCell("RewardHeart", out rewardHeart))
			{
				Debug.LogError("RewardHeart parsing failed at " + objectiveID);
				continue;
			}

			int rewardXP;
			if (!row.TryGetCell("RewardXP", out rewardXP))
			{
				Debug.LogError("RewardXP parsing failed at " + objectiveID);
				continue;
			}

			int skipDiamond;
			if (!row.TryGetCell("SkipDiamond", out skipDiamond))
			{
				Debug.LogError("SkipDiamond parsing failed at " + objectiveID);
				continue;
			}

			if (objectiveInfoByID.ContainsKey(objectiveID))
			{
				Debug.LogError("Duplicate objective " + objectiveID);
				continue;
			}

			ObjectiveInfo info = new ObjectiveInfo(objectiveID, objectiveCategory, weapon, totalProgress, rewardCoin, rewardDiamond, rewardHeart, rewardXP, skipDiamond);
			allObjectiveInfo.Add(info);
			objectiveInfoByID.Add(objectiveID, info);
		}

		FillActiveObjectives();
	}

	/// <summary>
	/// Drops unknown or collected objectives from the active list, then tops it up with the
	/// first objectives of the sheet that are neither collected nor active.
	/// </summary>
	private void FillActiveObjectives()
	{
		for (int i = activeObjectives.Count - 1; i >= 0; i--)
		{
			ObjectiveInfo info;
			if (!objectiveInfoByID.TryGetValue(activeObjectives[i], out info) || info.isCollected || activeObjectives.IndexOf(activeObjectives[i]) != i)
			{
				activeObjectives.RemoveAt(i);
			}
		}

		foreach (ObjectiveInfo info in allObjectiveInfo)
		{
			if (activeObjectives.Count >= ACTIVE_OBJECTIVE_COUNT)
			{
				break;
			}
			if (!info.isCollected && !activeObjectives.Contains(info.objectiveID))
			{
				activeObjectives.Add(info.objectiveID);
			}
		}
	}

	public ObjectiveInfo GetObjectiveInfo(ObjectiveID objectiveID)
	{
		Initialize();
		ObjectiveInfo info;
		objectiveInfoByID.TryGetValue(objectiveID, out info);
		return info;
	}

	/// <summary>
	/// The objectives on offer, in the order they were taken from the sheet.
	/// </summary>
	public List<ObjectiveInfo> GetActiveObjectives()
	{
		Initialize();
		List<ObjectiveInfo> result = new List<ObjectiveInfo>();
		foreach (ObjectiveID id in activeObjectives)
		{
			result.Add(objectiveInfoByID[id]);
		}
		return result;
	}

	public bool IsActive(ObjectiveID objectiveID)
	{
		Initialize();
		return activeObjectives.Contains(objectiveID);
	}

	public int GetCollectableCount()
	{
		Initialize();
		int count = 0;
		foreach (ObjectiveID id in activeObjectives)
		{
			if (objectiveInfoByID[id].isCollectable())
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Adds progress to an active, unfinished objective. True only when this call completes it.
	/// </summary>
	public bool AddProgress(ObjectiveID objectiveID, int amount)
	{
		ObjectiveInfo info = GetProgressableObjective(objectiveID);
		if (info == null)
		{
			return false;
		}
		info.SetProgress(info.currentProgress + amount);
		return info.isCompleted();
	}

	public bool SetProgress(ObjectiveID objectiveID, int progress)
	{
		ObjectiveInfo info = GetProgressableObjective(objectiveID);
		if (info == null)
		{
			return false;
		}
		info.SetProgress(progress);
		return info.isCompleted();
	}

	private ObjectiveInfo GetProgressableObjective(ObjectiveID objectiveID)
	{
		if (!IsActive(objectiveID))
		{
			return null;
		}
		ObjectiveInfo info = objectiveInfoByID[objectiveID];
		if (info.isCompleted())
		{
			return null;
		}
		return info;
	}

	public bool CollectObjective(ObjectiveID objectiveID)
	{
		ObjectiveInfo info = GetObjectiveInfo(objectiveID);
		if (info == null || !IsActive(objectiveID) || !info.isCollectable())
		{
			Debug.LogError("Objective " + objectiveID + " is not collectable");
			return false;
		}

		info.SetCollected(true);
		activeObjectives.Remove(objectiveID);
		FillActiveObjectives();

		PlayerModel player = Singleton<PlayerModel>.instance;
		if (info.rewardCoin != 0)
		{
			player.AddGold(info.rewardCoin);
		}
		if (info.rewardDiamond != 0)
		{
			player.AddDiamond(info.rewardDiamond);
		}
		if (info.rewardHeart != 0)
		{
			player.AddHeart(info.rewardHeart);
		}
		// XP last: a level-up it causes opens its panel after the other rewards are in.
		if (info.rewardXP != 0)
		{
			player.AddXP(info.rewardXP);
		}
		return true;
	}

	/// <summary>
	/// Completes an active objective for diamonds; the rewards still have to be collected.
	/// </summary>
	public bool SkipObjective(ObjectiveID objectiveID)
	{
		ObjectiveInfo info = GetProgressableObjective(objectiveID);
		if (info == null)
		{
			Debug.LogError("Objective " + objectiveID + " cannot be skipped");
			return false;
		}

		if (!Singleton<PlayerModel>.instance.HaveEnoughDiamond(info.skipDiamond, true, PurchaseType.Unknown, "Objective." + objectiveID))
		{
			return false;
		}

		Singleton<PlayerModel>.instance.AddDiamond(-info.skipDiamond);
		Singleton<AnalyticsModel>.instance.LogPurchaseItem("ObjectiveSkip." + objectiveID, ResourceType.Diamond, info.skipDiamond, 1);
		info.SetProgress(info.totalProgress);
		return true;
	}

	public void ResetObjectives()
	{
		Initialize();
		foreach (ObjectiveInfo info in allObjectiveInfo)
		{
			info.SetProgress(0);
			info.SetCollected(false);
		}
		activeObjectives.Clear();
		FillActiveObjectives();
	}

	#region ISavable

	public SaveDict GetSaveDict()
	{
		Initialize();
		Dictionary<ObjectiveID, int> objectiveProgress = new Dictionary<ObjectiveID, int>();
		List<ObjectiveID> collectedObjectives = new List<ObjectiveID>();
		foreach (ObjectiveInfo info in allObjectiveInfo)
		{
			if (info.currentProgress > 0)
			{
				objectiveProgress.Add(info.objectiveID, info.currentProgress);
			}
			if (info.isCollected)
			{
				collectedObjectives.Add(info.objectiveID);
			}
		}

		SaveDict saveDict = new SaveDict();
		saveDict.Add("objectiveProgress", objectiveProgress);
		saveDict.Add("collectedObjectives", collectedObjectives);
		saveDict.Add("activeObjectives", new List<ObjectiveID>(activeObjectives));
		return saveDict;
	}

	/// <summary>
	/// May run before Awake; the sheet is read first so that there is something to restore into.
	/// </summary>
	public void LoadSaveDict(SaveDict saveDict)
	{
		Initialize();

		Dictionary<ObjectiveID, int> objectiveProgress = saveDict.GetValueOrDefault<Dictionary<ObjectiveID, int>>("objectiveProgress", new Dictionary<ObjectiveID, int>());
		List<ObjectiveID> collectedObjectives = saveDict.GetValueOrDefault<List<ObjectiveID>>("collectedObjectives", new List<ObjectiveID>());
		List<ObjectiveID> savedActiveObjectives = saveDict.GetValueOrDefault<List<ObjectiveID>>("activeObjectives", new List<ObjectiveID>());

		foreach (ObjectiveInfo info in allObjectiveInfo)
		{
			int progress;
			objectiveProgress.TryGetValue(info.objectiveID, out progress);
			info.SetProgress(progress);
			info.SetCollected(collectedObjectives.Contains(info.objectiveID));
		}

		activeObjectives = new List<ObjectiveID>(savedActiveObjectives);
		FillActiveObjectives();
	}

	#endregion
}

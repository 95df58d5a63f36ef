/*
 * Builds a table of stage info from the StageInfo info doc, one entry per row whose StageID and
 * three boss columns all parse. It also saves and restores each stage's unlocked-feature count,
 * keyed by the stage name. The table is built in Awake or in LoadSaveDict, whichever runs first,
 * and the initialized flag keeps it from being built twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageModel : Singleton<StageModel>, ISavable {
	public Dictionary<StageID, StageInfo> allStageInfo;

	private bool initialized;

	#region Initialization
	protected override void Awake() {
		base.Awake();
		if (!initialized) {
			InitializeStageInfo();
		}
	}
	#endregion
	
	#region ISavable
	public SaveDict GetSaveDict() {
		SaveDict saveDict = new SaveDict();
		// don't save if 0
		foreach (KeyValuePair<StageID, StageInfo> kvp in allStageInfo) {
			// Zero counts are left out, and loading reads a missing key back as 0, so no count is
			// lost.
			if (kvp.Value.unlockedFeatures > 0) {
				saveDict.Add(kvp.Key.ToString(), kvp.Value.unlockedFeatures);
			}
		}
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict) {
		// if we get here before instance has been initialized (before awake)
		if (!initialized) {
			InitializeStageInfo();
		}

		// Restores the stages with enum values 1 through 30; the indexer throws if one of these
		// has no row in the table.
		for (int i = 1; i <= 30; i++) {
			StageID stageID = (StageID)i;
			int unlockedFeatures = saveDict.GetValueOrDefault<int>(stageID.ToString(), 0);
			allStageInfo[stageID].SetUnlockedFeatures(unlockedFeatures);
		}
	}
	#endregion

	#region Stage Info
	private void InitializeStageInfo() {
		allStageInfo = new Dictionary<StageID, StageInfo>(GHComparers.StageIDComparer);
		InfoDoc stageInfoDoc = InfoDocs.GetInfoDoc("StageInfo");
		
		foreach (InfoDocRow stageInfoRow in stageInfoDoc) {
			StageID stageID;
			if (!stageInfoRow.TryGetCell("StageID", out stageID)) {
				Debug.LogError("StageID parsing failed at " + stageInfoRow.GetCell<string>("StageID"));
				continue;
			}
			
			// A row is skipped entirely if any of its Boss1 to Boss3 cells fails to parse.
			BossID[] bossIDs = new BossID[3];
			bool proceed = true;
			for (int i = 1; i <= 3; i++) {
				if (!stageInfoRow.TryGetCell("Boss" + i, out bossIDs[i-1])) {
					Debug.LogError("Boss" + i + " parsing failed at " + stageInfoRow.GetCell<string>("StageID"));
					proceed = false;
					break;
				}
			}
			if (!proceed) {
				continue;
			}
			
			StageInfo newStageInfo = new StageInfo(stageID, bossIDs);
			allStageInfo.Add(stageID, newStageInfo);
		}
		initialized = true;
	}

	public StageInfo GetStageInfo(StageID stageID) {
		StageInfo stageInfo;
		// Returns null for a stage that is not in the table.
		allStageInfo.TryGetValue(stageID, out stageInfo);
		return stageInfo;
	}
	#endregion
}

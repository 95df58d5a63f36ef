using UnityEngine;

/// <summary>
/// A building on a map: the stage it leads to, and the spots where that stage's bosses stand. When
/// the map comes up it places the stage's bosses on those spots (MapController decides which bosses
/// show) and marks the building locked while its stage is.
/// </summary>
public class MapBuildingScript : MonoBehaviour
{
	public StageID buildingStage;
	// The stage's first, second and third boss stand on these, in that order.
	public MapBossPositionScript[] bossPositions;
	/// <summary>
	/// Optional: shown while the stage is locked.
	/// </summary>
	public GameObject lockedIcon;

	private void Start()
	{
		StageInfo stageInfo = Singleton<StageModel>.instance.GetStageInfo(buildingStage);
		if (stageInfo == null)
		{
			Debug.LogError("No stage info for building " + buildingStage);
			return;
		}

		if (lockedIcon != null)
		{
			lockedIcon.SetActive(stageInfo.IsLocked());
		}

		MapController mapController = Singleton<MapController>.instance;
		for (int i = 0; i < stageInfo.bosses.Length && i < bossPositions.Length; i++)
		{
			if (bossPositions[i] != null && stageInfo.bosses[i] != BossID.None)
			{
				mapController.CreateMapBoss(stageInfo.bosses[i], buildingStage, bossPositions[i]);
			}
		}
	}
}

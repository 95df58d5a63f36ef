using UnityEngine;

/// <summary>
/// A building on a map: the stage it leads to and the spots where that stage's bosses stand. It shows
/// as locked while its stage is.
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
		int buildingNumber = GetBuildingNumber();
		for (int i = 0; i < stageInfo.bosses.Length && i < bossPositions.Length; i++)
		{
			if (bossPositions[i] != null && stageInfo.bosses[i] != BossID.None)
			{
				// A boss whose rule was met since it was last placed is unlocked now.
				BossInfo bossInfo = Singleton<BossModel>.instance.GetBossInfo(stageInfo.bosses[i]);
				if (bossInfo != null && bossInfo.bossState == BossState.Locked)
				{
					bossInfo.SetUpBossState();
				}
				MapBossScript mapBoss = mapController.CreateMapBoss(stageInfo.bosses[i], buildingStage, bossPositions[i]);
				// The boss's animation, look and idle routine; numbered 1..3 by building and spot.
				if (mapBoss != null)
				{
					mapBoss.SetUpBossLWF(buildingNumber, i + 1);
				}
			}
		}
	}

	// Which of its map's three buildings this is (MapScript.mapBuilding1..3).
	private int GetBuildingNumber()
	{
		MapScript map = GetComponentInParent<MapScript>();
		if (map != null && map.mapBuilding2 == this)
		{
			return 2;
		}
		if (map != null && map.mapBuilding3 == this)
		{
			return 3;
		}
		return 1;
	}
}

/// <summary>
/// Holds a stage's boss IDs and its unlocked-feature count, which grows by one per call or is set
/// whole.
/// </summary>
public class StageInfo {
	public StageID stageID { get; private set; }
	public BossID[] bosses { get; private set; }
	public int unlockedFeatures { get; private set; }
	
	public StageInfo(StageID iStageID, BossID[] iBosses) {
		stageID = iStageID;
		bosses = iBosses;
		unlockedFeatures = 0;
	}
	
	public void IncreaseUnlockedFeatures() {
		unlockedFeatures++;
	}

	/// <summary>
	/// The stage is unlocked once any boss with known info is Defeated or Unlocked; no bosses, or
	/// none found, means locked.
	/// </summary>
	public bool IsLocked() {
		for (int i = 0; i < bosses.Length; i++) {
			BossInfo boss = Singleton<BossModel>.instance.GetBossInfo(bosses[i]);
			if (boss != null) {
				if (boss.bossState == BossState.Defeated || boss.bossState == BossState.Unlocked) {
					return false;
				}
			}
		}
		return true;
	}
	
	public void SetUnlockedFeatures(int unlockedFeatures) {
		this.unlockedFeatures = unlockedFeatures;
	}
}

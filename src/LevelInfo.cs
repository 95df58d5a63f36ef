/// <summary>
/// One row of the LevelInfo sheet: the XP needed to leave this level and the rewards paid on
/// reaching it.
/// </summary>
public class LevelInfo
{
	public int xp;
	public int diamondReward;
	public int heartReward;
}

/// <summary>
/// One objective from the ObjectiveInfo sheet with the player's progress on it. An objective is
/// collectable once its progress reaches the total and until its rewards are collected.
/// </summary>
public class ObjectiveInfo
{
	public ObjectiveID objectiveID { get; private set; }
	public ObjectiveCategory objectiveCategory { get; private set; }
	/// <summary>
	/// The weapon named by the objective's text ("[WEAPON]"), NoWeapon when it names none.
	/// </summary>
	public WeaponID weapon { get; private set; }
	public int totalProgress { get; private set; }
	public int currentProgress { get; private set; }
	public int rewardCoin { get; private set; }
	public int rewardDiamond { get; private set; }
	public int rewardHeart { get; private set; }
	public int rewardXP { get; private set; }
	/// <summary>
	/// Diamonds to complete the objective at once.
	/// </summary>
	public int skipDiamond { get; private set; }
	public bool isCollected { get; private set; }

	public ObjectiveInfo(ObjectiveID objectiveID, ObjectiveCategory objectiveCategory, WeaponID weapon, int totalProgress, int rewardCoin, int rewardDiamond, int rewardHeart, int rewardXP, int skipDiamond)
	{
		this.objectiveID = objectiveID;
		this.objectiveCategory = objectiveCategory;
		this.weapon = weapon;
		this.totalProgress = totalProgress;
		this.rewardCoin = rewardCoin;
		this.rewardDiamond = rewardDiamond;
		this.rewardHeart = rewardHeart;
		this.rewardXP = rewardXP;
		this.skipDiamond = skipDiamond;
		currentProgress = 0;
		isCollected = false;
	}

	public bool isCompleted()
	{
		return currentProgress >= totalProgress;
	}

	public bool isCollectable()
	{
		return isCompleted() && !isCollected;
	}

	public void SetProgress(int progress)
	{
		if (progress < 0)
		{
			progress = 0;
		}
		if (progress > totalProgress)
		{
			progress = totalProgress;
		}
		currentProgress = progress;
	}

	public void SetCollected(bool collected)
	{
		isCollected = collected;
	}
}

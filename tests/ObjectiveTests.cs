using System;
using System.Linq;
using Xunit;

public class ObjectiveTests : GameScene
{
	static void LevelUpTo(int level)
	{
		// Each level-up opens its panel, which is scene data here.
		while (PlayerModel.instance.level < level)
			Assert.Throws<ArgumentException>(() => PlayerModel.instance.AddXP(PlayerModel.instance.LevelUpXP));
	}

	[Fact]
	public void WeaponsFillObjectivesOnceTheyAreOpen()
	{
		ObjectiveModel objectives = ObjectiveModel.instance;
		ObjectiveInfo pencil = objectives.GetObjectiveInfo(ObjectiveID.objPencilHit);
		Assert.True(objectives.IsActive(ObjectiveID.objPencilHit));
		ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit);
		Assert.Equal(0, pencil.currentProgress);

		LevelUpTo(GHConst.LEVEL_UNLOCK_OBJECTIVES);
		ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit, pencil.totalProgress - 1);
		Assert.False(pencil.isCollectable());
		// Completing one lights the HUD's check mark, a scene object here.
		Assert.Throws<NullReferenceException>(() => ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit));
		Assert.True(pencil.isCollectable());

		int gold = PlayerModel.instance.gold;
		ObjectiveID[] before = objectives.GetActiveObjectives().Select(o => o.objectiveID).ToArray();
		Assert.True(objectives.CollectObjective(ObjectiveID.objPencilHit));
		Assert.True(PlayerModel.instance.gold > gold);
		Assert.False(objectives.IsActive(ObjectiveID.objPencilHit));
		Assert.Equal(before.Length, objectives.GetActiveObjectives().Count);
		Assert.False(objectives.CollectObjective(ObjectiveID.objPencilHit));
	}
}

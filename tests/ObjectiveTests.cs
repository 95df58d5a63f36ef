/*
 * Checks that an objective gains progress only from the objectives unlock level, lights the HUD
 * check mark when complete, and pays gold once when collected.
 */
using System.Linq;
using Xunit;

public class ObjectiveTests : GameScene
{
	[Fact]
	public void WeaponsFillObjectivesOnceTheyAreOpen()
	{
		HUD hud = Prefabs.Scene();
		// The HUD's check mark is hidden until an objective is done.
		hud.objectiveCheckMark.SetActive(false);
		ObjectiveModel objectives = ObjectiveModel.instance;
		ObjectiveInfo pencil = objectives.GetObjectiveInfo(ObjectiveID.objPencilHit);
		Assert.True(objectives.IsActive(ObjectiveID.objPencilHit));
		// Below the unlock level, added progress is dropped.
		ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit);
		Assert.Equal(0, pencil.currentProgress);

		LevelUpTo(GHConst.LEVEL_UNLOCK_OBJECTIVES);
		// Filling to one short of the total leaves it not yet collectable.
		ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit, pencil.totalProgress - 1);
		Assert.False(pencil.isCollectable());
		// Completing one lights the HUD's check mark.
		ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objPencilHit);
		Assert.True(pencil.isCollectable());
		Assert.True(hud.objectiveCheckMark.activeSelf);

		int gold = PlayerModel.instance.gold;
		ObjectiveID[] before = objectives.GetActiveObjectives().Select(o => o.objectiveID).ToArray();
		Assert.True(objectives.CollectObjective(ObjectiveID.objPencilHit));
		Assert.True(PlayerModel.instance.gold > gold);
		Assert.False(objectives.IsActive(ObjectiveID.objPencilHit));
		// Collecting removes the objective yet the active count is unchanged; a second collect is
		// refused.
		Assert.Equal(before.Length, objectives.GetActiveObjectives().Count);
		Assert.False(objectives.CollectObjective(ObjectiveID.objPencilHit));
	}
}

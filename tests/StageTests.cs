using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StageTests : GameScene
{
	// Loads a stage as StageController does with the stage prefab from Resources or a bundle.
	static void LoadStage(StageID id)
	{
		var prefab = new GameObject(id.ToString());
		prefab.SetActive(false);
		prefab.AddComponent<StageScript>().stageID = id;
		typeof(StageController).GetMethod("LoadStageFromPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(StageController.instance, new object[] { prefab });
	}

	[Fact]
	public void HardStagesShareTheProgressOfTheirStage()
	{
		StageInfo stage5 = StageModel.instance.GetStageInfo(StageID.Stage5);
		int features = stage5.unlockedFeatures;
		LoadStage(StageID.Stage35);
		Assert.Equal(GameState.InGame, GameController.instance.currentGameState);
		StageController.instance.DefeatBattleBoss(BossID.JoeOffice);
		Assert.Equal(features + 1, stage5.unlockedFeatures);
	}

	[Fact]
	public void PropsHearTheTouchesTouchControllerMakes()
	{
		var go = new GameObject("RandomCoins");
		TouchableObject toucher = go.AddComponent<TouchableObject>();
		RandomCoinScript prop = go.AddComponent<RandomCoinScript>();
		prop.coinAreas = new[] { go.AddComponent<BoxCollider>() };
		prop.minTimeBetween = prop.maxTimeBetween = 100f;
		Engine.Step();
		// StageController hands a touch to the object its raycast finds; raycasts hit nothing here.
		TouchController.instance.touchEvent = toucher.TouchAction + TouchController.instance.touchEvent;
		Program.Run(new StringReader("tap 568 320\n"));
		Assert.False(prop.coinAreas[0].enabled);
	}
}

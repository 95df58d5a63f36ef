using UnityEngine;
using Xunit;

public class FinisherTests : GameScene
{
	static void PromptPrefab(string type)
	{
		GameObject prompt = Prefabs.Make(type + "FinisherActionInput");
		prompt.AddComponent<FinisherActionInput>();
		Resources.Ship("Prefabs/Finisher/" + type + "FinisherActionInput", prompt);
	}

	[Fact]
	public void AnsweredPromptPaysItsCoinsAndAWrongSwipeNothing()
	{
		Prefabs.Scene();
		Resources.Ship("Prefabs/Finisher/Blocker", Prefabs.Make("Blocker"));
		PromptPrefab("Tap");
		PromptPrefab("Swipe");
		// Stage 1's finisher movies (art), one frame a scene.
		Resources.Ship("LWFSprites/Finisher/Stage1/BossLWF/BossLWF", new TextAsset(""));
		Resources.Ship("LWFSprites/Finisher/Stage1/FinisherLWF/FinisherLWF", new TextAsset(""));
		Resources.Ship("LWFSprites/Finisher/Stage1/FinisherLWF/AnimationFlags", new TextAsset("{\"animations\": ["
			+ "{\"animation\": \"Action1\", \"startFrame\": 0, \"frameCount\": 1}, {\"animation\": \"Action2\", \"startFrame\": 1, \"frameCount\": 1}]}"));
		Prefabs.LoadStage(StageID.Stage1);
		FinisherController.instance.PerformFinisherSequence(BossController.instance.SpawnLastBoss());
		float gold = PlayerModel.instance.gold;

		// Stage 1 opens with a tap 1.5 above the middle of the screen (64 pixels a unit), worth 6 coins.
		TouchAt(TouchPhase.Began, 568, 416);
		TouchAt(TouchPhase.Ended, 568, 416);
		Assert.Equal(gold + 6, (float)PlayerModel.instance.gold);
		// Its scene plays, then comes a swipe to the left.
		Engine.Run(0.5f);
		TouchAt(TouchPhase.Began, 568, 320);
		TouchAt(TouchPhase.Ended, 768, 320);
		Assert.Equal(gold + 6, (float)PlayerModel.instance.gold);
		TouchAt(TouchPhase.Began, 568, 320);
		TouchAt(TouchPhase.Ended, 368, 320);
		Assert.Equal(gold + 12, (float)PlayerModel.instance.gold);
	}
}

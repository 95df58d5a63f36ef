using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests : GameScene
{
	[Fact]
	public void SceneBootsAndRunsFrames()
	{
		GameObject controllers = GameObject.Find("Controllers");
		Assert.NotNull(controllers.GetComponent<InstanceController>());
		Assert.NotNull(controllers.GetComponent<TouchController>());
		Engine.Run(1f);
		Assert.Equal(61, UnityEngine.Time.frameCount);
	}

	[Fact]
	public void ChangeGameStateReachesListeners()
	{
		var seen = new List<GameState>();
		GameController.instance.GameStateUpdatedDelegate += seen.Add;
		GameController.instance.ChangeGameState(GameState.Map);
		Assert.Equal(new[] { GameState.Map }, seen);
		Assert.Equal(GameState.Map, GameController.instance.currentGameState);
	}

	[Fact]
	public void TapReachesTouchEventsAtWorldPoint()
	{
		var seen = new List<(TouchType, Vector3)>();
		// Goes before StageController's handler, which needs the HUD's camera (scene data) and throws here.
		TouchController.instance.touchEvent = ((TouchEventDelegate)((index, type, position) => seen.Add((type, position)))) + TouchController.instance.touchEvent;
		Program.Run(new StringReader("tap 100 480\n"));
		// The camera sits at (0, 0, -10) and shows 5 world units above and below the screen's centre.
		var point = new Vector3((100 - 568) * 10f / 640, (480 - 320) * 10f / 640, -10f);
		Assert.Equal(new[] { (TouchType.Began, point), (TouchType.Ended, point) }, seen);
	}
}

using System;
using UnityEngine;
using Xunit;

public class BundleTests : GameScene, IDisposable
{
	readonly TestServer server = new TestServer();

	public BundleTests()
	{
		Environment.SetEnvironmentVariable("GAME_ASSET_BUNDLE_URL", server.url + "bundles/");
		// The confirmation panel's prefab, with its texts and its yes and no buttons.
		Prefabs.AlertPanel("AlertPanelNormal");
	}

	public void Dispose() { server.Dispose(); }

	// The panel that is up, once it has started.
	static AlertPanelScript OpenPanel()
	{
		Engine.Step();
		return HUD.instance.GetComponentInChildren<AlertPanelScript>();
	}

	[Fact]
	public void AStageIsDownloadedOnceThenTakenFromTheCache()
	{
		server.answers["/bundles/Stage3"] = "bundle";
		// The HUD and the finisher's animations, which a stage load brings.
		Prefabs.Scene();

		Assert.False(AssetBundleController.isCached("Stage3"));
		StageController.instance.LoadStage(StageID.Stage3);
		OpenPanel().yesButton.SimulateClick();
		Assert.True(RunUntil(() => AssetBundleController.isCached("Stage3")));
		Engine.Run(0.5f);

		// Cached, it is loaded without asking and without a download.
		StageController.instance.LoadStage(StageID.Stage3);
		Assert.Null(OpenPanel());
		Engine.Run(0.5f);
		lock (server.answers) Assert.Single(server.asked, path => path == "/bundles/Stage3");
	}

	[Fact]
	public void RefusingAMapDownloadLiftsTheLoadingScreen()
	{
		GameObject prefab = Prefabs.Make("LoadingScreen");
		prefab.AddComponent<LoadingAnimationScript>();
		HUD.instance.loadingGamePrefab = prefab;
		// As the map button does: the loading screen comes down, then the last map is loaded.
		HUD.instance.ShowLoadingScreen(() => MapController.instance.LoadLastMap(false));
		LoadingAnimationScript screen = Array.Find(UnityEngine.Object.FindObjectsOfType<LoadingAnimationScript>(), s => s.gameObject != prefab);
		Engine.Run(0.5f);
		OpenPanel().noButton.SimulateClick();
		Engine.Run(2f);
		Assert.True(screen == null);
	}
}

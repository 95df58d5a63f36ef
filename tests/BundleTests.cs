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
		var panel = new GameObject("AlertPanelNormal");
		panel.SetActive(false);
		AlertPanelScript alert = panel.AddComponent<AlertPanelScript>();
		alert.title = panel.AddComponent<tk2dTextMesh>();
		alert.description = panel.AddComponent<tk2dTextMesh>();
		alert.yesButton = new GameObject("yes").AddComponent<tk2dUIItem>();
		alert.noButton = new GameObject("no").AddComponent<tk2dUIItem>();
		alert.yesButton.transform.parent = alert.noButton.transform.parent = panel.transform;
		Resources.Ship("Prefabs/Panels/AlertPanelNormal", panel);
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
		// The HUD's heart button, which a stage load lights up.
		var heart = new GameObject("heartButton");
		HUD.instance.heartButton = heart.AddComponent<tk2dUIItem>();
		var icon = new GameObject("heartIcon");
		icon.AddComponent<tk2dSprite>();
		icon.transform.parent = heart.transform;

		Assert.False(AssetBundleController.isCached("Stage3"));
		// The finisher's animations that a stage load brings are scene data, which fails after the stage is asked for.
		Assert.Throws<ArgumentException>(() => StageController.instance.LoadStage(StageID.Stage3));
		OpenPanel().yesButton.SimulateClick();
		Assert.True(RunUntil(() => AssetBundleController.isCached("Stage3")));
		Engine.Run(0.5f);

		// Cached, it is loaded without asking and without a download.
		Assert.Throws<ArgumentException>(() => StageController.instance.LoadStage(StageID.Stage3));
		Assert.Null(OpenPanel());
		Engine.Run(0.5f);
		lock (server.answers) Assert.Single(server.asked, path => path == "/bundles/Stage3");
	}

	[Fact]
	public void RefusingAMapDownloadLiftsTheLoadingScreen()
	{
		var prefab = new GameObject("LoadingScreen");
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

using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs whose parts were not joined: each runs from its entry with the scene data it needs, built by
/// hand as the prefabs and the HUD would give it.
/// </summary>
public class JoinTests : GameScene
{
	PlayerModel player { get { return PlayerModel.instance; } }

	// The HUD's parts and the prefabs that these jobs use, as the scene gives them.
	public JoinTests()
	{
		Prefabs.Scene();
	}

	// What was dropped, but the trophy (counted when it was won), is picked up and flies to its counter.
	static void PickUpDrops()
	{
		foreach (DroppedItem item in DroppedItem.allDroppedItems.ToArray())
		{
			if (item != null && item.itemType != DroppedItemType.BossTrophy)
			{
				item.Collect();
			}
		}
		Engine.Run(1f);
	}

	[Fact]
	public void PlayOnAMapBossStartsItsBattleAndAWinPaysItsRewards()
	{
		// The battle's HUD and red border, which it loads from Resources.
		GameObject battleHUD = Prefabs.Make("BossBattleHUD");
		Prefabs.Filled<BossBattleHUD>(battleHUD);
		Resources.Ship("Prefabs/HUD/BossBattleHUD", battleHUD);
		Resources.Ship("Prefabs/BossBattleRedBorder", Prefabs.Make("BossBattleRedBorder"));
		GameObject banner = Prefabs.Make("BossBattleBanner");
		Prefabs.Filled<BossBattleBannerScript>(banner, "bannerLWF", "closeButton");
		Resources.Ship("LWFSprites/Gui/BossBattleBanner/BossBattleBanner", banner);
		BossBattleController battles = BossBattleController.instance;
		// Boss3, on stage 3, needs two trophies; one is won before the map is opened.
		player.AddBossTrophy();
		Prefabs.Map(MapID.Map1, StageID.Stage2, StageID.Stage3);
		MapController.instance.LoadLastMap(false);
		// Its buildings place their bosses, which then start.
		Engine.Run(0.1f);
		BossInfo info = BossModel.instance.GetBossInfo(BossID.JasonGameshop);
		BossInfo boss3 = BossModel.instance.GetBossInfo(BossID.Boss3);
		Assert.Equal(BossState.Unlocked, info.bossState);
		Assert.Equal(BossState.Locked, boss3.bossState);

		// The stage comes from Resources.
		Prefabs.Stage(StageID.Stage2);
		Array.Find(UnityEngine.Object.FindObjectsOfType<MapBossScript>(), b => b.transform.parent.parent.name == "Stage2").mapBossButton.SimulateClick();
		Engine.Step();
		UnityEngine.Object.FindObjectsOfType<MapBossInfoPanelScript>()[0].playButton.SimulateClick();
		Engine.Step();
		BossScript boss = BossController.instance.GetLocalBoss();
		Assert.Same(info, boss.currentBossInfo);
		Assert.True(battles.isDoingBattleSequence);

		int gold = player.gold, diamonds = player.diamonds, trophies = player.bossTrophies;
		int parts = WeaponModel.instance.GetWeaponPartCount(info.rewardID1);
		boss.SetHP(0f);
		Engine.Run(3f);
		PickUpDrops();
		Assert.Equal(BossState.Defeated, info.bossState);
		Assert.Equal(trophies + 1, (int)player.bossTrophies);
		// The boss also drops coins as it dies.
		Assert.True(player.gold >= gold + info.rewardCount2);
		Assert.Equal(diamonds + info.rewardCount3, (int)player.diamonds);
		Assert.True(WeaponModel.instance.GetWeaponPartCount(info.rewardID1) > parts);
		// A battle asked of a beaten boss does not start, and does not keep the next one from starting.
		battles.StartBossBattle(boss, BossID.JasonGameshop);
		Assert.False(battles.isDoingBattleSequence);

		// Back on the map, the second trophy has unlocked Boss3.
		MapController.instance.LoadLastMap(false);
		Engine.Step();
		Assert.Equal(BossState.Unlocked, boss3.bossState);
	}

	[Fact]
	public void AFairysChestPaysAReward()
	{
		FairyScript fairy = Prefabs.Make("Fairy").AddComponent<FairyScript>();
		GameObject go = fairy.gameObject;
		fairy.fairyButton = Part<TouchableObject>(go, "button");
		fairy.presentBody = Part<Rigidbody>(go, "present");
		fairy.topPropeller = new[] { Part<Transform>(go, "top1").gameObject, Part<Transform>(go, "top2").gameObject, Part<Transform>(go, "top3").gameObject };
		fairy.sidePropeller = new[] { Part<Transform>(go, "side1").gameObject, Part<Transform>(go, "side2").gameObject, Part<Transform>(go, "side3").gameObject };
		FairyChestScript chest = fairy.chestObject = Part<FairyChestScript>(go, "chest");
		chest.chestSprite = chest.gameObject.AddComponent<tk2dSprite>();
		chest.chestBody = chest.gameObject.AddComponent<Rigidbody>();
		chest.chestCollider = chest.gameObject.AddComponent<BoxCollider>();
		chest.chestJoint = chest.gameObject.AddComponent<FixedJoint>();
		FairyController.instance.fairyPrefab = go;
		FairyNotificationScript notification = Prefabs.Make("FairyNotification").AddComponent<FairyNotificationScript>();
		notification.fairyText = Part<tk2dTextMesh>(notification.gameObject, "text");
		notification.fairyIcon = Part<tk2dSprite>(notification.gameObject, "icon");
		NotificationModel.instance.fairyNotificationPrefab = notification.gameObject;
		FairyTimerNotificationScript timer = Prefabs.Make("FairyTimerNotification").AddComponent<FairyTimerNotificationScript>();
		timer.fairyText = Part<tk2dTextMesh>(timer.gameObject, "text");
		timer.fairyIcon = Part<tk2dSprite>(timer.gameObject, "icon");
		NotificationModel.instance.fairyTimerNotificationPrefab = timer.gameObject;

		FairyController.instance.TestFairy();
		Engine.Step();
		FairyScript shown = UnityEngine.Object.FindObjectsOfType<FairyScript>()[0];
		int hearts = player.hearts;
		shown.Touched(0, TouchType.Began, shown.transform.position);
		// Below level 8 there are no videos: a roll that lands past the coins and diamonds gives
		// the hearts, not the movie's diamonds.
		UnityEngine.Random.InitState(2);
		Engine.Run(4f);
		PickUpDrops();
		Assert.Equal(hearts + 2, (int)player.hearts);

		// From level 8 a roll past all the others is the video bonus. Its panel can be closed
		// without watching, once the tap that hit the fairy is past.
		LevelUpTo(8);
		FairyController.instance.canShowVideos = true;
		Prefabs.AlertPanel<FairyVideoPanel>("FairyVideoPanel");
		UnityEngine.Random.InitState(12);
		FairyController.instance.ActivateRandomFairyPowerUp(Vector3.zero);
		Engine.Step();
		FairyVideoPanel video = GameObject.Find("FairyVideoPanel(Clone)").GetComponent<FairyVideoPanel>();
		Call(video, "BigCloseButtonHandler");
		Engine.Run(1.5f);
		Assert.NotNull(GameObject.Find("FairyVideoPanel(Clone)"));
		Call(video, "BigCloseButtonHandler");
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("FairyVideoPanel(Clone)"));
	}

	[Fact]
	public void AGrenadeExplodesOnTheWall()
	{
		FPSGrenadeScript grenade = SceneObject<FPSGrenadeScript>("Grenade", (g, go) => {
			g.explosionPSOnWallPrefab = new[] { Prefabs.Make("WallExplosion").AddComponent<ParticleSystem>().gameObject };
		});
		grenade.InitWeapon(0);
		grenade.LaunchWeapon(Vector3.zero, Vector3.right);
		Engine.Run(1f);
		Assert.True(grenade.isDestroyed);
		Assert.NotNull(GameObject.Find("WallExplosion(Clone)"));
	}

	[Fact]
	public void TheHeartButtonRevivesADeadBossOnlyWithAHeart()
	{
		BossScript boss = BossController.instance.SpawnBoss(BossID.JoeOffice, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
		Engine.Step();
		boss.KillBoss(false);
		player.AddHeart(-player.hearts);
		Call(HUD.instance, "HeartButtonClicked");
		Assert.True(boss.bossDead);
		Assert.StartsWith("BOSS_TEXT_NOMOREREVIVE", UnityEngine.Object.FindObjectsOfType<BubbleScript>()[0].bubbleText.text);

		// With a heart, it is used and the boss comes back.
		player.AddHeart(1);
		Prefabs.ReviveEffect();
		Call(HUD.instance, "HeartButtonClicked");
		Assert.False(boss.bossDead);
		Assert.Equal(0, (int)player.hearts);
	}

	[Fact]
	public void AKeptLookRedrawsTheCustomBossSheetsAndTheBossIsNamed()
	{
		BossController.instance.AddNewCustomBoss();
		int index = BossModel.instance.GetCustomBossCount() - 1;
		string[] sheets = { "", "_Small", "_Tiny" };
		string cache = Path.Combine(Application.persistentDataPath, "TextureCache");
		Directory.CreateDirectory(cache);
		foreach (string size in sheets)
		{
			File.WriteAllText(Path.Combine(cache, "Custom_" + (index + 1) + "_LWFSheet" + size), "stale");
		}
		// On the map, where there is no boss to dress and preview.
		GameController.instance.ChangeGameState(GameState.Map);
		BossesPanel panel = BossesPanel.instance;
		panel.ClickOnCustom(index);
		int skin = (int)SkinID.Dark;
		panel.ClickOn(BossCustomizationCategory.Skin, skin, true);
		Assert.Equal(skin, BossModel.instance.GetCustomBoss(index).GetCustomization(BossCustomizationCategory.Skin));
		foreach (string size in sheets)
		{
			Assert.NotEqual("stale", File.ReadAllText(Path.Combine(cache, "Custom_" + (index + 1) + "_LWFSheet" + size)));
		}

		// The name is asked for on the text input panel.
		Prefabs.AlertPanel<TextInputPanelScript>("TextInputPanel");
		Call(panel, "RenameButtonClicked");
		Engine.Step();
		TextInputPanelScript input = GameObject.Find("TextInputPanel(Clone)").GetComponent<TextInputPanelScript>();
		Assert.Equal(LocalizationModel.instance.GetLocalizedString("CUSTOM_BOSS_NAME_DESC"), input.description.text);
		input.SetTextInput(" Bob ");
		input.yesButton.SimulateClick();
		Assert.Equal("Bob", BossModel.instance.GetCustomBoss(index).bossName);
	}

	[Fact]
	public void TheWorkshopSellsAnOwnedPart()
	{
		AssemblyPanel panel = SceneObject<AssemblyPanel>("AssemblyPanel", (p, go) => {
			p.titleText = Part<tk2dTextMesh>(go, "title");
			p.weaponIcon = Part<tk2dSprite>(go, "icon");
			p.assembleContainer = Part<Transform>(go, "assemble").gameObject;
			p.assembleButton = Part<tk2dUIItem>(go, "assembleButton");
			p.assembleButtonText = Part<tk2dTextMesh>(go, "assembleText");
			p.goldCostText = Part<tk2dTextMesh>(go, "goldCost");
			p.assembleTimeText = Part<tk2dTextMesh>(go, "assembleTime");
			p.partIcons = new[] { Part<tk2dSprite>(go, "part1"), Part<tk2dSprite>(go, "part2"), Part<tk2dSprite>(go, "part3") };
			p.partCountTexts = new[] { Part<tk2dTextMesh>(go, "count1"), Part<tk2dTextMesh>(go, "count2"), Part<tk2dTextMesh>(go, "count3") };
			p.partBuyButtons = new[] { Part<tk2dUIItem>(go, "buy1"), Part<tk2dUIItem>(go, "buy2"), Part<tk2dUIItem>(go, "buy3") };
			p.partBuyPriceTexts = new[] { Part<tk2dTextMesh>(go, "buyPrice1"), Part<tk2dTextMesh>(go, "buyPrice2"), Part<tk2dTextMesh>(go, "buyPrice3") };
			p.partSellButtons = new[] { Part<tk2dUIItem>(go, "sell1"), Part<tk2dUIItem>(go, "sell2"), Part<tk2dUIItem>(go, "sell3") };
			p.partSellPriceTexts = new[] { Part<tk2dTextMesh>(go, "sellPrice1"), Part<tk2dTextMesh>(go, "sellPrice2"), Part<tk2dTextMesh>(go, "sellPrice3") };
			p.speedUpContainer = Part<Transform>(go, "speedUp").gameObject;
			p.speedUpButton = Part<tk2dUIItem>(go, "speedUpButton");
			p.speedUpCostText = Part<tk2dTextMesh>(go, "speedUpCost");
			p.timerText = Part<tk2dTextMesh>(go, "timer");
		});
		WeaponModel weapons = WeaponModel.instance;
		WeaponPartID part = weapons.GetWeaponInfo(WeaponID.SplatoonGun).weaponParts[1].weaponPartID;
		weapons.UpdateWeaponPartCountByOffset(part, 1);
		panel.Initialize(WeaponID.SplatoonGun, null);
		// Only the owned part is offered.
		Assert.False(panel.partSellButtons[0].gameObject.activeSelf);
		Assert.True(panel.partSellButtons[1].gameObject.activeSelf);
		Assert.Equal(weapons.GetWeaponPartSellPrice(part).ToString(), panel.partSellPriceTexts[1].text);

		int gold = player.gold;
		panel.partSellButtons[1].SimulateClick();
		panel.partSellButtons[1].SimulateClick();
		Assert.Equal(0, weapons.GetWeaponPartCount(part));
		Assert.Equal(gold + weapons.GetWeaponPartSellPrice(part), (int)player.gold);
		Assert.False(panel.partSellButtons[1].gameObject.activeSelf);
	}
}

/*
 * Covers three stage behaviours. Beating the boss in Stage35 raises Stage5's unlocked features. A
 * prop reacts to a tap that Program reads from text and passes through TouchController. The reset
 * button removes fired weapons and respawns the boss with its damage kept.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StageTests : GameScene
{
	[Fact]
	public void HardStagesShareTheProgressOfTheirStage()
	{
		StageInfo stage5 = StageModel.instance.GetStageInfo(StageID.Stage5);
		// Read before the boss is beaten, so the single win in Stage35 must raise it by exactly
		// one.
		int features = stage5.unlockedFeatures;
		Prefabs.Scene();
		Prefabs.LoadStage(StageID.Stage35);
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
		// One tap command read from the reader is enough. The prop answers it by disabling its
		// collider.
		Program.Run(new StringReader("tap 568 320\n"));
		Assert.False(prop.coinAreas[0].enabled);
	}

	[Fact]
	public void ResetClearsTheWeaponsAndSpawnsTheBossAgain()
	{
		HUD hud = Prefabs.Scene();
		Prefabs.LoadStage(StageID.Stage1);
		BossScript boss = BossController.instance.SpawnLastBoss();
		boss.AttackBoss(10f, 0f, WoundID.NoWound, WeaponID.Pencil, boss.body);
		Prefabs.WeaponManager<WeaponManager, WeaponScript>(WeaponID.Pencil);
		WeaponController.instance.SelectWeapon(WeaponID.Pencil);
		TouchAt(TouchPhase.Began, 568, 320);
		TouchAt(TouchPhase.Ended, 568, 320);
		GameObject weapon = GameObject.Find("PencilWeapon(Clone)");
		Assert.NotNull(weapon);

		hud.resetButton.SimulateClick();
		Engine.Step();
		// Unity's overloaded == reports a destroyed object as null, which is why Assert.True is
		// used instead of Assert.Null.
		Assert.True(weapon == null);
		BossScript again = BossController.instance.GetLocalBoss();
		Assert.True(boss == null);
		// The respawned boss keeps the earlier damage, so its HP is DEFAULT_MAX_HP minus the 10
		// dealt before the reset.
		Assert.Equal(BossScript.DEFAULT_MAX_HP - 10f, again.currentHP);
		Assert.Equal(StageID.Stage1, StageController.instance.currentStage.stageID);

		// Once the player has an account, the boss is kept under its name, and a reset still gives one boss.
		Call(PanelModel.instance, "SetLoginName", "joe_1");
		hud.resetButton.SimulateClick();
		Engine.Step();
		// A single BossScript in the scene shows that the reset replaced the named boss instead of
		// adding a second one.
		Assert.Single(Object.FindObjectsOfType<BossScript>());
		Assert.NotNull(BossController.instance.GetLocalBoss());
	}
}

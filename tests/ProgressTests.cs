using UnityEngine;
using Xunit;

public class ProgressTests : GameScene
{
	// The HUD's narrator, with its speech bubble.
	static Narrator NarratorOf(HUD hud)
	{
		GameObject go = Prefabs.Child(hud.gameObject, "Narrator");
		go.SetActive(false);
		Narrator narrator = Prefabs.Filled<Narrator>(go, "hud", "tutorialBlockerPrefab", "tutorialArrowPrefab");
		narrator.hud = hud;
		go.SetActive(true);
		return narrator;
	}

	[Fact]
	public void TheReviveTutorialRunsOnTheFirstBossDeathAndStaysSeen()
	{
		HUD hud = Prefabs.Scene();
		Prefabs.ReviveEffect();
		Narrator narrator = NarratorOf(hud);
		BossScript boss = BossController.instance.SpawnBoss(BossID.JoeOffice, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
		Engine.Step();
		NarratorMessageInfo revive = NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroRevive);
		Assert.True(revive.canShow());

		// It shows as the boss dies and is seen once the boss is revived.
		boss.KillBoss(false);
		Engine.Run(2f);
		Assert.EndsWith(revive.GetMessage(), narrator.bubbleText.text);
		PlayerModel.instance.AddHeart(1);
		hud.heartButton.SimulateClick();
		Engine.Run(1f);
		Assert.False(revive.canShow());

		Restart();
		Assert.False(NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroRevive).canShow());
	}

	[Fact]
	public void TheWorkshopLevelStartsItsTutorialForAPlayerWithNoAssemblyWeapon()
	{
		NarratorOf(Prefabs.Scene());
		BossController.instance.SpawnBoss(BossID.JoeOffice, AccountModel.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP);
		Engine.Step();
		PlayerModel player = PlayerModel.instance;
		WeaponInfo splatoon = WeaponModel.instance.GetWeaponInfo(WeaponID.SplatoonGun);
		int gold = player.gold;

		LevelUpTo(GHConst.LEVEL_UNLOCK_WORKSHOP);
		Assert.Equal(GHConst.LEVEL_UNLOCK_WORKSHOP, (int)player.level);
		// The tutorial waits for the level-up panels to be closed.
		foreach (AlertPanelScript panel in Object.FindObjectsOfType<AlertPanelScript>())
			panel.Destroy();
		Engine.Run(1f);
		// The tutorial gives what its weapon takes to assemble.
		Assert.Equal(gold + splatoon.unlockCost, (int)player.gold);
	}
}

using UnityEngine;
using Xunit;

public class ProgressTests : GameScene
{
	[Fact]
	public void TheReviveTutorialRunsOnTheFirstBossDeathAndStaysSeen()
	{
		HUD hud = Prefabs.Scene();
		Prefabs.ReviveEffect();
		// The HUD's narrator, with its speech bubble.
		GameObject go = Prefabs.Child(hud.gameObject, "Narrator");
		go.SetActive(false);
		Narrator narrator = Prefabs.Filled<Narrator>(go, "hud", "tutorialBlockerPrefab", "tutorialArrowPrefab");
		narrator.hud = hud;
		go.SetActive(true);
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
}

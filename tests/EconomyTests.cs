/*
 * Tests the gold, heart and XP economy on a freshly booted scene, calling the models directly
 * rather than through their menus. Most tests first set the player's gold to an exact price by
 * adding the difference from the current amount, so a purchase can be checked as leaving zero. The
 * player and weapons properties read the singletons again on each access.
 */
using UnityEngine;
using Xunit;

public class EconomyTests : GameScene
{
	PlayerModel player { get { return PlayerModel.instance; } }
	WeaponModel weapons { get { return WeaponModel.instance; } }

	// A weapon menu item with the parts its prefab gives it.
	static WeaponPanelItem MenuItem(WeaponID weapon)
	{
		// The item is built inactive and woken only after every part is set, so its start-up code
		// finds them; the price text sits one level down, under the price child.
		WeaponPanelItem item = SceneObject<WeaponPanelItem>("WeaponPanelItem", (i, go) => {
			i.selectButton = Part<UIButton>(go, "select");
			i.weaponNameText = Part<tk2dTextMesh>(go, "name");
			i.weaponIcon = Part<tk2dSprite>(go, "icon");
			i.priceText = Part<tk2dTextMesh>(Part<Transform>(go, "price").gameObject, "priceText");
			i.assemblyTimerText = Part<tk2dTextMesh>(go, "timer");
			i.coinIcon = Part<Transform>(go, "coin").gameObject;
			i.upgradeIcon = Part<Transform>(go, "upgrade").gameObject;
			i.upgradedStar = Part<Transform>(go, "star").gameObject;
			i.assemblyIcon = Part<Transform>(go, "assembly").gameObject;
			i.newIcon = Part<Transform>(go, "new").gameObject;
			i.lockedIcon = Part<Transform>(go, "locked").gameObject;
		});
		item.Initialize(weapon);
		return item;
	}

	[Fact]
	public void BuyingAndUpgradingAWeaponSpendTheirGold()
	{
		WeaponInfo info = weapons.GetWeaponInfo(WeaponID.Pencil);
		// Adding the difference sets gold to exactly both costs: with 100 gold, an unlock of 30
		// and an upgrade of 50, it adds -20 and leaves 80.
		player.AddGold(info.unlockCost + info.upgradeCost - player.gold);
		WeaponPanelItem item = MenuItem(WeaponID.Pencil);

		Assert.True(weapons.BuyWeapon(item));
		// WeaponPanelItem selects an owned weapon that is UnUpgraded; BossScript reads it as Basic.
		Assert.Equal(WeaponLevel.UnUpgraded, weapons.GetWeaponLevel(WeaponID.Pencil));
		Assert.Equal(WeaponLevel.Basic, weapons.GetWeaponLevel(WeaponID.Pencil));
		Assert.True(weapons.UpgradeWeapon(WeaponID.Pencil));
		Assert.Equal(WeaponLevel.Upgraded, weapons.GetWeaponLevel(WeaponID.Pencil));
		Assert.Equal(0, (int)player.gold);
	}

	[Fact]
	public void WeaponRulesRefuseWhatIsNotAllowed()
	{
		WeaponInfo info = weapons.GetWeaponInfo(WeaponID.Pencil);
		WeaponPanelItem item = MenuItem(WeaponID.Pencil);
		// Upgrading a weapon not yet owned is refused.
		Assert.False(weapons.UpgradeWeapon(WeaponID.Pencil));
		player.AddGold(info.unlockCost - player.gold);
		Assert.True(weapons.BuyWeapon(item));
		// A second purchase of an owned weapon is refused and charges nothing.
		Assert.False(weapons.BuyWeapon(item));
		// With the gold spent on the unlock, the upgrade is refused and the weapon stays at
		// Unlocked.
		Assert.False(weapons.UpgradeWeapon(WeaponID.Pencil));
		Assert.Equal(WeaponLevel.Unlocked, weapons.GetWeaponLevel(WeaponID.Pencil));
		Assert.Equal(0, (int)player.gold);
	}

	[Fact]
	public void HeartsCostGoldAndGetDearer()
	{
		int price = player.GetCoinCostForHearts();
		player.AddGold(price - player.gold);
		int hearts = player.hearts;
		// One purchase gives five hearts for exactly the quoted price, and the quote rises
		// afterwards.
		player.BuyHearts();
		Assert.Equal(hearts + 5, (int)player.hearts);
		Assert.Equal(0, (int)player.gold);
		Assert.True(player.GetCoinCostForHearts() > price);
	}

	[Fact]
	public void XPLevelsUpByTheLevelSheet()
	{
		int level = player.level;
		int levelUpXP = player.LevelUpXP;
		// Starting at -1 shows whether the delegate was called at all.
		int told = -1;
		GameController.instance.XPUpdatedDelegate += (newLevel, xp, nextXP, levelledUp) => told = xp;
		player.AddXP(levelUpXP - 1);
		Assert.Equal(levelUpXP - 1, told);
		// The level-up panel is shipped before the gain that crosses the threshold opens it.
		Prefabs.AlertPanel("LevelUpPanel");
		// One short of the threshold plus 2 passes it by one, leaving xp at 1.
		player.AddXP(2);
		Assert.Equal(level + 1, (int)player.level);
		Assert.Equal(1, (int)player.xp);
		Assert.NotEqual(levelUpXP, player.LevelUpXP);
		// The level-up panel tells of it.
		Assert.Equal("Level " + (level + 1) + "!", GameObject.Find("LevelUpPanel(Clone)").GetComponent<AlertPanelScript>().title.text);
		// One gain that passes a level meets the next level's own, higher threshold.
		levelUpXP = player.LevelUpXP;
		player.AddXP(2 * levelUpXP);
		Assert.Equal(level + 2, (int)player.level);
		// From xp 1, a gain of twice the new threshold L pays L for one level and leaves 1 + L.
		Assert.Equal(1 + levelUpXP, (int)player.xp);
		// The beginner bonus is the new level's, as after a restart.
		float bonus = player.beginnerBonus;
		Restart();
		Assert.Equal((float)PlayerModel.instance.beginnerBonus, bonus);
	}
}

using System;
using Xunit;

public class WorkshopTests : GameScene
{
	[Fact]
	public void AssemblyTakesPartsAndGoldThenUnlocksTheWeapon()
	{
		HUD hud = Prefabs.Scene();
		WeaponModel weapons = WeaponModel.instance;
		PlayerModel player = PlayerModel.instance;
		WeaponInfo info = weapons.GetWeaponInfo(WeaponID.SplatoonGun);
		Assert.True(info.RequireAssembly);
		// The narrator's workshop tutorial shortens the assembly to three seconds.
		info.SetAssembleTimeFromNarrator(.05f, hud.narrator);
		foreach (WeaponPart part in info.weaponParts)
			weapons.UpdateWeaponPartCountByOffset(part.weaponPartID, part.weaponPartCount);
		player.AddGold(info.unlockCost);

		Assert.True(weapons.AssembleWeapon(WeaponID.SplatoonGun) > DateTime.UtcNow);
		Assert.True(weapons.IsWeaponAssembling(WeaponID.SplatoonGun));
		Assert.Equal(0, (int)player.gold);
		foreach (WeaponPart part in info.weaponParts)
			Assert.Equal(0, weapons.GetWeaponPartCount(part.weaponPartID));
		Assert.Equal(new DateTime(), weapons.AssembleWeapon(WeaponID.SplatoonGun));

		// With under a minute left, speeding up is free.
		Assert.Equal(0, weapons.GetAssemblySpeedUpDiamondCost(WeaponID.SplatoonGun));
		int diamonds = player.diamonds;
		// Finishing lights the menu button's "new" icon, hidden until then. The weapons panel's
		// lists are not built here, so it is kept from starting.
		hud.weaponsPanelNewIcon.SetActive(false);
		hud.weaponsPanel.SetActive(false);
		hud.weaponsPanel.AddComponent<WeaponPanel>();
		weapons.SpeedUpAssembly(WeaponID.SplatoonGun);
		Assert.Equal(WeaponLevel.Unlocked, weapons.GetWeaponLevel(WeaponID.SplatoonGun));
		Assert.True(weapons.WeaponIsNew(WeaponID.SplatoonGun));
		Assert.True(hud.weaponsPanelNewIcon.activeSelf);
		Assert.Equal(diamonds, (int)player.diamonds);
	}

	[Fact]
	public void OnlyAssemblyWeaponsAreAssembled()
	{
		Assert.Equal(new DateTime(), WeaponModel.instance.AssembleWeapon(WeaponID.Pencil));
		Assert.False(WeaponModel.instance.IsWeaponAssembling(WeaponID.Pencil));
	}
}

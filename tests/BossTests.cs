using UnityEngine;
using Xunit;

public class BossTests : GameScene
{
	[Fact]
	public void TapThrowsTheSelectedWeaponAtTheBossAndPicksUpCoins()
	{
		Prefabs.Scene();
		BossScript boss = BossController.instance.SpawnLastBoss();
		Prefabs.WeaponManager<WeaponManager, ProjectileWeaponScript>(WeaponID.Pencil).weaponPrefab.AddComponent<RecycleObject>();
		WeaponController.instance.SelectWeapon(WeaponID.Pencil);
		StageController.instance.DropCoins(2, Vector2.zero);
		Engine.Run(0.5f);
		float gold = PlayerModel.instance.gold;

		// A tap on the middle of the screen, where the coins lie.
		TouchAt(TouchPhase.Began, 568, 320);
		TouchAt(TouchPhase.Ended, 568, 320);
		GameObject weapon = GameObject.Find("PencilWeapon(Clone)");
		Assert.Equal(Vector3.zero, weapon.transform.position);
		// The physics would carry it into the boss and report the collision.
		weapon.SendMessage("OnCollisionEnter", new Collision { collider = boss.head.GetComponent<Collider>(), relativeVelocity = 10f * Vector3.down });
		Assert.Equal(BossScript.DEFAULT_MAX_HP - 1f, boss.currentHP);
		Assert.Equal((int)(gold + PlayerModel.instance.beginnerBonus), (int)PlayerModel.instance.gold);
		// The coins fly to the gold counter, then count.
		Engine.Run(1f);
		Assert.Equal((int)(gold + PlayerModel.instance.beginnerBonus + 2), (int)PlayerModel.instance.gold);

		// Done with, the pencil goes back to the pool; the next tap throws it again, and it sticks
		// to the wall it flies into.
		weapon.GetComponent<WeaponScript>().DestroyWeapon();
		Engine.Run(1f);
		TouchAt(TouchPhase.Began, 568, 320);
		TouchAt(TouchPhase.Ended, 568, 320);
		Assert.True(weapon.activeSelf);
		Engine.Run(0.2f);
		var wall = new GameObject("Wall") { tag = GHConst.TAG_WALL }.AddComponent<BoxCollider>();
		weapon.SendMessage("OnCollisionEnter", new Collision { collider = wall, relativeVelocity = 10f * Vector3.left });
		Assert.Same(wall.transform, weapon.transform.parent);
	}

	[Fact]
	public void ABitGunTappedOnItsLastRoundFiresIt()
	{
		Prefabs.Scene();
		BossController.instance.SpawnLastBoss();
		BitGunWeaponManager gun = Prefabs.WeaponManager<BitGunWeaponManager, ProjectileWeaponScript>(WeaponID.BitGun);
		gun.muzzleFlash = Prefabs.Child(gun.gameObject, "MuzzleFlash");
		gun.muzzleTransform = Prefabs.Child(gun.gameObject, "Muzzle").transform;
		gun.charging1 = Prefabs.Child(gun.gameObject, "Charging1").AddComponent<ParticleSystem>();
		gun.charging2 = Prefabs.Child(gun.gameObject, "Charging2").AddComponent<ParticleSystem>();
		gun.chargingSound = Prefabs.Child(gun.gameObject, "ChargingSound").AddComponent<AudioSource>();
		// A clip of one round: every tap fires the last round, which may be charged.
		gun.ammoCount = new[] { 1, 1 };
		gun.reloadTime = new[] { 0.5f, 0.5f };
		WeaponController.instance.SelectWeapon(WeaponID.BitGun);

		for (int shot = 1; shot <= 10; shot++)
		{
			TouchAt(TouchPhase.Began, 568, 320);
			TouchAt(TouchPhase.Ended, 568, 320);
			Engine.Run(0.6f);
			Assert.Equal(shot, Object.FindObjectsOfType<ProjectileWeaponScript>().Length);
		}
	}

	[Fact]
	public void HitsMakeTheBossSayOuchButNotWhileItDefends()
	{
		Prefabs.Scene();
		BossScript boss = BossController.instance.SpawnLastBoss();
		boss.AttackBoss(10f, 1f, WoundID.NoWound, WeaponID.Pencil, boss.body);
		Assert.Equal(BossActionStateID.Ouch, boss.bossActionMachine.CurrentStateID);
		Assert.Equal(BossScript.DEFAULT_MAX_HP - 10f, boss.currentHP);

		boss.bossActionMachine.PlayState(BossActionStateID.BossDefend);
		float gold = PlayerModel.instance.gold;
		boss.AttackBoss(10f, 1f, WoundID.NoWound, WeaponID.Pencil, boss.body);
		Assert.Equal(BossScript.DEFAULT_MAX_HP - 10f, boss.currentHP);
		Assert.Equal(gold, (float)PlayerModel.instance.gold);
		// The defence lasts five seconds.
		Engine.Run(5.1f);
		boss.AttackBoss(10f, 1f, WoundID.NoWound, WeaponID.Pencil, boss.body);
		Assert.Equal(BossScript.DEFAULT_MAX_HP - 20f, boss.currentHP);
	}
}

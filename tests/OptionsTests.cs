/*
 * Drives the options and blood panels as a player would, built by hand with toggle groups, then
 * restarts the program on the same data folder to see each choice come back from the save. Push
 * notifications are checked by sending the notification controller its pause call and counting
 * what it then holds in a private field. The blood choice is checked through the colour a new
 * bullet hole's sprite takes after a frame.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OptionsTests : GameScene
{
	// A clickable toggle button, as the panels' prefabs give them.
	static tk2dUIToggleButton Toggle(GameObject parent, string name)
	{
		var item = Part<tk2dUIItem>(parent, name);
		return item.gameObject.AddComponent<tk2dUIToggleButton>();
	}

	// A row of toggle buttons, one a choice in enum order.
	static tk2dUIToggleButtonGroup Choices(GameObject panel, int count)
	{
		// Toggle i stands for the enum value i, so Choices and Click hold only for enums numbered
		// from 0 to count − 1 without gaps.
		var group = Part<tk2dUIToggleButtonGroup>(panel, "choices");
		for (int i = 0; i < count; i++)
		{
			Toggle(group.gameObject, "choice" + i);
		}
		return group;
	}

	static void Click(tk2dUIToggleButtonGroup group, int index)
	{
		// The click goes through the tk2dUIItem on the toggle's own object, which Toggle adds
		// together with the toggle.
		group.ToggleBtns[index].GetComponent<tk2dUIItem>().SimulateClick();
	}

	// The notifications scheduled as the game goes to the background.
	static int ScheduledInTheBackground()
	{
		// OnApplicationPause and scheduledNotifications are private, so both are reached by
		// reflection; renaming either breaks this helper. Passing true is the move to the
		// background.
		Call(LocalNotificationController.instance, "OnApplicationPause", true);
		object scheduled = typeof(LocalNotificationController).GetField("scheduledNotifications", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LocalNotificationController.instance);
		return ((ICollection)scheduled).Count;
	}

	[Fact]
	public void ChosenLanguageAndNotificationsStayAfterARestart()
	{
		var panel = SceneObject<OptionsPanelScript>("OptionPanelPrefab(Clone)", (p, go) => {
			p.title = Part<tk2dTextMesh>(go, "title");
			p.pushNotificationsText = Part<tk2dTextMesh>(go, "pushText");
			p.pushNotificationsToggle = Toggle(go, "push");
			p.languageGroup = Choices(go, System.Enum.GetValues(typeof(Language)).Length);
		});
		Engine.Step();
		Language told = Language.English;
		// English is only the start value, so finding French later shows the delegate fired with
		// the new language.
		GameController.instance.LanguageChangedDelegate += language => told = language;

		// Push is on at first: a weapon being assembled is told of on the device.
		WeaponInfo info = WeaponModel.instance.GetWeaponInfo(WeaponID.SplatoonGun);
		// Every listed part in its count and the unlock cost in gold are added before the assembly
		// starts.
		foreach (WeaponPart part in info.weaponParts)
			WeaponModel.instance.UpdateWeaponPartCountByOffset(part.weaponPartID, part.weaponPartCount);
		PlayerModel.instance.AddGold(info.unlockCost);
		WeaponModel.instance.AssembleWeapon(WeaponID.SplatoonGun);
		// Push starts on, so the pending assembly leaves at least one notification scheduled.
		Assert.NotEqual(0, ScheduledInTheBackground());

		Click(panel.languageGroup, (int)Language.French);
		panel.pushNotificationsToggle.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(Language.French, told);
		Assert.False(PlayerModel.instance.optionPushNotifications);
		// With push off, the same pause schedules nothing.
		Assert.Equal(0, ScheduledInTheBackground());

		// Restart quits and boots again on the same dataPath, so both choices must come back from
		// the saved data.
		Restart();
		Assert.Equal(Language.French, LocalizationModel.instance.currentLanguage);
		Assert.False(PlayerModel.instance.optionPushNotifications);
	}

	[Fact]
	public void ChosenBloodIsWhatWeaponsUseAfterARestart()
	{
		var panel = SceneObject<BloodPanelScript>("BloodPanel(Clone)", (p, go) => {
			p.title = Part<tk2dTextMesh>(go, "title");
			p.bloodGroup = Choices(go, System.Enum.GetValues(typeof(BloodID)).Length);
		});
		Engine.Step();
		Click(panel.bloodGroup, (int)BloodID.Red);

		Restart();
		var hole = new GameObject("BulletHole").AddComponent<BulletHoleScript>();
		hole.mySprite = hole.gameObject.AddComponent<tk2dSprite>();
		// Rainbow comes first, so a hole that took the first pair would turn blue; red shows the
		// saved Red was used.
		hole.pairs = new System.Collections.Generic.List<BulletHoleScript.BulletHoleBloodColorPair>
		{
			new BulletHoleScript.BulletHoleBloodColorPair { bloodID = BloodID.Rainbow, holeColors = new[] { Color.blue } },
			new BulletHoleScript.BulletHoleBloodColorPair { bloodID = BloodID.Red, holeColors = new[] { Color.red } }
		};
		Engine.Step();
		Assert.Equal(Color.red, hole.mySprite.color);
	}
}

using UnityEngine;
using Xunit;

public class OptionsTests : GameScene
{
	static T Part<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	// A clickable toggle button, as the panels' prefabs give them.
	static tk2dUIToggleButton Toggle(GameObject parent, string name)
	{
		var item = Part<tk2dUIItem>(parent, name);
		return item.gameObject.AddComponent<tk2dUIToggleButton>();
	}

	// A row of toggle buttons, one a choice in enum order.
	static tk2dUIToggleButtonGroup Choices(GameObject panel, int count)
	{
		var group = Part<tk2dUIToggleButtonGroup>(panel, "choices");
		for (int i = 0; i < count; i++)
		{
			Toggle(group.gameObject, "choice" + i);
		}
		return group;
	}

	static void Click(tk2dUIToggleButtonGroup group, int index)
	{
		group.ToggleBtns[index].GetComponent<tk2dUIItem>().SimulateClick();
	}

	[Fact]
	public void ChosenLanguageAndNotificationsStayAfterARestart()
	{
		var go = new GameObject("OptionPanelPrefab(Clone)");
		go.SetActive(false);
		var panel = go.AddComponent<OptionsPanelScript>();
		panel.title = Part<tk2dTextMesh>(go, "title");
		panel.pushNotificationsText = Part<tk2dTextMesh>(go, "pushText");
		panel.pushNotificationsToggle = Toggle(go, "push");
		panel.languageGroup = Choices(go, System.Enum.GetValues(typeof(Language)).Length);
		go.SetActive(true);
		Engine.Step();
		Language told = Language.English;
		GameController.instance.LanguageChangedDelegate += language => told = language;

		Click(panel.languageGroup, (int)Language.French);
		panel.pushNotificationsToggle.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(Language.French, told);
		Assert.False(PlayerModel.instance.optionPushNotifications);

		Restart();
		Assert.Equal(Language.French, LocalizationModel.instance.currentLanguage);
		Assert.False(PlayerModel.instance.optionPushNotifications);
	}

	[Fact]
	public void ChosenBloodIsWhatWeaponsUseAfterARestart()
	{
		var go = new GameObject("BloodPanel(Clone)");
		go.SetActive(false);
		var panel = go.AddComponent<BloodPanelScript>();
		panel.title = Part<tk2dTextMesh>(go, "title");
		panel.bloodGroup = Choices(go, System.Enum.GetValues(typeof(BloodID)).Length);
		go.SetActive(true);
		Engine.Step();
		Click(panel.bloodGroup, (int)BloodID.Red);

		Restart();
		var hole = new GameObject("BulletHole").AddComponent<BulletHoleScript>();
		hole.mySprite = hole.gameObject.AddComponent<tk2dSprite>();
		hole.pairs = new System.Collections.Generic.List<BulletHoleScript.BulletHoleBloodColorPair>
		{
			new BulletHoleScript.BulletHoleBloodColorPair { bloodID = BloodID.Rainbow, holeColors = new[] { Color.blue } },
			new BulletHoleScript.BulletHoleBloodColorPair { bloodID = BloodID.Red, holeColors = new[] { Color.red } }
		};
		Engine.Step();
		Assert.Equal(Color.red, hole.mySprite.color);
	}
}

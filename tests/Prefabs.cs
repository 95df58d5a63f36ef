using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the scene data would give, built by hand: objects with the game's components and their
/// inspector fields set. A prefab is kept under an inactive shelf, as it sits outside the scene: its
/// scripts do not run, and its copies come out active.
/// </summary>
public static class Prefabs
{
	static GameObject shelf;

	public static GameObject Make(string name)
	{
		if (shelf == null)
		{
			shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
		}
		return Child(shelf, name);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Adds a component whose empty inspector fields (but those left empty) each get a blank object
	/// of their own below it, as a prefab gives its buttons, texts and sprites.
	/// </summary>
	public static T Filled<T>(GameObject go, params string[] leftEmpty) where T : Component
	{
		T component = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type type = field.FieldType;
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)) || leftEmpty.Contains(field.Name)
				|| type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) || field.GetValue(component) != null)
				continue;
			GameObject child = Child(go, field.Name);
			if (type == typeof(GameObject))
				field.SetValue(component, child);
			else if (type == typeof(Transform))
				field.SetValue(component, child.transform);
			else
				field.SetValue(component, child.AddComponent(type.IsAbstract ? type.Assembly.GetTypes().First(t => type.IsAssignableFrom(t) && !t.IsAbstract) : type));
		}
		return component;
	}

	/// <summary>
	/// The scene's inspector fields the jobs need: the HUD's (in place of the host's HUD, which has
	/// none), and the boss, drop and finisher prefabs. Returns the HUD.
	/// </summary>
	public static HUD Scene()
	{
		BossController.instance.bossPrefab = Boss();
		StageController stages = StageController.instance;
		stages.coinPrefab = Drop<DroppedCoin>("CoinPrefab", DroppedItemType.Coin);
		stages.diamondPrefab = Drop<DroppedItem>("DiamondPrefab", DroppedItemType.Diamond);
		stages.heartPrefab = Drop<DroppedItem>("HeartPrefab", DroppedItemType.Heart);
		stages.trophyPrefab = Drop<DroppedItem>("TrophyPrefab", DroppedItemType.BossTrophy);
		stages.gotchaBallPrefab = Drop<GotchaBall>("GotchaBallPrefab", DroppedItemType.Coin);
		FinisherController finisher = FinisherController.instance;
		finisher.finisherLWFGOPrefab = Make("FinisherLWF");
		finisher.finisherLWFGOPrefab.AddComponent<FinisherLWFSprite>();
		Filled<FinisherCoinUI>(finisher.coinsUIPrefab = Make("FinisherCoins"));

		var go = new GameObject("HUD");
		go.SetActive(false);
		HUD hud = Filled<HUD>(go, "weaponCustomizationPanel");
		Child(hud.heartButton.gameObject, "heartIcon").AddComponent<tk2dSprite>();
		go.SetActive(true);
		return hud;
	}

	static GameObject Drop<T>(string name, DroppedItemType type) where T : DroppedItem
	{
		GameObject go = Make(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<T>().itemType = type;
		return go;
	}

	/// <summary>
	/// A stage's prefab at the path StageController loads it from.
	/// </summary>
	public static void Stage(StageID id)
	{
		GameObject stage = Make(id.ToString());
		Filled<StageScript>(stage).stageID = id;
		Resources.Ship("Prefabs/Stages/" + id, stage);
	}

	/// <summary>
	/// A map's prefab with a building a stage, where the stage's first boss stands, and the map's
	/// selector, boss and boss panel, at the paths MapController and PanelModel load them from.
	/// </summary>
	public static void Map(MapID id, params StageID[] stages)
	{
		GameObject map = Make(id.ToString());
		map.AddComponent<MapScript>().mapID = id;
		foreach (StageID stage in stages)
		{
			MapBuildingScript building = Child(map, stage.ToString()).AddComponent<MapBuildingScript>();
			building.buildingStage = stage;
			building.bossPositions = new[] { Child(building.gameObject, "spot").AddComponent<MapBossPositionScript>() };
		}
		Resources.Ship("Prefabs/Maps/" + id, map);
		GameObject button = Make("MapButton");
		Filled<MapSelectorButtonScript>(button);
		GameObject selector = Make("MapSelector");
		Filled<MapSelectorScript>(selector, "mapButtonPrefab").mapButtonPrefab = button;
		Resources.Ship("Prefabs/Maps/MapSelector", selector);
		GameObject boss = Make("MapBossPrefab");
		Filled<MapBossScript>(boss);
		Resources.Ship("Prefabs/Maps/MapBossPrefab", boss);

		GameObject panel = Make("MapBuildingInfoPanel");
		MapBossInfoPanelScript script = Filled<MapBossInfoPanelScript>(panel);
		script.rewardImagesHUD = Parts<tk2dSprite>(panel, "hud");
		script.rewardImagesWeaponPart = Parts<tk2dSprite>(panel, "part");
		script.rewardTexts = Parts<tk2dTextMesh>(panel, "text");
		Resources.Ship("Prefabs/Panels/MapBuildingInfoPanel", panel);
	}

	// A panel's three reward slots.
	static T[] Parts<T>(GameObject panel, string name) where T : Component
	{
		return new[] { Child(panel, name + 1).AddComponent<T>(), Child(panel, name + 2).AddComponent<T>(), Child(panel, name + 3).AddComponent<T>() };
	}

	/// <summary>
	/// An alert panel's prefab (or one of its kinds, T), with its texts and buttons, at the path
	/// PanelModel loads it from.
	/// </summary>
	public static void AlertPanel(string name)
	{
		AlertPanel<AlertPanelScript>(name);
	}

	public static void AlertPanel<T>(string name) where T : AlertPanelScript
	{
		GameObject panel = Make(name);
		Filled<T>(panel);
		Resources.Ship("Prefabs/Panels/" + name, panel);
	}

	/// <summary>
	/// The revive's effect at the path ReviveBossActionState loads it from.
	/// </summary>
	public static void ReviveEffect()
	{
		GameObject effect = Make("SpawnPS");
		effect.AddComponent<FollowTransformScript>();
		Resources.Ship("Boss/SpawnPS", effect);
	}

	/// <summary>
	/// Loads a stage from its prefab, as the map's PLAY does.
	/// </summary>
	public static void LoadStage(StageID id)
	{
		Stage(id);
		StageController.instance.LoadStage(id);
	}

	static T Part<T>(GameObject boss, BodyPartType type, float x, float y) where T : BodyPart
	{
		GameObject go = Child(boss, type.ToString());
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.tag = GHConst.TAG_BODY_PART;
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>();
		T part = go.AddComponent<T>();
		part.bodyPartType = type;
		return part;
	}

	/// <summary>
	/// The boss ragdoll: BossScript with its action machine, LWF sprite (and its mesh), speech bubble
	/// and six body parts.
	/// </summary>
	static GameObject Boss()
	{
		GameObject go = Make("BossPrefab");
		BossScript boss = go.AddComponent<BossScript>();
		boss.bossActionMachine = go.AddComponent<BossActionMachine>();
		boss.bossActionMachine.ownerBossScript = boss;
		boss.bossLWFSprite = Child(go, "BossLWF").AddComponent<BossLWFSprite>();
		Child(boss.bossLWFSprite.gameObject, "mesh").AddComponent<MeshRenderer>();
		boss.bubblePrefab = Make("BubblePrefab");
		Filled<BubbleScript>(boss.bubblePrefab);
		boss.head = Part<BodyPartHead>(go, BodyPartType.Head, 0f, 1f);
		boss.body = Part<BodyPartBody>(go, BodyPartType.Body, 0f, 0f);
		boss.leftHand = Part<BodyPartHand>(go, BodyPartType.LeftHand, -1f, 0f);
		boss.rightHand = Part<BodyPartHand>(go, BodyPartType.RightHand, 1f, 0f);
		boss.leftFoot = Part<BodyPartFoot>(go, BodyPartType.LeftFoot, -0.5f, -1.5f);
		boss.rightFoot = Part<BodyPartFoot>(go, BodyPartType.RightFoot, 0.5f, -1.5f);
		boss.head.connectedBody = boss.body;
		return go;
	}

	/// <summary>
	/// A weapon manager prefab at the path WeaponController loads it from, making weapons of type W.
	/// </summary>
	public static M WeaponManager<M, W>(WeaponID id) where M : WeaponManager where W : WeaponScript
	{
		GameObject weapon = Make(id + "Weapon");
		weapon.AddComponent<Rigidbody>();
		weapon.AddComponent<BoxCollider>();
		weapon.AddComponent<W>();
		GameObject go = Make(id + "WeaponManagerPrefab");
		M manager = go.AddComponent<M>();
		manager.weaponPrefab = weapon;
		Resources.Ship("Prefabs/Weapons/" + id + "WeaponManagerPrefab", go);
		return manager;
	}
}

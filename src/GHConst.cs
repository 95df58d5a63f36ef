using UnityEngine;

/// <summary>
/// Game-wide constants: tags, layer masks, counts, unlock levels, depths and tints.
/// </summary>
public static class GHConst
{
	// Tags set on the stage walls (StageScript) and the boss's body parts.
	public const string TAG_WALL = "Wall";
	public const string TAG_BODY_PART = "BodyPart";

	// Explosions reach every layer but Unity's built-in "Ignore Raycast" layer (2).
	public const int MASK_NO_EXPLOSION = ~(1 << 2);

	// One entry per BodyPartType (Head, Body, LeftHand, RightHand, LeftFoot, RightFoot).
	public const int BODY_PART_TYPE_COUNT = 6;

	// One entry per WeaponPartID (None = 0 .. Gold = 13).
	public const int WEAPON_PART_COUNT = 14;

	// Player levels at which features open. Each level-up tutorial in Narrator tests for one
	// exact level, so every feature has a level of its own, after the first level-up panel (2).
	public const int LEVEL_UNLOCK_OBJECTIVES = 3;
	public const int LEVEL_UNLOCK_MAP = 4;
	public const int LEVEL_UNLOCK_FAIRY = 5;
	public const int LEVEL_UNLOCK_WORKSHOP = 6;
	public const int LEVEL_TO_VERIFY_RESET_BUTTON_USED = 7;
	public const int LEVEL_TO_VERIFY_BIRD_GAME_PLAYED = 9;
	public const int LEVEL_UNLOCK_CROWN_BOSS = 10;

	// Unlocked weapons after which the favourites menu tutorial is offered.
	public const int NUMBER_OF_WEAPONS_TO_VERIFY_FAV_MENU_USED = 5;

	// Level-up rewards: up to these counts drop as pickups, the rest is credited directly.
	public const int MAX_DROPPED_HEART_COUNT = 3;
	public const int MAX_DROPPED_DIAMOND_COUNT = 5;

	// How long the starter pack is offered after the first start.
	public const int STARTER_PACK_AVAILABLE_HOURS = 48;

	// Hit points a running-away boss recovers each second.
	public const float BOSS_HEAL_SPEED_PER_SECOND = 5f;

	// Accelerometer dead zone (in g) on both axes: inside it the device counts as lying flat.
	public const float TILT_THRESHOLD = 0.2f;

	// Depths: the narrator just in front of the tutorial highlight (-30); wound overlays just in
	// front of the body part sprite they sit on.
	public const float NARRATOR_Z = -31f;
	public const float WOUND_Z = -0.01f;

	// Where unused weapons, guns between shots and the hidden speech bubble are parked.
	public static readonly Vector3 POS_OFF_SCREEN = new Vector3(-1000f, -1000f, 0f);

	// The taller iPad screen shows the stage lowered by the same amount as its battle border.
	public static readonly Vector3 IPAD_STAGE_POS = new Vector3(0f, -0.65f, 0f);

	// Tints multiplied into the boss's nose picture so it matches the skin.
	public static readonly Color NOSE_COLOR_WHITE = new Color(1f, 1f, 1f, 1f);
	public static readonly Color NOSE_COLOR_PALE = new Color(1f, 0.95f, 0.93f, 1f);
	public static readonly Color NOSE_COLOR_TAN = new Color(0.86f, 0.69f, 0.54f, 1f);
	public static readonly Color NOSE_COLOR_DARK = new Color(0.55f, 0.38f, 0.27f, 1f);
	public static readonly Color NOSE_COLOR_YELLOW = new Color(1f, 0.9f, 0.5f, 1f);
	public static readonly Color NOSE_COLOR_PURPLE = new Color(0.72f, 0.52f, 0.86f, 1f);
	public static readonly Color NOSE_COLOR_FRANKENSTEIN = new Color(0.62f, 0.8f, 0.55f, 1f);
	public static readonly Color NOSE_COLOR_ROBOT = new Color(0.7f, 0.72f, 0.76f, 1f);

	// The InfoDocs sheets the server may replace with a newer copy (InfoDocsUpdater).
	public static readonly string[] SERVER_INFO_FILES = new string[]
	{
		"LevelInfo",
		"WeaponInfo",
		"WeaponPartInfo",
		"BossText",
		"BossInfo",
		"StageInfo",
		"MapInfo",
		"NarratorMessagesInfo",
		"FairyInfo",
		"FinisherQTEDesign",
		"BossCustomizationInfo",
		"WeaponCustomizationInfo",
		"ObjectiveInfo",
		"Localization"
	};
}

// Unlocked and Upgraded are the weapon managers' int level (0 basic, 1 upgraded) that
// BossScript casts back; Locked lies outside it.
public enum WeaponLevel
{
	Locked = -1,
	Unlocked = 0,
	// WeaponPanelItem's and BossScript's names for Unlocked (owned, not upgraded).
	UnUpgraded = Unlocked,
	Basic = Unlocked,
	Upgraded = 1
}

// Six values, 0..5: they index WeaponPanel's six scroll lists and category toggles.
public enum WeaponCategory
{
	Animal = 0,
	Category1,
	Category2,
	Category3,
	Category4,
	Category5
}

// 1..10 are the map parts (GetRandomMapPart), above 11 the common parts (IsCommonWeaponPart).
public enum WeaponPartID
{
	None = 0,
	MapPart1 = 1,
	MapPart2,
	MapPart3,
	MapPart4,
	MapPart5,
	MapPart6,
	MapPart7,
	MapPart8,
	MapPart9,
	MapPart10,
	JoeBadge = 11,
	Wood = 12,
	Gold
}

public enum WeaponCustomizationID
{
	None = 0,
	Red = 1,
	Gold = 2
}

public enum WeaponCustomizationCategory
{
	Category0,
	Category1,
	Category2,
	Category3
}

public enum AimMode
{
	None,
	AimAtBoss,
	AutoRotation
}

public enum CloudMode
{
	Normal,
	Rain,
	Thunder
}

/// <summary>
/// Objectives, named as in the ObjectiveInfo sheet's ObjectiveID column.
/// </summary>
public enum ObjectiveID
{
	objAirStrikeHit,
	objC4Balloon,
	objClockKiller,
	objDeliverPackage,
	objDroneShot,
	objDubstepWhale,
	objDuckHunt,
	objEggHatch,
	objFireworks,
	objFlareGun,
	objFrozenBalloon,
	objLightbulbRainbow,
	objPencilHit,
	objRCHomingPlane,
	objRoyalFlush,
	objSwatTeam,
	objWarOfTheWorlds,
	objWatermelon
}

/// <summary>
/// A sheet row naming any other category is logged and skipped.
/// </summary>
public enum ObjectiveCategory
{
	Weapon
}

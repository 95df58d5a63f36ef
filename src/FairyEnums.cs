public enum FairyBonusID
{
	Coins,
	Diamonds,
	DiamondsPlus,
	Hearts,
	PirateShip,
	IncreaseDamage,
	DecreaseCooldown,
	DecreaseReviveTime,
	CoinBossHit,
	IncreaseDamageCategory
}

/// <summary>
/// Normal and Powerup name the same fairy: every fairy circles and carries a chest with a power-up.
/// </summary>
public enum FairyType
{
	Normal,
	Powerup = Normal
}

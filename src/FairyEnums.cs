public enum FairyBonusID {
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

public enum FairyType {
	Normal,
	Powerup
}

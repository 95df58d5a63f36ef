/// <summary>
/// The economy and tuning values that the server can change. These are the defaults the game plays
/// with when the server has not sent its own.
/// </summary>
public class ServerVarsModel : Singleton<ServerVarsModel>
{
	// Starting purse of a new player (PlayerModel's defaults for an empty save). The intro
	// tutorial grants the first weapon's cost itself, so no gold is needed to start.
	public static int startingCoin = 0;
	public static int startingDiamond = 10;
	public static int startingHeart = 3;
	public static int startingTrophyCount = 0;

	// Coins one diamond is worth when a shortfall is paid in diamonds; the funding panels charge
	// 1% of the coin price, i.e. 100 coins a diamond.
	public static int coinDiamondRatio = 100;

	// Five hearts cost heartPriceBase coins, and each purchase raises the next by heartPriceIncrement.
	public static float heartPriceBase = 200f;
	public static float heartPriceIncrement = 100f;

	// Hours between free game tickets.
	public static int hoursPerTicket = 24;

	// Boss revive time in seconds: reviveTimeMin + level * reviveTimeIncreaseRate, at most reviveTimeMax.
	public float reviveTimeMin = 10f;
	public float reviveTimeIncreaseRate = 0.5f;
	public float reviveTimeMax = 30f;

	// Boss battle: seconds on the clock; boss HP grows per map up to the cap (the battle boss
	// defends itself above 7 HP/s, so these take about a minute of steady hitting).
	public static float battleTime = 60f;
	public static float bossBattleHP = 300f;
	public static float bossBattleHPIncrements = 50f;
	public static float bossMaxCapHP = 800f;
	// Gold per hit is multiplied by this during a boss battle.
	public float bossBattleNerf = 0.5f;

	// Crown boss: twice a day for hoursCrownBossAvailable hours from these local hours.
	public static int morningBattleHour = 9;
	public static int eveningBattleHour = 18;
	public static int hoursCrownBossAvailable = 2;
	public static float crownBossHealth = 1000f;
	public static int crownBossDiamond = 10;
	// Extra diamonds for beating both the morning and the evening crown boss of a day.
	public static int crownBossBonusDiamond = 5;

	// Coins dropped after a finisher sequence.
	public static int finisherRewardCoins = 100;

	// Weapon parts: drop chance per boss kill from the workshop level on, base + level * slope,
	// never below the minimum; of the drops, JoeBadge and map parts take these shares.
	public static float weaponPartDropChanceBase = 0.05f;
	public static float weaponPartDropChanceLevelSlope = 0.005f;
	public static float weaponPartDropChanceMin = 0.05f;
	public static float joeBadgeChance = 0.05f;
	public static float mapPartChance = 0.15f;
	public static int joeBadgeDiamondCost = 50;
	// Diamonds to finish an assembly: round(log10(minutes left) * speedUpCostMultiplier).
	public static float speedUpCostMultiplier = 10f;

	// Seconds between fairy visits.
	public static float minFairySeconds = 90f;
	public static float maxFairySeconds = 180f;

	// Ads after a boss kill, for players who have bought nothing: at most one every
	// minAdShownGapMinutes, an interstitial with bossDeathAdsChance, else a Kiip moment with kiipChance.
	public static float minAdShownGapMinutes = 3f;
	public static float bossDeathAdsChance = 0.3f;
	public static float kiipChance = 0.1f;

	// Share of players whose analytics go to Swrve.
	public static float swrvePercentage = 0.1f;

	// A save brought from another device (different advertising ID) locks the player out.
	public bool needToLockPlayerOutForChangingAdID = true;

	// While the build is in store review, the cruder weapons are left out of the weapon menu.
	public static bool inReview = false;
}

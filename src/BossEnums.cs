/// <summary>
/// Named values shared by the boss code: state, unlock requirements, rewards, text lines, sprite
/// sizes, expressions, sounds, body parts, wounds and blood; members without a value count up from
/// zero in declaration order.
/// </summary>
public enum BossState
{
	None,
	Locked,
	Unlocked,
	Defeated
}

public enum BossUnlockRequirement
{
	None,
	Weapon,
	WeaponCount,
	WeaponCategoryCount,
	Level,
	BossTrophy
}

public enum BossRewardType
{
	None,
	WeaponPart,
	Coins,
	Diamonds,
	Hearts
}

public enum BossTextID
{
	Intro,
	StartUpComment,
	DeadComment,
	MadComment,
	WakeUp,
	Revived,
	NotDead,
	NoMoreRevive,
	Fart,
	Stage,
	Weapon
}

public enum BossSizeLWF
{
	Normal,
	Small,
	Tiny
}

public enum BossExpression
{
	Normal,
	Angry,
	Blush,
	BossBattle,
	Dead,
	Dizzy,
	DumbDumb,
	Ehehe,
	Happy,
	Laugh,
	Ouch,
	Puke,
	Sad,
	Surprised,
	Taunt
}

public enum BossSound
{
	None,
	Ah,
	DieAww1,
	Dizzy,
	Laugh0,
	Laugh2,
	Laugh3,
	Laugh4,
	LongLaugh,
	Ouch0,
	Ouch1,
	Ouch2,
	Ouch3,
	Puke,
	ShortLaugh0,
	ShortLaugh1,
	ShortLaugh2,
	Sputter,
	Whacked
}

// Indexes BossScript.allBodyParts (GHConst.BODY_PART_TYPE_COUNT entries).
public enum BodyPartType
{
	Head,
	Body,
	LeftHand,
	RightHand,
	LeftFoot,
	RightFoot
}

public enum WoundID
{
	NoWound = 0,
	// FeatherTipScript's name for the same "no wound".
	None = NoWound,
	/// <summary>
	/// Bruise follows None, which equals NoWound, so Bruise is 1 and Swollen is 6; a wound of 0 is
	/// one value under both names.
	/// </summary>
	Bruise,
	Cut,
	Burn,
	Bandage,
	Freeze,
	Swollen
}

public enum BloodID
{
	Red,
	Rainbow
}

public enum BossCustomizationCategory
{
	Beard,
	Clothes,
	Eye,
	Glasses,
	Hair,
	Hat,
	Mouth,
	Nose,
	Shoe,
	Skin
}

public enum SkinID
{
	White,
	Dark,
	Frankenstein,
	Pale,
	Purple,
	Robot,
	Tan,
	Yellow
}

public enum ClothingID
{
	JoeOffice
}

public enum ShoeID
{
	JoeOffice
}

public enum BeardID
{
	JoeOffice
}

public enum EyeID
{
	JoeOffice
}

public enum HairID
{
	JoeOffice
}

public enum MouthID
{
	JoeOffice
}

public enum NoseID
{
	None
}

// None = 0 is what BossCustomizationModel gets when the optional cell is missing.
public enum FaceBlemishID
{
	None = 0
}

public enum HatID
{
	None,
	CrownJoe
}

public enum GlassesID
{
	None
}

// BossInfo.SetVoice(int) accepts 1 to the number of names.
public enum BossVoiceID
{
	Default = 1
}

public enum CustomizationUnlockType
{
	Coin,
	Diamond,
	Trophy
}

public enum CustomBossState
{
	None,
	Unlocked,
	Locked,
	Hidden
}

public enum AlertPanelSize
{
	Normal
}

public enum NotificationType
{
	Alert,
	Error
}

public enum LoginPanelMode
{
	CreateAccount,
	AccountRecovery
}

public enum Language
{
	ChineseSimp,
	ChineseTrad,
	Danish,
	Dutch,
	English,
	French,
	German,
	Italian,
	Japanese,
	Korean,
	Norwegian,
	Russian,
	Spanish,
	Swedish,
	Turkish
}

// The game's own, hiding UnityEngine.DeviceType. Android first, the game's platform (AnalyticsModel,
// AdsModel store links); iOS is what WeaponModel tests.
public enum DeviceType
{
	Android,
	iOS
}

/// <summary>
/// Identifiers of narrator messages, with NarratorMessageType telling a hint from chatter.
/// </summary>
public enum NarratorMessageID
{
	NONE = 0,
	// The "nothing" placeholder under the name NarratorModel tests.
	NoMessage = NONE,
	/// <summary>
	/// Members after NONE count on from 1 (TextMessage is 1, IntroSequence1 is 2), so inserting one
	/// renumbers all that follow.
	/// </summary>
	TextMessage,
	IntroSequence1,
	IntroSequence2,
	IntroSequence3,
	IntroSequence4,
	IntroSequence5,
	IntroRevive,
	NewStageSequence1,
	NewStageSequence2,
	NewStageSequence3,
	NewStageSequence4,
	AssembleWeapon0,
	AssembleWeapon1,
	AssembleWeapon2,
	AssembleWeapon3,
	PartsPickUp,
	BirdGameIntro,
	FavMenuIntro,
	ResetButtonIntro,
	FinisherFirstTime,
	NotificationWeaponAssembled,
	NotificationWeaponCollected,
	NotificationWeaponCollected1,
	NotificationWeaponCollected2,
	IntroFPSMelee,
	IntroAimWeapon,
	IntroEggs,
	IntroGuns,
	IntroTapToCreate,
	IntroFPSWeapon,
	IntroMeleeWeapon,
	IntroSlashWeapon,
	IntroGrenade,
	IntroPlates,
	IntroSilverBlade,
	IntroExactoKnife,
	IntroCannon
}

/// <summary>
/// Two kinds only; a default-valued field reads as Hint.
/// </summary>
public enum NarratorMessageType
{
	Hint,
	Chatter
}

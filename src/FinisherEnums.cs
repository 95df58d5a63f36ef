public enum FinisherActionType
{
	Tap,
	MultiTap,
	Swipe
}

public enum FinisherSwipeDirection
{
	Up,
	Down,
	Left,
	Right
}

// FinisherController plays scene N (1..10) and loops N + 10; Mash lies above both ranges.
public enum FinisherAnimations
{
	None = 0,
	Action1 = 1,
	Action2,
	Action3,
	Action4,
	Action5,
	Action6,
	Action7,
	Action8,
	Action9,
	Action10,
	Idle1 = 11,
	Idle2,
	Idle3,
	Idle4,
	Idle5,
	Idle6,
	Idle7,
	Idle8,
	Idle9,
	Idle10,
	Mash = 21
}

public enum FinisherInputAnimations
{
	None,
	MultiTap,
	Tap_Win
}

/// <summary>
/// TouchController only produces Began, Moved and Ended; the other names are what some listeners call
/// the start of a touch, and UpIn the release inside the touched area.
/// </summary>
public enum TouchType
{
	Began = 0,
	Moved = 1,
	Ended = 2,
	TOUCH_BEGIN = Began,
	BEGAN = Began,
	Starting = Began,
	UpIn = Ended
}

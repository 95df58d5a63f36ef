/// <summary>
/// WallID names one wall or None; the other two enums are empty.
/// </summary>
public enum WallID
{
	None,
	Bottom,
	Top,
	Left,
	Right
}

public enum SplatterAreaOrientation
{
}

public enum FeatureID
{
}

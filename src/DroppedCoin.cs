using UnityEngine;

/// <summary>
/// A dropped coin worth one gold for each coin it holds. It pops out with a random speed between
/// the min and max bounds below (world units a second), which other coins narrow or widen.
/// </summary>
public class DroppedCoin : DroppedItem
{
	protected virtual float minX
	{
		get
		{
			return -4f;
		}
	}

	protected virtual float maxX
	{
		get
		{
			return 4f;
		}
	}

	protected virtual float minY
	{
		get
		{
			return 10f;
		}
	}

	protected virtual float maxY
	{
		get
		{
			return 16f;
		}
	}

	protected override Vector3 GetLaunchVelocity()
	{
		return new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0f);
	}
}

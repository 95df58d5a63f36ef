using UnityEngine;

/// <summary>
/// Where one boss part picture is stamped on the boss sheet, from the BossCustomizationLayout atlas
/// description.
/// </summary>
public class BossCustomizationLayout
{
	/// <summary>
	/// Bottom-left corner on the sheet, in sheet pixels.
	/// </summary>
	public Vector2 point { get; private set; }
	/// <summary>
	/// The picture is stored turned by 90 degrees and must be turned back before stamping.
	/// </summary>
	public bool rotated { get; private set; }

	public BossCustomizationLayout(string pictureName, Vector2 point, Vector2 size, bool rotated)
	{
		this.point = point;
		this.rotated = rotated;
	}
}

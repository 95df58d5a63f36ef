/*
 * Body part for boss extras that replaces the base Awake. It takes its boss from attachedBoss,
 * records its starting local scale, position and euler rotation, and treats white as both the
 * original skin color and the original clothes color.
 */
using UnityEngine;

public class BodyPartSpecial : BodyPart
{
	public BossScript attachedBoss;

	protected override void Awake()
	{
		bossScript = attachedBoss;

		this.partOriginalScale = this.gameObject.transform.localScale;
		this.partOriginalPosition = this.gameObject.transform.localPosition;
		this.partOriginalRotation = this.gameObject.transform.localRotation.eulerAngles;
		this.skinOriginalColor = Color.white;
		this.clothesOriginalColor = Color.white;
	}
}

/*
 * Hand part whose wound spread adds one roll against woundSpreadChance to wound the connected
 * torso, skipped when the torso is severed.
 */
using UnityEngine;

public class BodyPartHand : BodyPart
{
	public BodyPartBody connectedBody;

	public override void ApplyWoundSpread(WoundID woundID, float woundSpreadChance = 0.5f)
	{
		base.ApplyWoundSpread(woundID, woundSpreadChance);
		if (!connectedBody.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedBody.ApplyWound(woundID);
		}
	}
}

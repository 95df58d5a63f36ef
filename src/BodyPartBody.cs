/*
 * Spreads a wound from the torso to the head, both hands and both feet. After the base spread
 * runs, each attached limb that is not severed rolls its own chance and, on success, takes the
 * same wound ID.
 */
using UnityEngine;

public class BodyPartBody : BodyPart
{	
	public BodyPartHead connectedHead;
	public BodyPartHand connectedLeftHand;
	public BodyPartFoot connectedLeftFoot;
	public BodyPartHand connectedRightHand;
	public BodyPartFoot connectedRightFoot;
	
	public override void ApplyWoundSpread(WoundID woundID, float woundSpreadChance = 0.5f)
	{
		base.ApplyWoundSpread(woundID, woundSpreadChance);
		// Each limb draws a fresh Random.value, so each limb is hit independently. With the
		// default 0.5, about two or three of the five are hit on average; a chance of 0 hits none,
		// and 1 hits every unsevered limb.
		if (!connectedHead.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedHead.ApplyWound(woundID);
		}

		if (!connectedLeftHand.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedLeftHand.ApplyWound(woundID);
		}

		if (!connectedLeftFoot.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedLeftFoot.ApplyWound(woundID);
		}

		if (!connectedRightHand.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedRightHand.ApplyWound(woundID);
		}
		if (!connectedRightFoot.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedRightFoot.ApplyWound(woundID);
		}
	}
}

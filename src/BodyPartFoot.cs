/*
 * Foot part that passes wounds back to the torso with the given chance unless the torso is
 * severed, and tints its optional shoe sprite along with the clothes.
 */
using UnityEngine;

public class BodyPartFoot : BodyPart
{
	public tk2dBaseSprite shoeSprite;
	public BodyPartBody connectedBody;

	public override void ApplyWoundSpread(WoundID woundID, float woundSpreadChance = 0.5f)
	{
		base.ApplyWoundSpread(woundID, woundSpreadChance);
		if (!connectedBody.bodyPartSevered && UnityEngine.Random.value < woundSpreadChance)
		{
			connectedBody.ApplyWound(woundID);
		}
	}

	void Update()
	{
		
	}
	
	public override void SetClothesColor(Color color)
	{
		base.SetClothesColor(color);
		
		// A foot without a shoe sprite keeps only the base clothes tint.
		if (shoeSprite != null)
		{
			shoeSprite.color = color;
		}
	}
}

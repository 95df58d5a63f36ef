/*
 * Before the base attack, a head hit places the hat prefab (when one is set) on the head and
 * counts objective progress. In every case, the first remains prefab gets this chunk's current
 * sprite.
 */
using UnityEngine;

public class WatermelonChunkWeaponScript : WeaponScript
{
	public GameObject watermelonHatPrefab;

	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		if (watermelonHatPrefab != null)
		{
			if (bodyPart.bodyPartType == BodyPartType.Head)
			{
				GameObject remains = CreateRemains(bodyPart, Vector3.up * 1.5f, watermelonHatPrefab);
				if (remains != null)
				{
					remains.transform.localPosition = Vector3.up - Vector3.forward;
					remains.transform.localScale = Vector3.one;
					remains.transform.localRotation = Quaternion.identity;
				}

				ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objWatermelon, 1);
			}
		}
		
		remainPrefabs[0].GetComponent<tk2dSprite>().SetSprite(alternateImageSprite.spriteId);

		return base.AttackBoss (bodyPart, position);
	}
}

/*
 * Tints each water balloon with a random colour when it is initialised. On Stage10 it shows the
 * frozen overlay, swaps to the frozen sounds and counts progress on an objective. Recycling sets
 * destroyOnExplosion. SetAlternateImage may swap in an alternate sprite and a matching gradient.
 */
using UnityEngine;

public class WaterBalloonWeaponScript : WeaponScript
{
	public int baseColours;
	public Color[] balloonColours;
	public GameObject froznImage;
    public AudioClip[] explosionSoundsNormal;
    public AudioClip[] explosionSoundsFrozen;
	public tk2dSprite customImage;

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);

		int finalRange = balloonColours.Length;
		// For example, with 6 colours and baseColours 3, level 0 picks from indexes 0 to 2, since
		// the integer Random.Range excludes its upper bound.
		if (weaponLevel == 0 && baseColours < finalRange)
		{
			finalRange = baseColours;
		}

		Color randColour = balloonColours[Random.Range(0, finalRange)];
		alternateImageSprite.color = randColour;

		if (StageController.instance.currentStage != null &&
		    StageController.instance.currentStage.stageID == StageID.Stage10)
		{
		    froznImage.SetActive(true);
		    explosionSounds = explosionSoundsFrozen;
		    ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objFrozenBalloon, 1);
		}
		else
		{
		    froznImage.SetActive(false);
		    explosionSounds = explosionSoundsNormal;
		}
	}

	protected override void OnRecycle()
	{
		// Set before the base recycle runs.
		destroyOnExplosion = true;

		base.OnRecycle();
	}

	protected override void SetAlternateImage()
	{
		if (alternateImageSprite == null ||
		    alternateImageNames == null ||
		    alternateImagePercentage == null ||
			alternateImageMultiplier == null)
			return;

		if (alternateImageUpgradedOnly &&
			weaponLevel == 0)
		{
			return;
		}

		ResetAlternateImage();
		
		// One random value is checked against each threshold in order, and the first one above it
		// wins. With thresholds [0.1, 0.3], a value of 0.2 picks index 1.
		float randVal = Random.value;
		for (int i = 0; i < alternateImagePercentage.Length; i++)
		{
			if (randVal < alternateImagePercentage[i] && i < alternateImageNames.Length)
			{
				originalImageIndex = alternateImageSprite.spriteId;
				alternateImageSprite.SetSprite(alternateImageNames[i]);
				// Only alternate indexes 0 and 1 get a gradient sprite.
				if (customImage && i == 0)
				{
					customImage.SetSprite("WaterBalloon1_gradient");
				}
				if (customImage && i == 1)
				{
					customImage.SetSprite("WaterBalloon2_gradient");
				}

				alternateImageIndex = i;
				break;
			}
		}
	}
}

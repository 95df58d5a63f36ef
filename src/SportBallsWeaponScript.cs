using UnityEngine;

public class SportBallsWeaponScript : FPSWeaponScript
{
		// additionally disable the ball script interaction
		public Collider ballCollider;
		public Rigidbody weaponBody;
		public GameObject grad;

		// at the lowest level only the first half of the image range is rolled
		protected override void SetAlternateImage ()
		{
				if (alternateImageSprite == null || alternateImageNames == null || 
						alternateImagePercentage == null || alternateImageMultiplier == null)
						return;

				// At level 0 the roll lies in [0, 0.5), so only images whose threshold sits at or
				// below that range can be picked.
				float multiplier = 1f;
				if (weaponLevel == 0)
						multiplier = 0.5f;

				float randomImageValue = Random.Range(0f, multiplier);

                for (int i = 0; i < alternateImagePercentage.Length; i++)
				{
						// The first threshold above the roll wins, so thresholds should ascend.
						if (randomImageValue < alternateImagePercentage [i] && i < alternateImageNames.Length)
						{
								originalImageIndex = alternateImageSprite.spriteId;
								alternateImageSprite.SetSprite(alternateImageNames[i]);
								alternateImageIndex = i;
								break;
						}
				}
		}

		protected override void DoAttack()
		{
						// set collider to no trigger
						// set body dynamic... 
						ballCollider.isTrigger = false;
						weaponBody.isKinematic = false;

						// set layer to default :. collision to normal
						gameObject.layer = 0;
						grad.layer = 0;
						base.DoAttack();
		}

		protected override void OnRecycle()
		{
				// Recycling undoes DoAttack, back to trigger, kinematic and layer 16.
				ballCollider.isTrigger = true;
				weaponBody.isKinematic = true;

				gameObject.layer = 16;
				grad.layer = 16;
				base.OnRecycle();


		}
}

/*
 * A spinning playing-card projectile that stops spinning on impact and sticks to what it hits. The
 * static numCardsAttachedToBoss counts cards stuck to boss body parts; it goes up in
 * AttachToObject and down in DestroyWeapon.
 */
using UnityEngine;

public class PokerCardWeaponScript : ProjectileWeaponScript
{
	public static int numCardsAttachedToBoss;
	public float rotationTime = .5f;
	public tk2dSprite alternateImageSprite2;
	public string[] alternateImageNames2;
	public float[] alternateImagePercentage2;
	
	private bool isAttachedToBoss;
	private bool isRotating;
	private bool rotationZ;
	private float rotationTimer;
	private Vector3 spinEuler;
	// Use this for initialization
	public override void InitWeapon (int weaponLevel)
	{
		// 80% of cards spin about z, and 40% of those are first flipped to x = 180; the other 20%
		// spin about x from the starting angles saved in spinEuler.
		base.InitWeapon (weaponLevel);
		isRotating = true;
		if(UnityEngine.Random.value < .80f)
		{
			rotationZ = true;
			if(UnityEngine.Random.value < .40f)
			{
				Vector3 vec = transform.rotation.eulerAngles;
				float rotZ = 180;
				vec.x = rotZ;
				transform.rotation = Quaternion.Euler(vec);
			}
		}
		spinEuler = transform.rotation.eulerAngles;
	}

	protected override void FixedUpdate()
	{
		// Replaces the base FixedUpdate and only records the pose until the card attaches.
		if(!hasAttached)
		{
			lastPosition = transform.position;
			lastRotation = transform.rotation;
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		if(isRotating)
		{
			// The timer wraps every rotationTime seconds and maps to an angle; with rotationTime
			// 0.5 and 0.25 s elapsed, the angle is 180 degrees.
			rotationTimer += Time.deltaTime;
			if(rotationTimer > rotationTime)
			{
				rotationTimer -= rotationTime;
			}
			
			Vector3 vec = rotationZ ? transform.rotation.eulerAngles : spinEuler;
			float rotZ = 360 * rotationTimer/rotationTime;
			if(!rotationZ)
			{
				vec.x = rotZ;
			}
			else
			{
				vec.z = rotZ;
			}
			transform.rotation = Quaternion.Euler(vec);
		}
	}

	protected override void OnCollisionEnter (Collision collision)
	{
		base.OnCollisionEnter (collision);
		isRotating = false;
	}

	protected override void AttachToObject (GameObject parentGO)
	{
		if(!hasAttached && parentGO != null)
		{
			hasAttached = true;
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
			// Moves the card back to the position recorded in the last FixedUpdate before
			// parenting, with physics off so it stays put.
			transform.position = lastPosition;
			transform.parent = parentGO.transform;
			if(parentGO.tag == GHConst.TAG_BODY_PART)
			{
				isAttachedToBoss = true;
				numCardsAttachedToBoss++;
			}
		}
	}

	protected override void SetAlternateImage()
	{
		base.SetAlternateImage ();
		if(alternateImageSprite2 == null || alternateImageNames2 == null || alternateImagePercentage2 == null)
		{
			return;
		}
		
		float randomVal = UnityEngine.Random.value;
		// The percentages act as thresholds checked in order, and the first entry above the roll
		// wins. For example, {0.5, 1} with a roll of 0.7 picks index 1; if no entry is above the
		// roll, the sprite is left unchanged.
		for(int i = 0; i < alternateImagePercentage2.Length; i++)
		{
			if(randomVal < alternateImagePercentage2[i] && i < alternateImageNames2.Length)
			{
				alternateImageSprite2.SetSprite(alternateImageNames2[i]);
				break;
			}
		}
	}

	public override void DestroyWeapon()
	{
		// The flag keeps the counter from dropping twice, or for cards that never attached to the
		// boss.
		if(isAttachedToBoss)
		{
			isAttachedToBoss = false;
			numCardsAttachedToBoss--;
		}
		base.DestroyWeapon();
	}
}

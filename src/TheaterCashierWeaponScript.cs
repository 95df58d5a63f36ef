/*
 * A thrown food weapon. InitWeapon sets it at z = 3 and startScale with velocity watching off, and
 * ThrowWeapon grows it to endScale over one second and starts watching. Once the weapon begins to
 * fall, Update moves it to z = -0.5 once. On a boss hit the current sprite picks the effects:
 * ketchup and pop leave a splash attached to the body part plus a matching burst, and anything
 * else gives only a food burst.
 */
using UnityEngine;

public class TheaterCashierWeaponScript : WeaponScript
{
	public GameObject ketchupRemainsPrefab;
	public GameObject drinkRemainsPrefab;
	public Vector3 startScale;
	public Vector3 endScale;
	public Rigidbody weaponRigidbody;

	public GameObject ketchupPS;
	public GameObject drinkPS;
	public GameObject foodPS;

	bool checkVelocity;
	
	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		Vector3 pos = base.transform.position;
		pos.z = 3;
		base.transform.position = pos;
		base.gameObject.transform.localScale = startScale;
		checkVelocity = false;
	}

	public void ThrowWeapon()
	{
		GHTool.Scale((gameObject), startScale, endScale, 1);
		checkVelocity = true;
	}
	
	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool attacked = base.AttackBoss (bodyPart, position);

		if (attacked)
		{
			tk2dSprite thisSprite = base.gameObject.GetComponent<tk2dSprite>();
			GameObject remains = null;
			// The sprite is compared by id against named sprites, so the weapon's look alone
			// decides which remains it leaves.
			if (thisSprite.spriteId == thisSprite.GetSpriteIdByName("Stage3_Ketchup"))
			{
				remains = ketchupRemainsPrefab;
				CreatePS(ketchupPS, position);
			}
			else if (thisSprite.spriteId == thisSprite.GetSpriteIdByName("Stage3_Pop"))
			{
				remains = drinkRemainsPrefab;
				CreatePS(drinkPS, position);
			} 
			else
			{
				// Other sprites return here, so no splash is created from a null remains prefab.
				CreatePS(foodPS, position);
				return attacked;
			}

			GameObject splash = Singleton<StageController>.instance.CreateManagedPS(remains, position, Quaternion.Euler(Vector3.forward * Random.Range(-360.0f, 360.0f)));
			splash.SetActive(true);
			splash.transform.localScale = Vector3.one * Random.Range(0.3f, 0.6f);
			bodyPart.AttachGameObject(splash);
		}

		return attacked;
	}
	
	void Update()
	{
		if (checkVelocity)
		{
			// A negative y velocity marks the top of the arc. The z move happens only once,
			// because checkVelocity is then cleared.
			if (weaponRigidbody.velocity.y < 0.0f)
			{
				Vector3 position = transform.position;
				position.z = -0.5f;
				transform.position = position;
				checkVelocity = false;
			}
		}
	}
	
	void CreatePS(GameObject PSPrefab, Vector3 position)
	{
		if (PSPrefab != null) 
		{
			Vector3 pos = position;
			pos.z = explosionPSInFrontOfBoss ? -1.0f : pos.z;
			// The prefab is toggled on just for the spawn call and left inactive afterwards.
			PSPrefab.SetActive(true);
			Singleton<StageController>.instance.CreateManagedPS(PSPrefab, pos, Quaternion.identity);
			PSPrefab.SetActive(false);
		}
	}
}

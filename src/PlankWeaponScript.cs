/*
 * A melee plank that breaks apart piece by piece as it deals boss damage, spawning a customized
 * explosion effect each time a piece goes and destroying itself after the last.
 */
using UnityEngine;

public class PlankWeaponScript : MeleeWeaponScript
{
	public GameObject[] pieces;
	public GameObject explosionPS;
	public int hitsPerPiece = 4;
	public BoxCollider wallCollider;

	/// <summary>
	/// pieces must hold at least this many entries; they are disabled from index totalPieces-1 down
	/// to 0.
	/// </summary>
	private int totalPieces = 4;
	private int currentPieces;
	private int hitsLeft;
	private BoxCollider boxCollider;

	protected override void Awake()
	{
		base.Awake();
		boxCollider = GetComponent<BoxCollider>();
		hitsLeft = hitsPerPiece;
		currentPieces = totalPieces;
	}
	
	void Start () {
	
	}

	protected override void SendBossDamage (BodyPart bodyPart, float coinMultiplier, float damageMultiplier, BossActionStateID actionState)
	{
		base.SendBossDamage (bodyPart, coinMultiplier, damageMultiplier, actionState);
		// With hitsPerPiece 4 and four pieces, every fourth hit removes a piece from pieces[3]
		// down to pieces[0], and the twentieth hit destroys the plank.
		hitsLeft--;
		if(hitsLeft <= 0)
		{
			currentPieces--;
			if(currentPieces < 0)
			{
				GameObject explosion = Instantiate(explosionPS, transform.position, Quaternion.identity) as GameObject;
				if(currentCustomization != WeaponCustomizationID.None)
				{
					WeaponCustomizationSprite wpnCustom = explosion.GetComponent<WeaponCustomizationSprite>();
					wpnCustom.SetCustomization(currentCustomization);
				}
				Destroy(gameObject);
			}
			else
			{
				pieces[currentPieces].SetActive(false);
				GameObject explosion = Instantiate(explosionPS, transform.position, Quaternion.identity) as GameObject;
				if(currentCustomization != WeaponCustomizationID.None)
				{
					WeaponCustomizationSprite wpnCustom = explosion.GetComponent<WeaponCustomizationSprite>();
					wpnCustom.SetCustomization(currentCustomization);
				}
				hitsLeft = hitsPerPiece;

				// Each lost piece shortens both the hit collider and the wall collider by 2 units
				// in y.
				Vector3 vec = boxCollider.size;
				vec.y -= 2;
				boxCollider.size = vec;
				wallCollider.size = vec;
			}
		}
	}
}

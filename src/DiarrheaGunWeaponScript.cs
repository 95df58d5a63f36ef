/*
 * Handles a diarrhea projectile whose behaviour depends on whether its sprite is visible. Hidden
 * ones leave a puddle on the bottom wall, and visible ones hit like normal weapons.
 */
using UnityEngine;

public class DiarrheaGunWeaponScript : WeaponScript
{
	public GameObject pooPuddlePrefab;
	public tk2dSprite sprite;
	
	protected override void OnCollisionEnter(Collision collision)
	{
		
		bool isVisible = sprite.gameObject.GetComponent<Renderer>().enabled;
			
		// A hidden projectile hitting any other object does nothing, because the else branch
		// requires visibility.
		if (collision.collider.tag.Equals(GHConst.TAG_WALL) && !isVisible)
		{
			WallScript wallScript = collision.collider.GetComponent<WallScript>();
			if (wallScript != null)
			{
				if (wallScript.wallId == WallID.Bottom)
				{
					Debug.Log("Spawn puddle");
					GameObject puddle = Instantiate(pooPuddlePrefab, transform.position, Quaternion.identity) as GameObject;
					if (puddle != null)
					{
						BoxCollider wallBox = wallScript.gameObject.GetComponent<BoxCollider>();
						// This is the y of the wall's top face (centre plus half height), so the
						// puddle sits on the floor surface.
						float wallTopZ = wallScript.gameObject.transform.position.y + wallBox.extents.y;
						puddle.transform.position = new Vector3(puddle.transform.position.x, wallTopZ, 0.05f);
					}
				}
			}
		}
		
		else if (isVisible)
		{
			base.OnCollisionEnter(collision);
		}
    }
}

/*
 * Arrow projectile that changes its sprites, trail and collider state over its life. Init restores
 * the intact arrow sprites, the trail and trigger mode. Attaching, hitting a boss or hitting a
 * wall hides the trail.
 */
using UnityEngine;

public class ArrowStormWeaponScript : ProjectileWeaponScript
{
	GameObject trail;
	CapsuleCollider arrowCol;
	
	tk2dSprite image;
	public tk2dSprite grad;
	
	void	Start()
	{
		arrowCol = GetComponent<CapsuleCollider>();
		trail = GetComponentInChildren<TrailRenderer>().gameObject;
		
		image = GetComponentInChildren<tk2dSprite>();
	}
	
	void OnTriggerExit(Collider iCollider)
	{
		if (iCollider.tag == GHConst.TAG_WALL)
		{
			// Leaving a wall's trigger volume makes the collider solid, so it collides only once
			// it is clear of that wall.
			arrowCol.isTrigger = false;
		}
	}
	
	public override void	InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		
		if (arrowCol)
		{
			// Reused arrows start as triggers again until they leave a wall.
			arrowCol.isTrigger = true;
		}
		
		if (trail)
		{
			trail.SetActive(true);
		}
		
		GHTool.ChangeSprite(image, "CrossbowArrow1");
		GHTool.ChangeSprite (grad, "CrossbowArrow1_gradient");
		
		ApplyCustomization (currentCustomization);
	}
	
	protected override void AttachToObject(GameObject parentGO) 
	{
		base.AttachToObject(parentGO);
		
		if (trail)
		{
			trail.SetActive(false);
		}
	}
	
	protected override bool	AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		if (trail)
		{
			trail.SetActive(false);
		}
		
		return base.AttackBoss(bodyPart, position);
	}
	
	protected override bool CollideWall(Collider wall, Vector3 position)
	{
		if (trail)
		{
			trail.SetActive(false);
		}
		
		// About 30% of wall hits show the broken arrow, and half of those are mirrored.
		// Customization is reapplied after each sprite change.
		if (Random.value > 0.7)
		{
			GHTool.ChangeSprite(image, "CrossbowArrowBroken");
			GHTool.ChangeSprite (grad, "CrossbowArrowBroken_gradient");	
			
			ApplyCustomization (currentCustomization);
			
			if (Random.value > 0.5f)
			{
				Vector3 newScale = transform.localScale;
				newScale.x *= -1;
				transform.localScale = newScale;
			}
		}
		
		return base.CollideWall(wall, position);
	}
}

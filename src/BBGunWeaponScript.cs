using UnityEngine;

public class BBGunWeaponScript : WeaponScript
{

	public 	Color[]	bbColors;
	
	public	tk2dSprite	bbSprite;

	public override void InitWeapon(int weaponLevel)

	{
		
		//fill custom colours in above weapons based on weaponlevel
		if(weaponLevel > 0)
		{
			bbSprite.color = bbColors[Random.Range(0, bbColors.Length)];
		}
		else
		{
			bbSprite.color = bbColors[Random.Range(0, bbColors.Length/2)];
		}
		base.InitWeapon(weaponLevel);
	}
	
}

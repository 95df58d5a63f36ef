/*
 * Bomb whose initialization nudges its depth by up to ±0.005 and gives it a random tilt of up to
 * 90 degrees; Explode triggers the base explosion.
 */
using UnityEngine;

public class C4WeaponScript : WeaponScript
{
	public float[] chanceToSeverLimbsOnHit = new float[2];
	
	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		Vector3 iPos = transform.position;
		iPos.z += Random.Range(-0.005f, 0.005f);
		transform.position = iPos;
		transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-90f, 90f));
	}
	
	public void Explode()
	{
		DoExplosion();
	}
}

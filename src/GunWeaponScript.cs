/*
 * Gives a fired projectile an optional trail effect that rides on it and an optional bullet hole
 * wherever its hit does damage. The trail is unparented when the projectile is destroyed.
 */
using UnityEngine;

public class GunWeaponScript : WeaponScript 
{
	public GameObject bulletTrailPSPrefab;
    protected GameObject bulletTrailPS;
    public float bulletHoleChance = 1f;

    #region WeaponManager Overrides

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);

		if (this.bulletTrailPSPrefab != null)
		{
			bulletTrailPS = Instantiate(this.bulletTrailPSPrefab, this.transform.position, Quaternion.identity) as GameObject;
			bulletTrailPS.transform.parent = transform;
		}
	}

	public override void DestroyWeapon()
	{
	    if (!this.isDestroyed)
	    {
		    if (this.bulletTrailPS != null)
		    {
		    	// Unparenting the trail first keeps it from being handled as part of the bullet
		    	// during base teardown.
		    	this.bulletTrailPS.transform.parent = null;
            }
        }

        base.DestroyWeapon();
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		bool doDamage = base.AttackBoss(bodyPart, position);
		
		// Random.value is compared to bulletHoleChance, so 0 never leaves a hole and 1 leaves one
		// on almost every damaging hit.
		if (doDamage && Random.value < this.bulletHoleChance)
		{
			bodyPart.AddBulletHole(position);
		}
		
		return doDamage;
	}

    #endregion
}

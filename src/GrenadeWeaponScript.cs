/*
 * Base class for timed grenades. InitWeapon schedules DoExplosion after explosionTime and can add
 * a random spin. DoExplosion cancels the pending call and explodes with the level's prefab and the
 * shared explosion settings. Collisions only play sounds, with a separate speed threshold for each
 * surface type, and never detonate the grenade.
 */
using UnityEngine;

public class GrenadeWeaponScript : WeaponScript {

	public float randomTorqueOnCreationMax;
	public GameObject[] grenadeExplosionPrefabs;
    public float explosionTime = 3f;

    public override void InitWeapon(int weaponLevel)
    {
		base.InitWeapon(weaponLevel);
		
        Invoke("DoExplosion", explosionTime);

        // Spins about z by a random amount within ±randomTorqueOnCreationMax. This is skipped when
        // the maximum is 0 or when there is no Rigidbody.
        if (randomTorqueOnCreationMax != 0)
        {
			Rigidbody rigidBody = GetComponent<Rigidbody>();
			if(rigidBody!= null)
				rigidBody.AddTorque(0, 0, Random.Range(-randomTorqueOnCreationMax, randomTorqueOnCreationMax));
        }
	}

    public override GameObject DoExplosion()
    {
        // Cancelling stops the scheduled call from exploding a second time when this is triggered
        // early.
        CancelInvoke("DoExplosion");

        GameObject prefab = grenadeExplosionPrefabs[weaponLevel];
        return DoExplosion(prefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss, ForceMode.Force);
    }
    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			// Squared speeds are compared against squared thresholds, which avoids a square root.
			if(collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
				AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position, 1);
		}
		else if (collision.gameObject.tag == GHConst.TAG_WALL)
		{
			if(collision.relativeVelocity.sqrMagnitude >= collisionWallVelocitySqr)
				AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1);
		}
		else
		{
			// Surfaces that are neither body parts nor walls reuse the wall sounds, gated by
			// collisionOtherVelocitySqr.
			if(collision.relativeVelocity.sqrMagnitude >= collisionOtherVelocitySqr)
				AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position, 1);
		}
    }
}

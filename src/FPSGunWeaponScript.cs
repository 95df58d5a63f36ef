/*
 * Acts as a bullet that, on arrival, checks a sphere at z = 0 for boss parts, homing chickens and
 * drones. If no boss part takes the hit, it may damage a background interaction object and then
 * hits the wall; otherwise it can force an explosion. Any trail effect rides on the bullet and is
 * unparented before destruction.
 */
using UnityEngine;

public class FPSGunWeaponScript : FPSWeaponScript {

	public GameObject bulletTrailPSPrefab;
	protected GameObject bulletTrailPS;
	
	public bool attackStageBackground = false;
	
	public bool forceExplosionOnBoss = true;
	
	public float bulletHoleChance = 1f;

	#region implemented abstract members of FPSWeaponScript
	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		
		if (bulletTrailPSPrefab != null) {
			bulletTrailPS = Instantiate(bulletTrailPSPrefab, transform.position, Quaternion.identity) as GameObject;
			
			bulletTrailPS.transform.parent = transform;
		}
	}
	
	public override void DestroyWeapon ()
	{
		if (!isDestroyed && bulletTrailPS != null) {
			bulletTrailPS.transform.parent = null;
		}
		
		base.DestroyWeapon ();
	}
	
	protected override void DoAttack ()
	{
		bool hitBoss = false;
	
		Vector3 pos = transform.position;
		// z is flattened so the overlap test is centred at z = 0, whatever the bullet's depth.
		pos.z = 0f;
	
		Collider[] colliders = Physics.OverlapSphere(pos, attackRadius);
		
		// make sure we don't go through a boss
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].tag == GHConst.TAG_BODY_PART) {
				BodyPart bodyPart = colliders[i].GetComponent<BodyPart>();
				
				bool didAttack = AttackBoss(bodyPart, transform.position);
				
				if (!hitBoss && didAttack) {
					hitBoss = true;
				}
			}
			else if (colliders[i].tag == "HomingChicken") {
                HomingWeaponScript htcs = colliders[i].GetComponent<HomingWeaponScript>();
                htcs.DoExplosion();
                // Each chicken shot down also adds duck-hunt objective progress.
                Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objDuckHunt);
            }
            else if (colliders[i].GetComponent<DroneWeaponScript>() != null) {
                colliders[i].GetComponent<DroneWeaponScript>().ShootDown();
            }
		}
	
		if (!hitBoss) {
			RaycastHit hitInfo;
			// Only when no boss was hit and the flag is on, casts along +z for up to 100 units.
			if (attackStageBackground && Physics.Raycast(transform.position, Vector3.forward, out hitInfo, 100f)) {
				if (hitInfo.collider.tag == "FPSInteraction") {
					FPSInteractionScript fpsIS = hitInfo.collider.GetComponent<FPSInteractionScript>();
					if (fpsIS != null) {
						fpsIS.AttackObject(damage[weaponLevel]);
					}
				}
			}
			
			CollideWall(null, transform.position);
		} else if (forceExplosionOnBoss) {
			DoExplosion(null, 
						 explosionForce,
						 explosionTorque,
						 explosionRadius,
						 explosionUpwardMult,
						 transform.position,
						 false,
						 explosionForceMode);
		}
	}
	


	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool didAttackBoss = base.AttackBoss(bodyPart, position);
		
		// Adds a bullet hole with probability bulletHoleChance: 1 always adds one, 0.25 about one
		// hit in four.
		if (didAttackBoss && Random.value < bulletHoleChance) {
			bodyPart.AddBulletHole(position);
		}
		
		return didAttackBoss;
	}
	#endregion
}

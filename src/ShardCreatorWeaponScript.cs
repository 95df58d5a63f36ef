/*
 * Weapon that spawns its configured shard prefabs around itself each time it explodes, then runs
 * the base explosion. Each shard that has a ShardWeaponScript takes this weapon's ID and level and
 * is tinted with shardColor. It is pushed outward by an explosion force centred on this weapon and
 * registered with the WeaponController.
 */
using UnityEngine;

public class ShardCreatorWeaponScript : WeaponScript {
	
	public GameObject[] shardsToCreate;
	public Color shardColor = Color.white;
	public float shardExplosiveForce = 1000.0f;
	public float shardExplosionRadius = 1.0f;
	public float shardExplosionUpwardMult = 1.0f;
	
	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
	{
		CreateShards();
		return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss);
	}

	public virtual GameObject[] CreateShards()
	{
		// Returns null when nothing is configured. Null entries leave null slots in the returned
		// array.
		if(shardsToCreate == null || shardsToCreate.Length == 0) { return null; }

		GameObject[] createdShards = new GameObject[shardsToCreate.Length];
		for(int i = 0; i < shardsToCreate.Length; i++)
		{
			if(shardsToCreate[i] == null) { continue; }

			// Each spawn point is random within shardExplosionRadius in the XY plane, so the
			// explosion force below pushes each shard away from the centre at a different angle.
			Vector3 randPos = transform.position + (Vector3)Random.insideUnitCircle * shardExplosionRadius;
			Quaternion startRot = Quaternion.Euler(Vector3.forward * Random.Range(0.0f, 360.0f));
			GameObject shard = Instantiate(shardsToCreate[i], randPos, startRot) as GameObject;

			ShardWeaponScript weaponScript = shard.GetComponent<ShardWeaponScript>();

			if(weaponScript != null)
			{
				weaponScript.weaponID = weaponID;
				weaponScript.InitWeapon(weaponLevel);
				weaponScript.SetShardColor(shardColor);
				if(weaponScript.rigidbody != null)
				{
					weaponScript.rigidbody.AddExplosionForce(shardExplosiveForce, transform.position, shardExplosionRadius, shardExplosionUpwardMult);
				}
				Singleton<WeaponController>.instance.RegisterWeapon(shard);
			}

			createdShards[i] = shard;
		}

		return createdShards;
	}
}

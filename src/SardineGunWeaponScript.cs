/*
 * Makes a fired sardine explode after explosionTime and flop, with an upward force and spin, at a
 * random time between minFlopTime and maxFlopTime. With defaults, the 3 s explosion comes before
 * the 4 to 4.5 s flop.
 */
using UnityEngine;
public class SardineGunWeaponScript : GunWeaponScript
{
	public float explosionTime = 3;
	public float flopUpForce = 5;
	public float flopSpinForce = 1000;
	
	public float minFlopTime = 4;
	public float maxFlopTime = 4.5f;

	public float randomTorqueOnCreationMax;

	public GameObject[] grenadeExplosionPrefabs;
	private Rigidbody thisRigidbody;
	
	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		Invoke ("DoExplosion", explosionTime);
		float flopTime = Random.Range(minFlopTime, maxFlopTime);
		Invoke ("Flop", flopTime);

		// Random torque about z is added only when randomTorqueOnCreationMax is nonzero, and only
		// then is the rigidbody cached here.
		if(randomTorqueOnCreationMax != 0)
        {
			thisRigidbody = GetComponent<Rigidbody>();
			if(thisRigidbody != null)
			{
				thisRigidbody.AddTorque(0, 0, Random.Range(-randomTorqueOnCreationMax, randomTorqueOnCreationMax));
			}
		}
	}
	
	public override GameObject DoExplosion()
	{
		//cancel future explosions
		CancelInvoke("DoExplosion");
		// Cancelling the scheduled call means an explosion triggered early does not run again at
		// explosionTime. The prefab is chosen per weapon level.
		GameObject explosionPrefab = grenadeExplosionPrefabs[weaponLevel];
		return DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss, ForceMode.Force);
	}
	
	public void Flop()
	{
		// Fetched lazily because InitWeapon caches the rigidbody only when creation torque is set.
		if(thisRigidbody == null)
			thisRigidbody = GetComponent<Rigidbody>();
		
		if(thisRigidbody!=null)
		{
			Debug.Log ("Flop");
			thisRigidbody.AddForce(Vector3.up * flopUpForce);
			thisRigidbody.AddTorque(Vector3.forward * flopSpinForce);
		}
	}
}

/*
 * A weapon that grows from startScale to endScale over one second when initialised. On each
 * successful boss hit it leaves a randomly chosen, randomly rotated ink splash, scaled 0.3–0.6,
 * stuck to the struck body part, plus an ink particle burst.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapTitansMonsterWeaponScript : WeaponScript
{
	public List<GameObject> inkPrefabs;
	public Vector3 startScale;
	public Vector3 endScale;

	public GameObject inkPS;
	
	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		GHTool.Scale((gameObject), startScale, endScale, 1);
	}
	
	protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
	{
		bool attacked = base.AttackBoss (bodyPart, position);
		
		if (attacked)
		{
			// The integer Random.Range excludes the count, so i is a valid index whenever
			// inkPrefabs is non-empty.
			int i = Random.Range(0, inkPrefabs.Count);
			GameObject splash = Singleton<StageController>.instance.CreateManagedPS(inkPrefabs[i], position, Quaternion.Euler(Vector3.forward * Random.Range(-360.0f, 360.0f)));
			splash.SetActive(true);
			splash.transform.localScale = Vector3.one * Random.Range(0.3f, 0.6f);
			bodyPart.AttachGameObject(splash);
			
			CreatePS(inkPS, position);
		}
		
		return attacked;
	}
	
	void CreatePS(GameObject PSPrefab, Vector3 position)
	{
		if (PSPrefab != null) 
		{
			Vector3 pos = position;
			// When the inherited explosionPSInFrontOfBoss flag is set, the effect is pulled to z =
			// -1.
			pos.z = explosionPSInFrontOfBoss ? -1.0f : pos.z;
			// The prefab is switched on only around the CreateManagedPS call and left inactive
			// between hits.
			PSPrefab.SetActive(true);
			Singleton<StageController>.instance.CreateManagedPS(PSPrefab, pos, Quaternion.identity);
			PSPrefab.SetActive(false);
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The coworkers of stage 1: every so often one of them throws office junk at the head of the player's
/// boss.
/// </summary>
public class Stage1CoworkerFeature : MonoBehaviour
{
	public GameObject[] thrownWeaponPrefabs;
	public Transform[] throwPositions;
	public float minThrowWait = 6f;
	public float maxThrowWait = 12f;

	/// <summary>
	/// Speed towards the boss's head, plus an upward part so the junk flies in an arc.
	/// </summary>
	public float throwSpeed = 12f;
	public float throwLift = 6f;

	private bool allowThrowing = true;

	private void OnEnable()
	{
		// Restarted rather than doubled when only the component was switched off and on.
		StopCoroutine("ThrowPeriodically");
		StartCoroutine("ThrowPeriodically");
	}

	public void ToggleAllowThrowing(bool allow)
	{
		allowThrowing = allow;
	}

	private IEnumerator ThrowPeriodically()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(minThrowWait, maxThrowWait));
			if (allowThrowing)
			{
				ThrowAtBoss();
			}
		}
	}

	private void ThrowAtBoss()
	{
		if (thrownWeaponPrefabs == null || thrownWeaponPrefabs.Length == 0 || throwPositions == null || throwPositions.Length == 0)
		{
			return;
		}
		BossScript boss = Singleton<BossController>.instance.GetLocalBoss();
		if (boss == null || boss.bossDead || boss.head == null)
		{
			return;
		}
		GameObject prefab = thrownWeaponPrefabs[Random.Range(0, thrownWeaponPrefabs.Length)];
		Transform from = throwPositions[Random.Range(0, throwPositions.Length)];
		if (prefab == null || from == null)
		{
			return;
		}

		GameObject thrown = Instantiate(prefab, from.position, Quaternion.identity) as GameObject;
		WeaponScript weapon = thrown.GetComponent<WeaponScript>();
		if (weapon != null)
		{
			weapon.InitWeapon();
			Singleton<WeaponController>.instance.RegisterWeapon(thrown);
		}

		Rigidbody body = thrown.GetComponent<Rigidbody>();
		if (body != null)
		{
			Vector3 direction = boss.head.transform.position - from.position;
			direction.z = 0f;
			body.velocity = direction.normalized * throwSpeed + Vector3.up * throwLift;
		}
	}
}

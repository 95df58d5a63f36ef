using UnityEngine;

/// <summary>
/// The breakable bubble of a boss shield. Once the hits on it add up to shieldHealth it bursts, which
/// also ends the boss's defence.
/// </summary>
public class SheildSphereCollisionProxy : MonoBehaviour
{
	/// <summary>
	/// Damage the shield takes before it breaks: about three seconds of a basic weapon's damage.
	/// </summary>
	public float shieldHealth = 40f;

	public GameObject hitPSPrefab;
	public GameObject breakPSPrefab;

	private float damageTaken;
	private bool broken;

	public void DamageShield(float amount, Vector3 position)
	{
		if (broken)
		{
			return;
		}
		damageTaken += amount;
		if (hitPSPrefab != null)
		{
			Singleton<StageController>.instance.CreateManagedPS(hitPSPrefab, position, Quaternion.identity);
		}
		if (damageTaken >= shieldHealth)
		{
			BreakShield();
		}
	}

	private void BreakShield()
	{
		broken = true;
		if (breakPSPrefab != null)
		{
			Singleton<StageController>.instance.CreateManagedPS(breakPSPrefab, transform.position, Quaternion.identity);
		}
		BodyPartShield shieldPart = GetComponentInParent<BodyPartShield>();
		Destroy(shieldPart != null ? shieldPart.gameObject : gameObject);
	}
}

using UnityEngine;

/// <summary>
/// Stage prop behind the boss that first-person guns can shoot (tagged "FPSInteraction"); it breaks
/// when its health is gone.
/// </summary>
public class FPSInteractionScript : MonoBehaviour
{
	public float health = 10f;
	public GameObject hitPrefab;
	public AudioClip hitSound;
	public GameObject breakPrefab;
	public AudioClip breakSound;

	public bool isBroken { get; private set; }

	private float currentHealth;

	void Awake()
	{
		currentHealth = health;
	}

	public void AttackObject(float damage)
	{
		if (isBroken)
		{
			return;
		}

		currentHealth -= damage;
		if (currentHealth > 0f)
		{
			ShowEffect(hitPrefab, hitSound);
			return;
		}

		isBroken = true;
		ShowEffect(breakPrefab, breakSound);
		gameObject.SetActive(false);
	}

	private void ShowEffect(GameObject prefab, AudioClip sound)
	{
		if (prefab != null)
		{
			Singleton<StageController>.instance.CreateManagedPS(prefab, transform.position, Quaternion.identity);
		}
		if (sound != null)
		{
			AudioController.instance.PlaySound(sound, transform.position);
		}
	}
}

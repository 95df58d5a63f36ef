using UnityEngine;

/// <summary>
/// Something an explosion can set off: after detonationDelay it goes off, as the weapon on the same
/// object if there is one, otherwise with its own effect.
/// </summary>
public class DetonatableObject : MonoBehaviour
{
	public float detonationDelay = 0.2f;
	public GameObject detonationPrefab;
	public AudioClip detonationSound;

	protected bool isDetonating;

	/// <summary>
	/// A pooled object forgets a pending detonation when it goes back to its pool.
	/// </summary>
	protected virtual void Awake()
	{
		RecycleObject recycleObject = GetComponent<RecycleObject>();
		if (recycleObject != null)
		{
			recycleObject.callback += RecycleHandler;
		}
	}

	public virtual void Detonate(WeaponScript detonater)
	{
		if (isDetonating)
		{
			return;
		}
		isDetonating = true;

		if (detonationDelay > 0f)
		{
			Invoke("DetonateNow", detonationDelay);
		}
		else
		{
			DetonateNow();
		}
	}

	protected virtual void DetonateNow()
	{
		isDetonating = false;

		WeaponScript weapon = GetComponent<WeaponScript>();
		if (weapon != null && !weapon.isDestroyed)
		{
			// A weapon explodes with its own settings and decides itself whether it survives.
			weapon.DoExplosion();
			return;
		}

		if (detonationPrefab != null)
		{
			Singleton<StageController>.instance.CreateManagedPS(detonationPrefab, transform.position, Quaternion.identity);
		}
		if (detonationSound != null)
		{
			AudioController.instance.PlaySound(detonationSound, transform.position);
		}

		RecycleObject recycleObject = GetComponent<RecycleObject>();
		if (recycleObject != null)
		{
			recycleObject.Recycle();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected virtual void RecycleHandler(RecycleObject recycleObj)
	{
		CancelInvoke("DetonateNow");
		isDetonating = false;
	}
}

using UnityEngine;
using System;

/// <summary>
/// Lets an object be pooled instead of destroyed: Recycle hides it and hands it to callback (its
/// owner queues it), Get brings it back at a new place, a projectile re-armed.
/// </summary>
public class RecycleObject : MonoBehaviour
{
	/// <summary>
	/// Everyone told when the object is recycled: the owner's pool and any helper on the object.
	/// </summary>
	public Action<RecycleObject> callback;

	public bool isRecycled { get; private set; }

	/// <summary>
	/// Adds the owner's handler; handlers that other components added on Awake stay.
	/// </summary>
	public void Init(Action<RecycleObject> recycleCallback)
	{
		if (recycleCallback != null)
		{
			callback -= recycleCallback;
			callback += recycleCallback;
		}
	}

	/// <summary>
	/// Recycles now, or after delay seconds; calling it again restarts the wait.
	/// </summary>
	public void Recycle(float delay = 0f)
	{
		CancelInvoke("RecycleNow");
		if (isRecycled)
		{
			return;
		}

		if (delay > 0f)
		{
			Invoke("RecycleNow", delay);
		}
		else
		{
			RecycleNow();
		}
	}

	public GameObject Get(Vector3 position, Quaternion rotation)
	{
		CancelInvoke("RecycleNow");
		isRecycled = false;

		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActive(true);
		ProjectileWeaponScript projectile = GetComponent<ProjectileWeaponScript>();
		if (projectile != null)
		{
			projectile.Reset();
		}
		return gameObject;
	}

	private void RecycleNow()
	{
		if (isRecycled)
		{
			return;
		}
		isRecycled = true;
		gameObject.SetActive(false);

		if (callback != null)
		{
			callback(this);
		}
	}
}

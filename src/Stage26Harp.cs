using UnityEngine;
using System;

/// <summary>
/// The harp of stage 26, shown where a lit smoke was touched. It plays its tune when it appears and
/// goes away again after showTime seconds, telling onDespawn so the next smoke can come.
/// </summary>
public class Stage26Harp : MonoBehaviour
{
	public Action onDespawn;
	public float showTime = 8f;
	public AudioClip harpSound;

	private void OnEnable()
	{
		if (harpSound != null)
		{
			AudioController.instance.PlaySound(harpSound, transform.position);
		}
		CancelInvoke("Despawn");
		Invoke("Despawn", showTime);
	}

	private void Despawn()
	{
		gameObject.SetActive(false);
		if (onDespawn != null)
		{
			onDespawn();
		}
	}
}

using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after it comes alive.
/// </summary>
public class AutoDestroyObject : MonoBehaviour
{
	public float destroyTime = 5f;

	private float elapsed;

	private void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= destroyTime)
		{
			Destroy(gameObject);
		}
	}
}

using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after the time was last set; zero or less keeps it, so a
/// prefab can carry the component idle (a fireball's trail).
/// </summary>
public class destroyThisTimed : MonoBehaviour
{
	[SerializeField]
	private float timeToDestroy;

	private float elapsed;

	public float destroyTime
	{
		get
		{
			return timeToDestroy;
		}
		set
		{
			timeToDestroy = value;
			elapsed = 0f;
		}
	}

	private void Update()
	{
		if (timeToDestroy <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= timeToDestroy)
		{
			Destroy(gameObject);
		}
	}
}

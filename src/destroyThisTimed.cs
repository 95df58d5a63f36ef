using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after the time was last set. A time of zero or less
/// keeps the object, so a prefab can carry the component idle (a fireball's trail) until its owner
/// lets go of the object and sets how long it may linger.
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

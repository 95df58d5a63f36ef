using UnityEngine;

/// <summary>
/// Keeps its object at the same offset from a target transform (on the axes chosen), e.g. the revive
/// effect under the boss's head. Following stops when the target goes.
/// </summary>
public class FollowTransformScript : MonoBehaviour
{
	public Transform target;
	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;

	private Vector3 offset;
	private bool hasOffset;

	public void SetFollowTransform(Transform t)
	{
		target = t;
		hasOffset = false;
		TakeOffset();
	}

	private void Start()
	{
		TakeOffset();
	}

	private void TakeOffset()
	{
		if (target != null && !hasOffset)
		{
			offset = transform.position - target.position;
			hasOffset = true;
		}
	}

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 wanted = target.position + offset;
		Vector3 position = transform.position;
		if (followX)
		{
			position.x = wanted.x;
		}
		if (followY)
		{
			position.y = wanted.y;
		}
		if (followZ)
		{
			position.z = wanted.z;
		}
		transform.position = position;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A flat part of the stage (a wall, the floor) that splats stick to. It takes a splat only when the
/// splat lies over it, and keeps at most maxSplatters: the oldest goes when a new one comes.
/// </summary>
public class StageSplatterArea : MonoBehaviour
{
	/// <summary>
	/// Size of the area in its own x and y, centred on it; used when it has no collider to give it.
	/// </summary>
	public Vector2 areaSize = new Vector2(1f, 1f);
	public int maxSplatters = 20;

	/// <summary>
	/// How far in front of the area an adjusted splat is laid, so it is drawn over it.
	/// </summary>
	public float splatterDepth = 0.01f;

	private Queue<GameObject> splatters = new Queue<GameObject>();

	public GameObject CreateSplatterObject(GameObject prefab, Vector3 position, Quaternion rotation, bool adjust)
	{
		if (prefab == null || !ContainsPoint(position))
		{
			return null;
		}
		GameObject splatter = Instantiate(prefab, position, rotation) as GameObject;
		AddSplatter(splatter, adjust);
		return splatter;
	}

	public bool AttachSplatterObject(GameObject go, bool adjust)
	{
		if (go == null || !ContainsPoint(go.transform.position))
		{
			return false;
		}
		AddSplatter(go, adjust);
		return true;
	}

	/// <summary>
	/// With adjust, the splat is laid flat just in front of the area.
	/// </summary>
	private void AddSplatter(GameObject splatter, bool adjust)
	{
		if (adjust)
		{
			Vector3 position = splatter.transform.position;
			position.z = transform.position.z - splatterDepth;
			splatter.transform.position = position;
			splatter.transform.rotation = Quaternion.Euler(0f, 0f, splatter.transform.eulerAngles.z);
		}
		splatter.transform.parent = transform;

		splatters.Enqueue(splatter);
		while (splatters.Count > maxSplatters)
		{
			GameObject oldest = splatters.Dequeue();
			if (oldest != null)
			{
				Destroy(oldest);
			}
		}
	}

	/// <summary>
	/// Whether a point is over the area, seen from the camera (depth is ignored).
	/// </summary>
	private bool ContainsPoint(Vector3 point)
	{
		Collider areaCollider = GetComponent<Collider>();
		if (areaCollider != null)
		{
			Bounds bounds = areaCollider.bounds;
			point.z = bounds.center.z;
			return bounds.Contains(point);
		}
		Vector3 local = transform.InverseTransformPoint(point);
		return Mathf.Abs(local.x) <= areaSize.x * 0.5f && Mathf.Abs(local.y) <= areaSize.y * 0.5f;
	}
}

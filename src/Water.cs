using UnityEngine;

/// <summary>
/// A 2D water surface: a row of nodes that bob on springs and pass their motion on to their neighbours,
/// so a splash runs out as waves.
/// </summary>
public class Water : MonoBehaviour
{
	/// <summary>
	/// Left end of the surface and its width, in the object's local x.
	/// </summary>
	public float left = -10f;
	public float width = 20f;
	public float meshTopOffset = 0f;
	public int nodeCount = 40;

	/// <summary>
	/// Per physics step: pull back to rest, loss of speed, and share passed to each neighbour.
	/// </summary>
	public float springConstant = 0.02f;
	public float damping = 0.04f;
	public float spread = 0.05f;

	public LineRenderer surfaceLine;

	private float[] heights;
	private float[] speeds;
	private float[] leftDeltas;
	private float[] rightDeltas;

	private void Awake()
	{
		if (nodeCount < 2)
		{
			nodeCount = 2;
		}
		heights = new float[nodeCount];
		speeds = new float[nodeCount];
		leftDeltas = new float[nodeCount];
		rightDeltas = new float[nodeCount];
		if (surfaceLine != null)
		{
			surfaceLine.SetVertexCount(nodeCount);
		}
		PlaceDetectors();
		DrawSurface();
	}

	/// <summary>
	/// Pushes the surface node nearest xpos (world x) with the given speed; a splash outside the
	/// surface does nothing.
	/// </summary>
	public void Splash(float xpos, float velocity)
	{
		if (speeds == null)
		{
			return;
		}
		float localX = transform.InverseTransformPoint(new Vector3(xpos, transform.position.y, transform.position.z)).x;
		if (localX < left || localX > left + width)
		{
			return;
		}
		int node = Mathf.RoundToInt((localX - left) / width * (nodeCount - 1));
		speeds[node] += velocity;
	}

	public void SetTopOffset(float offset)
	{
		meshTopOffset = offset;
		PlaceDetectors();
		DrawSurface();
	}

	private void FixedUpdate()
	{
		if (heights == null)
		{
			return;
		}
		for (int i = 0; i < nodeCount; i++)
		{
			float acceleration = -springConstant * heights[i] - damping * speeds[i];
			speeds[i] += acceleration;
			heights[i] += speeds[i];
		}

		// A few passes let a wave travel several nodes a step.
		for (int pass = 0; pass < 8; pass++)
		{
			for (int i = 0; i < nodeCount; i++)
			{
				if (i > 0)
				{
					leftDeltas[i] = spread * (heights[i] - heights[i - 1]);
					speeds[i - 1] += leftDeltas[i];
				}
				if (i < nodeCount - 1)
				{
					rightDeltas[i] = spread * (heights[i] - heights[i + 1]);
					speeds[i + 1] += rightDeltas[i];
				}
			}
			for (int i = 0; i < nodeCount; i++)
			{
				if (i > 0)
				{
					heights[i - 1] += leftDeltas[i];
				}
				if (i < nodeCount - 1)
				{
					heights[i + 1] += rightDeltas[i];
				}
			}
		}
	}

	private void LateUpdate()
	{
		DrawSurface();
	}

	private void DrawSurface()
	{
		if (surfaceLine == null || heights == null)
		{
			return;
		}
		float step = width / (nodeCount - 1);
		for (int i = 0; i < nodeCount; i++)
		{
			Vector3 local = new Vector3(left + i * step, meshTopOffset + heights[i], 0f);
			surfaceLine.SetPosition(i, transform.TransformPoint(local));
		}
	}

	private void PlaceDetectors()
	{
		foreach (WaterDetector detector in GetComponentsInChildren<WaterDetector>())
		{
			if (detector.transform.parent != transform)
			{
				continue;
			}
			Vector3 position = detector.transform.localPosition;
			position.y = meshTopOffset;
			detector.transform.localPosition = position;
		}
	}
}

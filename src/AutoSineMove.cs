using UnityEngine;

/// <summary>
/// Sways its object about where it started, by up to amplitude, once every period seconds.
/// </summary>
public class AutoSineMove : MonoBehaviour
{
	public Vector3 amplitude = new Vector3(0f, 0.25f, 0f);
	public float period = 1f;

	private Vector3 startLocalPosition;
	private float elapsed;

	private void Awake()
	{
		startLocalPosition = transform.localPosition;
	}

	private void Update()
	{
		if (period <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		transform.localPosition = startLocalPosition + amplitude * Mathf.Sin(elapsed * 2f * Mathf.PI / period);
	}

	public void Reset()
	{
		elapsed = 0f;
		transform.localPosition = startLocalPosition;
	}
}

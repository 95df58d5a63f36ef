using UnityEngine;

/// <summary>
/// The camera that draws the first-person weapons over the stage; their managers map touches
/// through it and place the weapon relative to it.
/// </summary>
public class FPSCamera : Singleton<FPSCamera>
{
	public Camera camera;

	public Vector3 cameraPos
	{
		get { return (camera != null) ? camera.transform.position : transform.position; }
	}

	protected override void Awake()
	{
		base.Awake();
		if (camera == null)
		{
			camera = GetComponent<Camera>();
		}
	}
}

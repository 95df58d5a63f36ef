using UnityEngine;

/// <summary>
/// Spins its object by degreesPerSecond (local Euler angles) while enabled.
/// </summary>
public class AutoSpinScript : MonoBehaviour
{
	public Vector3 degreesPerSecond = new Vector3(0f, 0f, 360f);

	private void Update()
	{
		transform.Rotate(degreesPerSecond * Time.deltaTime);
	}
}

/*
 * Turns its object each frame at degreesPerSecond, by default one Z turn a second.
 */
using UnityEngine;

public class AutoSpinScript : MonoBehaviour
{
	public Vector3 degreesPerSecond = new Vector3(0f, 0f, 360f);

	private void Update()
	{
		transform.Rotate(degreesPerSecond * Time.deltaTime);
	}
}

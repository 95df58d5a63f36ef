/*
 * Sways the object up to 6° in z and 0.3 units in x and y using sines of Time.time.
 */
using UnityEngine;

public class SpaceScript : MonoBehaviour {
	private void Start() {
	}

	private void Update() {
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Sin(Time.time * 0.5f) * 6));
		transform.localPosition = new Vector3(Mathf.Sin(Time.time * 0.3f) * 0.3f, Mathf.Sin(Time.time * 0.4f) * 0.3f, 0f);
	}
}

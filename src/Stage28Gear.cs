/*
 * Spins the object endlessly about its local z axis, one full turn per fullSpinTime, in the
 * direction picked by spinClockwise.
 */
using UnityEngine;

public class Stage28Gear : MonoBehaviour {
public bool spinClockwise = true;
public float fullSpinTime = 2f;
	// Use this for initialization
	void Start () {
		Vector3 spinAngle = spinClockwise ? Vector3.back : Vector3.forward;
		LeanTween.rotateAroundLocal(gameObject, spinAngle, 360, fullSpinTime).setLoopClamp();
	}
}

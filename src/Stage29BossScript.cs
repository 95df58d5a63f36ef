using UnityEngine;

public class Stage29BossScript : MonoBehaviour {
public GameObject head;
public GameObject body;
public GameObject rightHand, leftHand;
public GameObject rightFoot, leftFoot;
public float holdForce;
public float gravity;
	// Use this for initialization
	void Start () {
	
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () {
		// Every physics step: an upward force, then a downward acceleration that does not depend on mass.
		head.GetComponent<Rigidbody>().AddForce(Vector3.up * holdForce, ForceMode.Force);
		head.GetComponent<Rigidbody>().AddForce(Vector3.down * gravity, ForceMode.Acceleration);
	}
}

/*
 * Splashes the parent Water at this x position whenever a non-wall rigidbody enters.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour {
	void OnTriggerEnter(Collider Hit)
	{
		if (Hit.GetComponent<Rigidbody>() != null && !Hit.tag.Equals (GHConst.TAG_WALL))
		{
			transform.parent.GetComponent<Water>().Splash(transform.position.x, 0.15f);
		}
	}
}

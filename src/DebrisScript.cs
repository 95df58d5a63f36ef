using UnityEngine;

/// <summary>
/// Flies a background rock outward from the origin, growing as it goes, then restarts with new
/// random values.
/// </summary>
public class DebrisScript : MonoBehaviour {
	public GameObject rock;
	
	private float meteorTime; //Time the current meteor has been flying
	private float totalTime; //How long it'll take the current meteor to travel
	
	private float distance; //How far away the impact point is
	
	private float val;
	
	private float rockScale;
	private float rockSpin;

	private float delayStart;
	private float travelAngle;

	private bool firstStart = true;

	private void Start() {
		rock.SetActive(false);
		ResetMeteorValues();
		// A 2 to 4 second delay keeps several debris objects from starting together.
		delayStart = Random.Range(2f, 4f);
	}
	
	private void Update() {
		if (delayStart <= 0f) {
			if (firstStart) {
				rock.SetActive(true);
				firstStart = false;
			}

			//Yay physics!
			val = Mathf.Lerp(0f, distance, ((meteorTime * meteorTime * meteorTime) / totalTime));
			meteorTime += Time.deltaTime;
			
			// z moves from 0 toward -0.05 as the rock nears its end.
			rock.transform.localPosition = new Vector3(0f, val, -(val/distance)/20f);
			rock.transform.localScale = new Vector3(val * rockScale, val * rockScale, 0f);
			rock.transform.Rotate(0f, 0f, rockSpin);
			
			// Lerp clamps, so val reaches distance exactly and this test ends every flight.
			if (val >= distance) {
				ResetMeteorValues();
			}
		} else {
			delayStart -= Time.deltaTime;
		}
	}
	
	private void ResetMeteorValues() {
		val = 0f;
		meteorTime = 0f; //Reset meteorTime for the new meteor
		distance = Random.Range(10f, 20f);
		totalTime = Random.Range(2f, 4f);
		// Tilts the flight path 40 to 130 degrees either side.
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Random.Range(40,130) * (Random.Range(0f, 1f) < 0.5f ? -1f : 1f)));
		rockScale = Random.Range(0.02f, 0.5f);
		rockSpin = Random.Range(-10,10);
	}
}

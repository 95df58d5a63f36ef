/*
 * Makes one random coin area touchable for 3 seconds at random intervals and spawns a shine at its
 * center; a touch then drops 3 coins at the touch point and disables every area.
 */
using UnityEngine;
using System.Collections;

public class RandomCoinScript : MonoBehaviour
{
	public BoxCollider[] coinAreas;
	public float minTimeBetween;
	public float maxTimeBetween;
	public GameObject shinePS;

	private float totalTime;
	private float currentTime;

	private TouchableObject toucher;

	void Awake ()
	{
		// Drawn in Awake, so the first shine waits a full random interval.
		totalTime = Random.Range (minTimeBetween, maxTimeBetween);
		currentTime = totalTime;
	}

	// Use this for initialization
	void Start ()
	{
		toucher = GetComponent<TouchableObject> ();
		if (toucher) {
			toucher.touchEventDelegate += Touched;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		currentTime -= Time.deltaTime;
		// The interval is redrawn after each shine, so every gap is independent.
		if (currentTime <= 0) {
			StartCoroutine ("PlayShine");

			totalTime = Random.Range (minTimeBetween, maxTimeBetween);
			currentTime = totalTime;
		}
	}

	void Destroy ()
	{
		StopCoroutine ("PlayShine");
		if (toucher) {
			toucher.touchEventDelegate -= Touched;
		}
	}

	public void Touched (int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if (iTouchType == TouchType.TOUCH_BEGIN) {
			Singleton<StageController>.instance.DropCoins (3, iPosition);
			// All areas are disabled, which also ends any other open shine early.
			for (int i = 0; i < coinAreas.Length; i++) {
				coinAreas [i].enabled = false;
			}
		}
	}

	public IEnumerator PlayShine ()
	{
		int lArea = Random.Range (0, coinAreas.Length);
		// BoxCollider.center is in local space and is converted to a world spawn point.
		Vector3 lShinePoint = coinAreas [lArea].transform.TransformPoint (coinAreas [lArea].center);
		coinAreas [lArea].enabled = true;
		GameObject shineGO = Instantiate (shinePS, lShinePoint, Quaternion.identity) as GameObject;
		yield return new WaitForSeconds (3.0f);
		coinAreas [lArea].enabled = false;
	}
}

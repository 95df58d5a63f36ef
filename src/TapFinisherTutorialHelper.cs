/*
 * Swaps the finger-up and finger-down objects every switchTime seconds to animate a tap.
 */
using UnityEngine;

public class TapFinisherTutorialHelper : MonoBehaviour
{
	public GameObject fingerUp;

	public GameObject fingerDown;

	private float switchTimer;

	public float switchTime = 0.3f;

	/// <summary>
	/// Both objects keep their scene state until the first swap, which shows the down finger.
	/// </summary>
	private bool fingerIsUp = true;

	private void Awake()
	{
		switchTimer = switchTime;
	}

	private void Update()
	{
		switchTimer -= Time.deltaTime;
		if (switchTimer <= 0f)
		{
			switchTimer = switchTime;
			fingerIsUp = !fingerIsUp;
			fingerUp.SetActive(fingerIsUp);
			fingerDown.SetActive(!fingerIsUp);
		}
	}
}

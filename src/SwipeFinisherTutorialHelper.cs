/*
 * Loops a tutorial finger swipe every 1.1 seconds, easing the finger out toward endPos.
 */
using UnityEngine;

public class SwipeFinisherTutorialHelper : MonoBehaviour
{
	public GameObject finger;

	public Transform startPos;

	public Transform endPos;

	private float swipeTimer;

	private Vector3 difference;

	private float swipeTime = 0.55f;

	private void Start()
	{
		difference = endPos.transform.localPosition - startPos.transform.localPosition;
		swipeTimer = 0f - swipeTime;
	}

	private void Update()
	{
		swipeTimer += Time.deltaTime;
		if (swipeTimer > swipeTime)
		{
			swipeTimer = 0f - swipeTime;
		}
		float progress = swipeTimer / swipeTime;
		progress *= progress;
		progress += 1f;
		progress *= 0.5f;
		// With t = swipeTimer / swipeTime in -1..1, progress is t - t²/2 + 0.5. That is -1 at t =
		// -1 (one offset behind start), 0.5 at t = 0, and 1 at t = 1, where the finger slows to a
		// stop on endPos.
		progress = swipeTimer / swipeTime - progress;
		progress += 1f;
		finger.transform.localPosition = startPos.transform.localPosition + progress * difference;
	}
}

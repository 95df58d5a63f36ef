/*
 * Sends the submarine across the screen every 45 to 60 seconds, alternating sides and flipping the
 * sprite to face the direction of travel.
 */
using UnityEngine;
using System.Collections;

public class SubmarineScript : MonoBehaviour
{
	public tk2dSprite subSprite;
	private bool onRightSide = true;

	private Vector3 LEFT_SIDE = new Vector3 (-11.0f, -0.5f, 0.16f);
	private Vector3 RIGHT_SIDE = new Vector3 (11.0f, -0.5f, 0.16f);

	// Use this for initialization
	void Start ()
	{
		StartCoroutine ("MoveSubmarineAcrossScreen");
	}

	IEnumerator MoveSubmarineAcrossScreen ()
	{
		while (true) {
			// The wait is at least as long as the 45-second move, so a new crossing starts only
			// after the previous one ends.
			yield return new WaitForSeconds (Random.Range (45f, 60f));
			if (onRightSide) {
				subSprite.FlipX = false;
				GHTool.MoveTo (gameObject, LEFT_SIDE, 45f);
				onRightSide = false;
			} else {
				subSprite.FlipX = true;
				GHTool.MoveTo (gameObject, RIGHT_SIDE, 45f);
				onRightSide = true;
			}
		}
	}
}

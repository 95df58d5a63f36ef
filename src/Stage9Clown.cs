/*
 * Animates a clown built from separate sprites. MakeClownMove sets the shared clownAllowedToMove
 * flag and starts one of three looping coroutines, and StopClownMove clears the flag so each loop
 * ends at its next check. Each motion reads a part's current local pose, works out the offset to a
 * target, and interpolates linearly by elapsed time over a fixed duration. MakeClownLaugh runs a
 * separate one-shot coroutine that shows the smile, plays a laugh, bobs the head and then restores
 * the head, eyes and smile.
 */
using System;
using System.Collections;
using UnityEngine;

public class Stage9Clown : MonoBehaviour
{
	public tk2dSprite clownBody;

	public tk2dSprite clownHead;

	public tk2dSprite clownEyes;

	public tk2dSprite clownLeftFoot;

	public tk2dSprite clownRightFoot;

	public tk2dSprite clownArm;

	public tk2dSprite clownKnife;

	public tk2dSprite clownSmile;

	public GameObject clownHeadContainer;

	/// <summary>
	/// The coroutines read this flag rather than being stopped by handle, so a stop takes effect
	/// only when each loop next checks it.
	/// </summary>
	private bool clownAllowedToMove;

	private void Start()
	{
		clownKnife.gameObject.SetActive(false);
		clownSmile.gameObject.SetActive(false);
	}

	public void MakeClownMove()
	{
		clownAllowedToMove = true;
		// A single draw picks the motion: below 0.4 gives Wiggle (40%), 0.4 up to 0.65 gives
		// SpinHead (25%), and anything higher gives ShiftyKnifeMove (35%). For example, 0.5 starts
		// SpinHead.
		float randomValue = UnityEngine.Random.value;
		if (randomValue < 0.4f)
		{
			StartCoroutine(Wiggle());
		}
		else if (randomValue < 0.65f)
		{
			StartCoroutine(SpinHead());
		}
		else
		{
			StartCoroutine(ShiftyKnifeMove());
		}
	}

	protected IEnumerator ShiftyKnifeMove()
	{
		// This is the eyes' rest position, the same one DoClownLaugh restores; the eyes swing from
		// it to x 0.1 and then to x -0.06.
		Vector3 eyesPosition = new Vector3(0f, 0f, -0.01f);
		float moveRight = 0.1f;
		float moveLeft = -0.06f;
		while (clownAllowedToMove)
		{
			clownKnife.gameObject.SetActive(true);
			clownKnife.color = Color.white;
			float eyeShiftTime = 0.8f;
			float eyeShiftTimer = 0f;
			Vector3 startPosition = clownEyes.transform.localPosition;
			Vector3 eyeShiftMovement = eyesPosition + moveRight * Vector3.right - startPosition;
			while (clownAllowedToMove && eyeShiftTimer < eyeShiftTime)
			{
				eyeShiftTimer += Time.deltaTime;
				float percent = eyeShiftTimer / eyeShiftTime;
				clownEyes.transform.localPosition = startPosition + percent * eyeShiftMovement;
				yield return null;
			}
			yield return new WaitForSeconds(0.45f);
			eyeShiftTimer = 0f;
			startPosition = clownEyes.transform.localPosition;
			eyeShiftMovement = eyesPosition + moveLeft * Vector3.right - startPosition;
			while (clownAllowedToMove && eyeShiftTimer < eyeShiftTime)
			{
				eyeShiftTimer += Time.deltaTime;
				float percent = eyeShiftTimer / eyeShiftTime;
				clownEyes.transform.localPosition = startPosition + percent * eyeShiftMovement;
				yield return null;
			}
			yield return new WaitForSeconds(0.35f);
		}
		// After the stop, the knife's alpha falls from 1 at 4 per second, about 0.25 s, before the
		// knife is hidden.
		float fadeTimer = 1f;
		float fadeSpeed = 4f;
		while (fadeTimer > 0f)
		{
			fadeTimer -= fadeSpeed * Time.deltaTime;
			clownKnife.color = new Color(1f, 1f, 1f, fadeTimer);
			yield return null;
		}
		clownKnife.gameObject.SetActive(false);
	}

	protected IEnumerator Wiggle()
	{
		float moveRight = 14f;
		float moveLeft = -14f;
		while (clownAllowedToMove)
		{
			float wiggleTime = 1f;
			float wiggleTimer = 0f;
			// eulerAngles reports z between 0 and 360, so the raw difference to a target of about
			// plus or minus 14 degrees can exceed 180.
			Vector3 lastRotation = clownArm.transform.localRotation.eulerAngles;
			Vector3 armMove = (UnityEngine.Random.Range(-2f, 2f) + moveLeft) * Vector3.forward - lastRotation;
			// Wrapping into -180..180 makes each part turn the short way. From z 346 (that is,
			// -14) to a target of 14, the raw difference of -332 becomes +28.
			if (armMove.z > 180f)
			{
				armMove.z -= 360f;
			}
			if (armMove.z < -180f)
			{
				armMove.z += 360f;
			}
			Vector3 headStart = clownHead.transform.localRotation.eulerAngles;
			Vector3 headMove = (UnityEngine.Random.Range(-2f, 2f) + moveRight) * Vector3.forward - headStart;
			if (headMove.z > 180f)
			{
				headMove.z -= 360f;
			}
			if (headMove.z < -180f)
			{
				headMove.z += 360f;
			}
			Vector3 lastLeftFootRotation = clownLeftFoot.transform.localRotation.eulerAngles;
			Vector3 leftMove = (UnityEngine.Random.Range(-2f, 2f) + moveLeft) * Vector3.forward - lastLeftFootRotation;
			if (leftMove.z > 180f)
			{
				leftMove.z -= 360f;
			}
			if (leftMove.z < -180f)
			{
				leftMove.z += 360f;
			}
			Vector3 lastRightFootRotation = clownRightFoot.transform.localRotation.eulerAngles;
			Vector3 rightMove = (UnityEngine.Random.Range(-2f, 2f) + moveRight) * Vector3.forward - lastRightFootRotation;
			if (rightMove.z > 180f)
			{
				rightMove.z -= 360f;
			}
			if (rightMove.z < -180f)
			{
				rightMove.z += 360f;
			}
			// All four parts move together over one second. The arm and left foot go to about -14
			// degrees and the head and right foot to about +14, each with up to 2 degrees of
			// random jitter; the second half of the cycle mirrors this.
			while (clownAllowedToMove && wiggleTimer < wiggleTime)
			{
				wiggleTimer += Time.deltaTime;
				float percent = wiggleTimer / wiggleTime;
				clownArm.transform.localRotation = Quaternion.Euler(lastRotation + percent * armMove);
				clownHead.transform.localRotation = Quaternion.Euler(headStart + percent * headMove);
				clownLeftFoot.transform.localRotation = Quaternion.Euler(lastLeftFootRotation + percent * leftMove);
				clownRightFoot.transform.localRotation = Quaternion.Euler(lastRightFootRotation + percent * rightMove);
				yield return null;
			}
			yield return new WaitForSeconds(0.1f);
			wiggleTimer = 0f;
			lastRotation = clownArm.transform.localRotation.eulerAngles;
			armMove = (UnityEngine.Random.Range(-2f, 2f) + moveRight) * Vector3.forward - lastRotation;
			if (armMove.z > 180f)
			{
				armMove.z -= 360f;
			}
			if (armMove.z < -180f)
			{
				armMove.z += 360f;
			}
			headStart = clownHead.transform.localRotation.eulerAngles;
			headMove = (UnityEngine.Random.Range(-2f, 2f) + moveLeft) * Vector3.forward - headStart;
			if (headMove.z > 180f)
			{
				headMove.z -= 360f;
			}
			if (headMove.z < -180f)
			{
				headMove.z += 360f;
			}
			lastLeftFootRotation = clownLeftFoot.transform.localRotation.eulerAngles;
			leftMove = (UnityEngine.Random.Range(-2f, 2f) + moveRight) * Vector3.forward - lastLeftFootRotation;
			if (leftMove.z > 180f)
			{
				leftMove.z -= 360f;
			}
			if (leftMove.z < -180f)
			{
				leftMove.z += 360f;
			}
			lastRightFootRotation = clownRightFoot.transform.localRotation.eulerAngles;
			rightMove = (UnityEngine.Random.Range(-2f, 2f) + moveLeft) * Vector3.forward - lastRightFootRotation;
			if (rightMove.z > 180f)
			{
				rightMove.z -= 360f;
			}
			if (rightMove.z < -180f)
			{
				rightMove.z += 360f;
			}
			while (clownAllowedToMove && wiggleTimer < wiggleTime)
			{
				wiggleTimer += Time.deltaTime;
				float percent = wiggleTimer / wiggleTime;
				clownArm.transform.localRotation = Quaternion.Euler(lastRotation + percent * armMove);
				clownHead.transform.localRotation = Quaternion.Euler(headStart + percent * headMove);
				clownLeftFoot.transform.localRotation = Quaternion.Euler(lastLeftFootRotation + percent * leftMove);
				clownRightFoot.transform.localRotation = Quaternion.Euler(lastRightFootRotation + percent * rightMove);
				yield return null;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	protected IEnumerator SpinHead()
	{
		yield return null;
		while (clownAllowedToMove)
		{
			float spinTime = 5.4f;
			float spinTimer = 0f;
			Vector3 startPosition = clownHeadContainer.transform.localRotation.eulerAngles;
			// The target is z 360 and eulerAngles keeps z in 0..360, so each pass turns forward
			// through the rest of a full turn. Starting from 0, that is one revolution in 5.4 s.
			Vector3 movement = 360f * Vector3.forward - startPosition;
			// This inner loop does not check clownAllowedToMove, so after StopClownMove the head
			// finishes its current turn before the coroutine ends.
			while (spinTimer < spinTime)
			{
				spinTimer += Time.deltaTime;
				float percent = spinTimer / spinTime;
				clownHeadContainer.transform.localRotation = Quaternion.Euler(startPosition + percent * movement);
				yield return null;
			}
			yield return null;
		}
	}

	public void StopClownMove()
	{
		// This only clears the flag and resets no pose; for example, the eyes stay wherever
		// ShiftyKnifeMove left them.
		clownAllowedToMove = false;
	}

	public void MakeClownLaugh()
	{
		StartCoroutine(DoClownLaugh());
	}

	private IEnumerator DoClownLaugh()
	{
		clownEyes.transform.localPosition = new Vector3(0.03f, 0f, -0.01f);
		clownSmile.gameObject.SetActive(true);
		AudioController.instance.PlaySound((UnityEngine.Random.value < 0.5f) ? SoundEnum.ClownLaugh1 : SoundEnum.ClownLaugh2, clownSmile.transform.position, 1f);
		float time = 1.4f;
		float timer = 0f;
		Vector3 headPos = clownHead.transform.localPosition;
		while (timer < time)
		{
			timer += Time.deltaTime;
			float percent = timer / time;
			// sin(percent * 10π) gives five full up-and-down cycles over the 1.4 s, reaching 0.07
			// above and below the starting head position.
			clownHead.transform.localPosition = headPos + Mathf.Sin(percent * 10f * (float)Math.PI) * 0.07f * Vector3.up;
			yield return null;
		}
		clownHead.transform.localPosition = headPos;
		// The eyes are put back at the rest position, which overrides wherever the laugh or
		// another motion had moved them.
		clownEyes.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		clownSmile.gameObject.SetActive(false);
	}
}

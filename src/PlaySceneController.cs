/*
 * Reads touches each frame, plus the left mouse button when the mouse is enabled, and turns them
 * into began, moved and ended calls keyed by a slot index. It also holds static switches for touch
 * input and accelerometer gravity. Slots 0 to maxFingers-1 are fingers, and slot maxFingers is
 * reserved for the mouse, so both position arrays have maxFingers+1 entries.
 * previousTouchPositions is refreshed at most once every PREVIOUS_POSITION_DELTA seconds, gated by
 * prevPositionTimer.
 */
using UnityEngine;

public class PlaySceneController : MonoBehaviour
{

	/// <summary>
	/// Start forces this true in the editor. The first real touch processed clears it, so a device
	/// that gets a touch stops reading the mouse.
	/// </summary>
	public bool ENABLE_MOUSE = false;

	// Helper to improve the accuracy of drag calculations using touch - end position of touch last FW then uses that as the start of touch if never another delta FW
	float PREVIOUS_POSITION_DELTA = 0.2f;
	protected Vector3[] touchBeganPositions;
	protected Vector3[] previousTouchPositions;
	float prevPositionTimer;

	public DraggableObject draggableObject;

	void Start()
	{
		// The arrays are sized from maxFingers as it is at Start, and the slot indices used later
		// assume that size.
		touchBeganPositions = new Vector3[maxFingers + 1];
		previousTouchPositions = new Vector3[maxFingers + 1];
		if (Application.isEditor)
		{
			ENABLE_MOUSE = true;
		}
	}

	void Update()
	{
		TouchesUpdate();

		// TouchesUpdate runs first and resets the timer to 0.2 once it reaches zero or below. With
		// 0.2, previous positions update about five times a second.
		if (prevPositionTimer >= 0)
		{
			prevPositionTimer -= Time.deltaTime;
		}

		//      Control character using Accelerometer
		if (useGravity)
		{
			// x is the negated sideways tilt, and y's sign is flipped whenever x is positive.
			float x = -1.0f * Input.acceleration.x;
			// NOTE: y does not factor in gravity correctly if the device is upside down
			float y = Input.acceleration.y;
			if (x > 0)
			{
				y *= -1;
			}
		}
	}

	#region Touch Handling
	public static int maxFingers = 6;
	static bool touchEnabled = true;

	protected void TouchesUpdate()
	{
		bool canUpdatePreviousTouchPositions = false;
		if (prevPositionTimer <= 0)
		{
			canUpdatePreviousTouchPositions = true;
			prevPositionTimer = PREVIOUS_POSITION_DELTA;
		}

		// Process your fingers
		int touchCount = Input.touchCount;
		// Caps the touches handled per frame. With 8 touches and maxFingers 6, only the first 6
		// are read.
		if (touchCount > maxFingers)
		{
			touchCount = maxFingers;
		}
		if (!touchEnabled)
			touchCount = 0;

		for (int i = 0; i < touchCount; i++) {
			ENABLE_MOUSE = false;
			Touch touch = Input.GetTouch (i);
			int touchIndex = touch.fingerId;
			// Folds fingerId into 0..maxFingers-1 by repeated subtraction. For example, fingerId
			// 13 → 7 → 1 with 6 slots, so fingerIds 1, 7 and 13 share a slot.
			do {
				if (touchIndex < maxFingers)
					break;
				touchIndex -= maxFingers;
			} while (true);
			Vector3 touchPosition = touch.position;

			if (touch.phase == TouchPhase.Began) {
				touchBeganPositions [touchIndex] = touchPosition;
				TouchBegan (touchIndex, touchPosition);
				previousTouchPositions [touchIndex] = touchPosition;
			} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				if (canUpdatePreviousTouchPositions && touchIndex < previousTouchPositions.Length)
					previousTouchPositions [touchIndex] = touchPosition;
				TouchMoved (touchIndex, touchPosition);
			} else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {
				TouchEnded (touchIndex, touchPosition);
			}
		}

		// Process the mouse for the editor
		if (ENABLE_MOUSE && touchEnabled) {
			// The mouse uses the extra last slot so it never collides with a finger slot.
			int touchIndex = maxFingers;
			Vector3 touchPosition = Input.mousePosition;

			if (Input.GetMouseButtonDown (0)) {
				touchBeganPositions [touchIndex] = touchPosition;
				TouchBegan (touchIndex, touchPosition);
				previousTouchPositions [touchIndex] = touchPosition;
			} else if (Input.GetMouseButton (0)) {
				if (canUpdatePreviousTouchPositions)
					previousTouchPositions [touchIndex] = touchPosition;
				TouchMoved (touchIndex, touchPosition);
			} else if (Input.GetMouseButtonUp (0)) {
				TouchEnded (touchIndex, touchPosition);
				}
			}
		}

	protected void TouchBegan (int iTouchIndex, Vector3 iTouchPosition)
	{
	}

	protected void TouchMoved (int iTouchIndex, Vector3 iTouchPosition)
	{
		if (iTouchIndex < touchBeganPositions.Length) {
		}
	}

	protected void TouchEnded (int iTouchIndex, Vector3 iTouchPosition)
	{
		if (iTouchIndex < touchBeganPositions.Length) {
		}
	}

	/// <summary>
	/// Static, so it gates touch and mouse input for every instance.
	/// </summary>
	public static void SetTouchEnabled(bool iEnable)
	{
		touchEnabled = iEnable;
		print ("GH: Set touch enabled:" + iEnable);
	}
	#endregion

	#region Gravity
	static bool useGravity = true;
	static float GRAVITY_FORCE = 30.0f;

	/// <summary>
	/// Zero turns off accelerometer control and sets Physics.gravity to zero. Any other value turns
	/// it back on but leaves Physics.gravity as it is.
	/// </summary>
	public static void SetGravity(float gravity)
	{
		if (gravity == 0) {
			useGravity = false;
			GRAVITY_FORCE = gravity;
			Physics.gravity = Vector3.zero;
		} else {
			useGravity = true;
			GRAVITY_FORCE = gravity;
		}
	}
	#endregion
}

/*
 * Drives one fairy. It enters from a side, glides to a point at x = 0, then circles on a
 * sine/cosine path while a present rigidbody is pushed against its motion so it swings. A touch
 * starts the chest drop and sends the fairy off the top of the screen. An untouched Normal fairy
 * leaves the same way after its circling time. FairyController must call MoveInFairy after placing
 * it.
 */
using UnityEngine;
using System.Collections;

public class FairyScript : MonoBehaviour
{
	private float yFactor = 1f;
	public float sinYTime = 3f;
	public float sinXTime = 0.5f;
	public float moveXTime = 10f;
	private float enterFairyTime = 1.5f;
	private float removeFairyTime = 20f;
	public float presentForceMultiplier = 100f;
	
	private bool fairyCircling = false;
	/// <summary>
	/// Set by MoveInFairy and cleared on the first touch; while it is set, the entry glide runs and
	/// touches are accepted.
	/// </summary>
	private bool canTouch = false;
	private float yAngle = 0;
	private float xAngle = 0;
	private float xFactor = 0;
	private float moveTimer = 0;
	private bool moveXright;
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private int topPropellerImage;
	private int sidePropellerImage;
	private float fairyHeight;
	private FairyType fairyType;
	
	public TouchableObject fairyButton;
	public FairyChestScript chestObject;
	public GameObject[] topPropeller;
	public GameObject[] sidePropeller;
	public Rigidbody presentBody;
	
	// Use this for initialization
	void Start ()
	{
		if (fairyButton)
		{
			fairyButton.touchEventDelegate += Touched;
		}
	}
	
	protected virtual void FixedUpdate ()
	{
		if (!fairyCircling && canTouch)
		{
			moveTimer += Time.deltaTime;
			// Lerp clamps its factor at 1, so the final glide step lands exactly on toPosition.
			transform.position = Vector3.Lerp(fromPosition, toPosition, moveTimer/enterFairyTime);
			if (moveTimer > enterFairyTime)
			{
				fairyCircling = true;
				moveTimer = 0;
			}
		}
		
		if (fairyCircling)
		{
			yAngle += Time.deltaTime * sinYTime;
			xAngle += Time.deltaTime * sinXTime;
			
			Vector3 oldPosition = transform.position;

			// At angle 0 these give x = 0 and y = yFactor + fairyHeight, which equals toPosition,
			// so the circling path starts where the glide ended.
			float xPosValue = Mathf.Sin(xAngle) * xFactor;
			float yPosValue = Mathf.Cos(yAngle) * yFactor + fairyHeight;
			
			if (moveXright)
			{
				if (xPosValue < gameObject.transform.position.x)
				{
					moveXright = false;
				}
			}
			else
			{
				if (xPosValue > gameObject.transform.position.x)
				{
					moveXright = true;
				}
			}
			
			gameObject.transform.position = new Vector3(xPosValue, yPosValue, -0.5f);
			// Applies an impulse opposite to this step's movement, scaled by the step time and the
			// multiplier. E.g. moving 0.1 right in a 0.02 s step with multiplier 100 pushes the
			// present 0.2 to the left.
			presentBody.AddForce(new Vector3(oldPosition.x-xPosValue, oldPosition.y-yPosValue, 0) * Time.deltaTime * presentForceMultiplier, ForceMode.Impulse);
		}
		
		// Cycles three propeller frames per physics step, so both arrays need at least three
		// entries.
		topPropeller[topPropellerImage].SetActive( false );
		topPropellerImage ++;
		topPropellerImage %= 3;
		topPropeller[topPropellerImage].SetActive( true );
		
		sidePropeller[sidePropellerImage].SetActive( false );
		sidePropellerImage ++;
		sidePropellerImage %= 3;
		sidePropeller[sidePropellerImage].SetActive( true );
	}
	
	void Destroy()
	{
		if (fairyButton)
		{
			fairyButton.touchEventDelegate -= Touched;
		}
	}
	
	public void MoveInFairy(FairyType fairyType)
	{
		// FairyController places the fairy at orthographic size plus 2, so this hover centre is at
		// size minus 2, e.g. 3 for size 5.
		fairyHeight = transform.position.y - 4f;
		this.fairyType = fairyType;
		// Horizontal swing amplitude is half the camera width minus 2, e.g. 6 for size 5 and
		// aspect 1.6. It is negated when the fairy spawns left of centre, so the swing first heads
		// left.
		xFactor = Camera.main.orthographicSize * Camera.main.aspect - 2f;
		
		Vector3 startPosition = new Vector3(-10, 5, -0.5f);
		// A fairy spawned left of centre starts at x = 10; otherwise it starts at x = -10.
		if (transform.localPosition.x < 0)
		{
			xFactor *= -1;
			startPosition.x *= -1;
			moveXright = true;
		}
		
		gameObject.transform.localPosition = startPosition;
		
		canTouch = true;

		if (this.fairyType == FairyType.Normal)
		{
			StartCoroutine(StopCircling(removeFairyTime + enterFairyTime));
			
			fromPosition = transform.position;
			toPosition = new Vector3(0, yFactor + fairyHeight, -0.5f);
		}
	}
	
	/// <summary>
	/// Acts only if the fairy is still circling, so a fairy that was touched and is already leaving
	/// is not sent out twice.
	/// </summary>
	IEnumerator StopCircling(float circleTime)
	{
		yield return new WaitForSeconds(circleTime);
		if (fairyCircling)
		{
			fairyCircling = false;
			StartCoroutine(MoveOutFairy());
		}
	}
	
	/// <summary>
	/// Flies to x = 0, two units above the camera size, over the entry time, then destroys the
	/// fairy once the move has had time to finish.
	/// </summary>
	IEnumerator MoveOutFairy()
	{
		fairyCircling = false;
		
		float cameraHeight = Camera.main.orthographicSize;
		GHTool.MoveTo(gameObject, new Vector3(0, cameraHeight+2, -0.5f), enterFairyTime);
		
		yield return new WaitForSeconds(enterFairyTime);
		
		Destroy(gameObject);
	}
	
	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if (iTouchType == TouchType.Began)
		{
			SetFairyTouched();
		}
	}
	
	private void SetFairyTouched()
	{
		if (canTouch)
		{
			Singleton<AnalyticsModel>.instance.LogFairyClicked();
			
			// Clearing canTouch blocks repeated touches and halts the entry glide if it had not
			// finished.
			canTouch = false;
			
			if (chestObject != null)
			{
				chestObject.StartChestDrop(fairyType);
				fairyCircling = false;
			}
			
			StartCoroutine(MoveOutFairy());
		}
	}
}

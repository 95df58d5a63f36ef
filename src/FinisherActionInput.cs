using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One timed finisher prompt on the HUD, done by a tap or by a swipe in its direction. FinisherController
/// creates one per action type and moves it on screen for each prompt of that type.
/// </summary>
public class FinisherActionInput : MonoBehaviour
{
	public FinisherInputLWFSprite inputLWF;
	/// <summary>
	/// Hint shown when the player has not touched the prompt tutorialWaitTime seconds after it came up.
	/// </summary>
	public GameObject tutorialGameObject;
	public float tutorialWaitTime = 1.5f;
	/// <summary>
	/// How near the prompt (in HUD units) a tap must end to count.
	/// </summary>
	public float touchRadius = 1.5f;
	/// <summary>
	/// How far (in HUD units) a swipe must go to count.
	/// </summary>
	public float minSwipeDistance = 1.5f;

	public FinisherActionType finisherActionType { get; protected set; }
	public bool isActive { get; protected set; }
	public float actionTime { get; protected set; }

	protected FinisherController ownerFinisherController;
	protected float actionReward;
	/// <summary>
	/// Seconds left for the prompt; counts down from actionTime.
	/// </summary>
	protected float actionTimer;
	protected Dictionary<string, object> parameters;
	protected Vector3 endTouchPosition;
	protected Vector3 beganTouchPosition;
	protected bool hasTouched;
	protected FinisherSwipeDirection swipeDirection;

	private bool timerExpired;
	private bool listeningToTouches;
	private string pendingAnimation;
	private bool completeAfterAnimation;
	private Vector3 failOutPosition;

	public virtual void Initialize(FinisherController owner, FinisherActionType type)
	{
		ownerFinisherController = owner;
		finisherActionType = type;
		if (inputLWF != null)
		{
			inputLWF.animationCompleteDelegate += InputAnimationCompleteHandler;
		}
		DeactivateActionInput(transform.position);
	}

	/// <summary>
	/// A Tap prompt is moved on by its "pos" parameter, a Swipe prompt turned to its "dir".
	/// </summary>
	public virtual void ActivateActionInput(Vector3 inPosition, float actionTime, float actionReward, Dictionary<string, object> parameters)
	{
		this.actionTime = actionTime;
		this.actionReward = actionReward;
		this.parameters = parameters != null ? parameters : new Dictionary<string, object>();
		actionTimer = actionTime;
		timerExpired = false;
		hasTouched = false;
		pendingAnimation = null;
		endTouchPosition = inPosition;

		Vector3 position = inPosition;
		object value;
		if (this.parameters.TryGetValue("pos", out value) && value is Vector3)
		{
			position += (Vector3)value;
		}
		transform.position = position;

		transform.rotation = Quaternion.identity;
		if (this.parameters.TryGetValue("dir", out value) && value is FinisherSwipeDirection)
		{
			swipeDirection = (FinisherSwipeDirection)value;
			transform.rotation = Quaternion.Euler(0f, 0f, SwipeAngle(swipeDirection));
		}

		// A prompt used again starts as it first looked, not on the last frame of its win animation.
		if (inputLWF != null)
		{
			inputLWF.SetAnimationFrame(0);
		}
		HideTutorial();
		isActive = true;
		ListenToTouches(true);
	}

	public virtual void DeactivateActionInput(Vector3 outPosition)
	{
		isActive = false;
		pendingAnimation = null;
		ListenToTouches(false);
		HideTutorial();
		if (inputLWF != null)
		{
			inputLWF.Stop();
		}
		transform.position = outPosition;
	}

	/// <summary>
	/// Ends the prompt without a reward; with an animation, the prompt leaves once it has played.
	/// </summary>
	public virtual void FailActionInput(Vector3 outPosition, FinisherInputAnimations anim)
	{
		isActive = false;
		ListenToTouches(false);
		HideTutorial();
		if (PlayInputAnimation(anim))
		{
			completeAfterAnimation = false;
			failOutPosition = outPosition;
		}
		else
		{
			DeactivateActionInput(outPosition);
		}
	}

	protected void CompleteActionWithAnimation(FinisherInputAnimations anim)
	{
		if (!isActive)
		{
			return;
		}
		isActive = false;
		ListenToTouches(false);
		HideTutorial();
		if (PlayInputAnimation(anim))
		{
			completeAfterAnimation = true;
		}
		else
		{
			ActionComplete();
		}
	}

	protected virtual void ActionComplete()
	{
		int reward = (int)actionReward;
		if (reward > 0)
		{
			Singleton<PlayerModel>.instance.AddGold(reward);
		}
		ownerFinisherController.FinisherActionCompleted(this, endTouchPosition, reward);
	}

	protected virtual void ActionTimerExpired()
	{
		ownerFinisherController.FinisherActionTimedOut(this);
	}

	protected virtual void UpdateTutorialCheck()
	{
		if (!hasTouched && tutorialGameObject != null && actionTimer < actionTime - tutorialWaitTime && !tutorialGameObject.activeInHierarchy)
		{
			tutorialGameObject.SetActive(true);
		}
	}

	protected virtual void TouchBegan(Vector3 touchPosition)
	{
		hasTouched = true;
		beganTouchPosition = touchPosition;
		HideTutorial();
	}

	protected virtual void TouchEnd(Vector3 touchPosition)
	{
		if (finisherActionType == FinisherActionType.Tap)
		{
			Vector3 offset = touchPosition - transform.position;
			offset.z = 0f;
			if (offset.magnitude <= touchRadius)
			{
				CompleteActionWithAnimation(FinisherInputAnimations.Tap_Win);
			}
		}
		else if (finisherActionType == FinisherActionType.Swipe)
		{
			if (IsSwipeInDirection(touchPosition - beganTouchPosition))
			{
				CompleteActionWithAnimation(FinisherInputAnimations.None);
			}
		}
	}

	private void Update()
	{
		if (!isActive)
		{
			return;
		}

		actionTimer -= Time.deltaTime;
		if (actionTimer < 0f)
		{
			actionTimer = 0f;
		}
		UpdateTutorialCheck();

		// Reported once; when the finisher cannot fail, the prompt simply stays up.
		if (actionTimer <= 0f && !timerExpired)
		{
			timerExpired = true;
			ActionTimerExpired();
		}
	}

	private void OnDestroy()
	{
		ListenToTouches(false);
		if (inputLWF != null)
		{
			inputLWF.animationCompleteDelegate -= InputAnimationCompleteHandler;
		}
	}

	private void TouchEventHandler(int touchIndex, TouchType touchType, Vector3 position)
	{
		if (!isActive)
		{
			return;
		}
		Vector3 hudPosition = ToHUDPosition(position);
		if (touchType == TouchType.Began)
		{
			TouchBegan(hudPosition);
		}
		else if (touchType == TouchType.Ended)
		{
			// FinisherController lifts this world point into the HUD itself (+100 up) for the coins.
			endTouchPosition = position;
			TouchEnd(hudPosition);
		}
	}

	private void ListenToTouches(bool listen)
	{
		if (listen == listeningToTouches)
		{
			return;
		}
		TouchController touchController = Singleton<TouchController>.instance;
		if (touchController == null)
		{
			return;
		}
		if (listen)
		{
			touchController.touchEvent += TouchEventHandler;
		}
		else
		{
			touchController.touchEvent -= TouchEventHandler;
		}
		listeningToTouches = listen;
	}

	/// <summary>
	/// Touches come in the main camera's world; the prompts live in the HUD camera's.
	/// </summary>
	private Vector3 ToHUDPosition(Vector3 worldPosition)
	{
		Camera mainCamera = Camera.main;
		HUD hud = Singleton<HUD>.instance;
		if (mainCamera == null || hud == null || hud.hudCamera == null)
		{
			return worldPosition;
		}
		Vector3 hudPosition = hud.hudCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(worldPosition));
		hudPosition.z = transform.position.z;
		return hudPosition;
	}

	private bool IsSwipeInDirection(Vector3 swipe)
	{
		swipe.z = 0f;
		if (swipe.magnitude < minSwipeDistance)
		{
			return false;
		}
		bool horizontal = Mathf.Abs(swipe.x) >= Mathf.Abs(swipe.y);
		switch (swipeDirection)
		{
			case FinisherSwipeDirection.Up:
				return !horizontal && swipe.y > 0f;
			case FinisherSwipeDirection.Down:
				return !horizontal && swipe.y < 0f;
			case FinisherSwipeDirection.Left:
				return horizontal && swipe.x < 0f;
			case FinisherSwipeDirection.Right:
				return horizontal && swipe.x > 0f;
		}
		return false;
	}

	/// <summary>
	/// The swipe art points right; other directions turn it.
	/// </summary>
	private static float SwipeAngle(FinisherSwipeDirection direction)
	{
		switch (direction)
		{
			case FinisherSwipeDirection.Up:
				return 90f;
			case FinisherSwipeDirection.Left:
				return 180f;
			case FinisherSwipeDirection.Down:
				return 270f;
		}
		return 0f;
	}

	private bool PlayInputAnimation(FinisherInputAnimations anim)
	{
		if (anim == FinisherInputAnimations.None || inputLWF == null || !inputLWF.AnimationInfoExists(anim))
		{
			return false;
		}
		pendingAnimation = anim.ToString();
		inputLWF.PlayAnimation(anim, LWFAnimationClipType.PlayOnce);
		return true;
	}

	private void InputAnimationCompleteHandler(string animation)
	{
		if (pendingAnimation == null || animation != pendingAnimation)
		{
			return;
		}
		pendingAnimation = null;
		if (completeAfterAnimation)
		{
			ActionComplete();
		}
		else
		{
			DeactivateActionInput(failOutPosition);
		}
	}

	private void HideTutorial()
	{
		if (tutorialGameObject != null && tutorialGameObject.activeSelf)
		{
			tutorialGameObject.SetActive(false);
		}
	}
}

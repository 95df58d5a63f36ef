using UnityEngine;

/// <summary>
/// Lets a finger drag an object's Rigidbody and throw it on release. A dragged boss part tells its
/// boss, so the boss does not stand itself up meanwhile.
/// </summary>
public class DraggableObject : MonoBehaviour
{
	/// <summary>
	/// The object whose Rigidbody follows the finger; this object when left empty.
	/// </summary>
	public GameObject draggedObject;

	/// <summary>
	/// Speed given per unit of distance between the held point and the finger.
	/// </summary>
	public float followSpeed = 20f;
	public float maxDragSpeed = 60f;

	/// <summary>
	/// Drag of the body while it is held, to keep it from swinging past the finger.
	/// </summary>
	public float dragWhileHeld = 10f;

	public bool isBeingDragged { get; private set; }

	public float origDrag { get; private set; }

	protected Rigidbody draggedRigidbody;

	private bool draggable = true;
	private int dragTouchIndex = -1;
	private Vector3 touchPosition;
	private Vector3 grabOffset;
	private int touchLayerMask = ~0;
	private BodyPart bodyPart;
	private bool subscribed;

	protected virtual void Awake()
	{
		if (draggedObject == null)
		{
			draggedObject = gameObject;
		}
		draggedRigidbody = draggedObject.GetComponent<Rigidbody>();
		if (draggedRigidbody != null)
		{
			origDrag = draggedRigidbody.drag;
		}
		bodyPart = GetComponent<BodyPart>();

		// The same layers the stage touches: all but NonTouchable.
		int nonTouchable = LayerMask.NameToLayer("NonTouchable");
		if (nonTouchable >= 0)
		{
			touchLayerMask = ~(1 << nonTouchable);
		}
	}

	private void OnEnable()
	{
		TouchController touchController = Singleton<TouchController>.instance;
		if (touchController != null && !subscribed)
		{
			touchController.touchEvent += TouchEventHandler;
			subscribed = true;
		}
	}

	private void OnDisable()
	{
		ResetTouch();
		TouchController touchController = Singleton<TouchController>.instance;
		if (touchController != null && subscribed)
		{
			touchController.touchEvent -= TouchEventHandler;
		}
		subscribed = false;
	}

	private void TouchEventHandler(int touchIndex, TouchType touchType, Vector3 position)
	{
		if (touchType == TouchType.Began)
		{
			if (dragTouchIndex < 0 && draggable && IsTouchOnObject(position))
			{
				dragTouchIndex = touchIndex;
				TouchBegan(position);
			}
		}
		else if (touchIndex == dragTouchIndex)
		{
			if (touchType == TouchType.Moved)
			{
				touchPosition = position;
			}
			else if (touchType == TouchType.Ended)
			{
				touchPosition = position;
				TouchEnded(position);
			}
		}
	}

	/// <summary>
	/// A touch is on the object when the first touchable collider straight behind the finger
	/// belongs to it.
	/// </summary>
	private bool IsTouchOnObject(Vector3 position)
	{
		RaycastHit hit;
		if (!Physics.Raycast(new Ray(position, Vector3.forward), out hit, Mathf.Infinity, touchLayerMask) || hit.collider == null)
		{
			return false;
		}
		Collider touched = hit.collider;
		if (draggedRigidbody != null && touched.attachedRigidbody == draggedRigidbody)
		{
			return true;
		}
		return touched.transform.IsChildOf(transform) || touched.transform.IsChildOf(draggedObject.transform);
	}

	protected virtual void TouchBegan(Vector3 position)
	{
		isBeingDragged = true;
		touchPosition = position;
		if (draggedRigidbody != null)
		{
			grabOffset = draggedRigidbody.position - position;
			grabOffset.z = 0f;
			draggedRigidbody.drag = dragWhileHeld;
		}
		UpdateBossDragged();
	}

	protected virtual void TouchEnded(Vector3 position)
	{
		isBeingDragged = false;
		dragTouchIndex = -1;
		if (draggedRigidbody != null)
		{
			draggedRigidbody.drag = origDrag;
		}
		UpdateBossDragged();
	}

	private void FixedUpdate()
	{
		if (!isBeingDragged || draggedRigidbody == null || draggedRigidbody.isKinematic)
		{
			return;
		}
		Vector3 current = draggedRigidbody.position;
		Vector3 target = touchPosition + grabOffset;
		target.z = current.z;

		Vector3 velocity = (target - current) * followSpeed;
		if (velocity.magnitude > maxDragSpeed)
		{
			velocity = velocity.normalized * maxDragSpeed;
		}
		draggedRigidbody.velocity = velocity;
	}

	/// <summary>
	/// The boss counts as dragged while any of its parts is held.
	/// </summary>
	private void UpdateBossDragged()
	{
		if (bodyPart == null || bodyPart.bossScript == null)
		{
			return;
		}
		bool anyHeld = false;
		foreach (DraggableObject part in bodyPart.bossScript.GetComponentsInChildren<DraggableObject>())
		{
			if (part.isBeingDragged)
			{
				anyHeld = true;
				break;
			}
		}
		bodyPart.bossScript.SetBeingDragged(anyHeld);
	}

	public void ResetTouch()
	{
		if (isBeingDragged)
		{
			TouchEnded(touchPosition);
		}
		dragTouchIndex = -1;
	}

	/// <summary>
	/// With a time above zero the change comes only after that many seconds.
	/// </summary>
	public void SetDraggable(bool draggable, float disableTime = 0f)
	{
		CancelInvoke("MakeDraggable");
		CancelInvoke("MakeUndraggable");
		if (disableTime > 0f)
		{
			Invoke(draggable ? "MakeDraggable" : "MakeUndraggable", disableTime);
			return;
		}
		ApplyDraggable(draggable);
	}

	private void MakeDraggable()
	{
		ApplyDraggable(true);
	}

	private void MakeUndraggable()
	{
		ApplyDraggable(false);
	}

	private void ApplyDraggable(bool canDrag)
	{
		draggable = canDrag;
		if (!canDrag)
		{
			ResetTouch();
		}
	}

	public void DisableDrag()
	{
		SetDraggable(false);
	}

	public void EnableDrag()
	{
		SetDraggable(true);
	}

	/// <summary>
	/// Sets the drag the body goes back to when let go (water scales it); a body not held takes it at
	/// once.
	/// </summary>
	public void SetOriginalDrag(float drag)
	{
		origDrag = drag;
		if (!isBeingDragged && draggedRigidbody != null)
		{
			draggedRigidbody.drag = drag;
		}
	}
}

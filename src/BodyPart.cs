using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One ragdoll part of a boss: its rigidbody, wounds, stuck objects and tint, and whether it is cut
/// loose. Derived classes spread wounds to their neighbours.
/// </summary>
public class BodyPart : MonoBehaviour
{
	/// <summary>
	/// Wound art goes Wound_<Wound>_<Part>_0 up to this stage; the same wound applied again moves one
	/// stage on.
	/// </summary>
	private const int MAX_WOUND_LEVEL = 2;

	/// <summary>
	/// The loose body a severed part's joint is tied to; light enough to have no pull on the part.
	/// </summary>
	private const float SEVER_ANCHOR_MASS = 0.0001f;

	public BodyPartType bodyPartType;
	public BossScript bossScript;

	/// <summary>
	/// Holds the part's sprites; wounds and attached objects are parented here.
	/// </summary>
	public GameObject spritesContainer;
	public GameObject woundPrefab;
	public BossLWFSprite skinLWFSprite;
	public BossLWFSprite clothesLWFSprite;

	/// <summary>
	/// Given to the part's own sprites by SetStencilShader, so that masked attachments draw only over
	/// the part. Left empty, the sprites keep their shader.
	/// </summary>
	public Shader stencilShader;

	public Shader maskedAttachmentShader;

	public DraggableObject draggableObject;

	public bool bodyPartSevered { get; private set; }

	/// <summary>
	/// The part's rigidbody; found lazily, since special parts skip the base Awake.
	/// </summary>
	public Rigidbody rigidbody
	{
		get
		{
			if (myRigidBody == null)
			{
				myRigidBody = GetComponent<Rigidbody>();
			}
			return myRigidBody;
		}
	}

	protected Rigidbody myRigidBody;

	// Rest pose (local to the parent) and untinted colours, captured when the part wakes.
	protected Vector3 partOriginalScale = Vector3.one;
	protected Vector3 partOriginalPosition;
	protected Vector3 partOriginalRotation;
	protected Color skinOriginalColor = Color.white;
	protected Color clothesOriginalColor = Color.white;

	private Color skinColor = Color.white;

	private class WoundOverlay
	{
		public GameObject woundObject;
		public tk2dSprite sprite;
		public int level;
	}

	private Dictionary<WoundID, WoundOverlay> wounds = new Dictionary<WoundID, WoundOverlay>();

	private RipHelperScriptLWF ripHelper;
	private bool ripHelperSearched;

	// The joint that hangs this part on its neighbour, the neighbour it was built with, and where the
	// part sat relative to that neighbour, so a severed part can be put back.
	private Joint joint;
	private Rigidbody jointConnectedBody;
	private Vector3 restOffsetFromConnected;
	private Quaternion restRotationFromConnected = Quaternion.identity;
	private GameObject severAnchor;

	private Coroutine healRoutine;
	private Coroutine positionRoutine;
	private Coroutine rotationRoutine;

	protected virtual void Awake()
	{
		if (bossScript == null)
		{
			bossScript = GetComponentInParent<BossScript>();
		}
		myRigidBody = GetComponent<Rigidbody>();
		if (draggableObject == null)
		{
			draggableObject = GetComponent<DraggableObject>();
		}

		partOriginalScale = transform.localScale;
		partOriginalPosition = transform.localPosition;
		partOriginalRotation = transform.localRotation.eulerAngles;
		skinOriginalColor = Color.white;
		clothesOriginalColor = Color.white;
	}

	/// <summary>
	/// Runs once every part has woken, so the neighbour's pose can be read. Needs bossScript set
	/// (BodyPartShield runs it only once its boss is known).
	/// </summary>
	protected virtual void Start()
	{
		if (bossScript == null)
		{
			bossScript = GetComponentInParent<BossScript>();
		}
		if (myRigidBody == null)
		{
			myRigidBody = GetComponent<Rigidbody>();
		}
		if (draggableObject == null)
		{
			draggableObject = GetComponent<DraggableObject>();
		}

		skinColor = skinOriginalColor;

		joint = GetComponent<Joint>();
		if (joint != null && joint.connectedBody != null)
		{
			jointConnectedBody = joint.connectedBody;
			Transform connected = jointConnectedBody.transform;
			restOffsetFromConnected = connected.InverseTransformPoint(transform.position);
			restRotationFromConnected = Quaternion.Inverse(connected.rotation) * transform.rotation;
		}
	}

	/// <summary>
	/// Keeps the part turning in the screen plane only. The head does this on a timer instead and the
	/// feet not at all, so both override it.
	/// </summary>
	protected virtual void Update()
	{
		if (myRigidBody != null && !myRigidBody.isKinematic)
		{
			Vector3 spin = myRigidBody.angularVelocity;
			if (spin.x != 0f || spin.y != 0f)
			{
				myRigidBody.angularVelocity = new Vector3(0f, 0f, spin.z);
			}
		}
	}

	private void OnDestroy()
	{
		if (severAnchor != null)
		{
			Destroy(severAnchor);
		}
	}

	#region Forces
	public void AddForce(Vector3 force, ForceMode mode)
	{
		if (rigidbody != null)
		{
			rigidbody.AddForce(force, mode);
		}
	}

	public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
	{
		Rigidbody body = rigidbody;
		if (body != null)
		{
			// The push through the centre plus the turn it gives about it, both in the given mode.
			body.AddForce(force, mode);
			body.AddTorque(Vector3.Cross(position - body.position, force), mode);
		}
	}

	public void ToggleRigidBodyKinematic(bool kinematic)
	{
		if (rigidbody != null)
		{
			rigidbody.isKinematic = kinematic;
		}
	}
	#endregion

	#region Wounds
	public virtual void ApplyWoundSpread(WoundID woundID, float woundSpreadChance = 0.5f)
	{
		ApplyWound(woundID);
	}

	/// <summary>
	/// Draws the wound on this part only. A wound already shown moves to its next stage, if the art
	/// has one.
	/// </summary>
	public void ApplyWound(WoundID woundID)
	{
		if (woundID == WoundID.NoWound || woundPrefab == null || spritesContainer == null)
		{
			return;
		}

		WoundOverlay overlay;
		if (wounds.TryGetValue(woundID, out overlay) && overlay.woundObject != null && overlay.sprite != null)
		{
			// A wound reapplied while healing fades is shown fully again.
			overlay.sprite.color = Color.white;
			if (overlay.level < MAX_WOUND_LEVEL)
			{
				if (overlay.sprite.SetSprite(GetWoundSpriteName(woundID, overlay.level + 1)))
				{
					overlay.level++;
				}
				else
				{
					overlay.sprite.SetSprite(GetWoundSpriteName(woundID, overlay.level));
				}
			}
			return;
		}

		GameObject woundObject = Instantiate(woundPrefab) as GameObject;
		if (woundObject == null)
		{
			return;
		}
		woundObject.transform.parent = spritesContainer.transform;
		woundObject.transform.localPosition = new Vector3(0f, 0f, GHConst.WOUND_Z);
		woundObject.transform.localRotation = Quaternion.identity;
		woundObject.transform.localScale = Vector3.one;

		tk2dSprite sprite = woundObject.GetComponentInChildren<tk2dSprite>();
		// A part with no art for this wound shows nothing.
		if (sprite == null || !sprite.SetSprite(GetWoundSpriteName(woundID, 0)))
		{
			Destroy(woundObject);
			return;
		}

		overlay = new WoundOverlay();
		overlay.woundObject = woundObject;
		overlay.sprite = sprite;
		overlay.level = 0;
		wounds[woundID] = overlay;
	}

	/// <summary>
	/// Left limbs use the right limbs' art (their sprites container is mirrored), as the electrocute
	/// overlays do.
	/// </summary>
	private string GetWoundSpriteName(WoundID woundID, int level)
	{
		string partName;
		switch (bodyPartType)
		{
			case BodyPartType.Head:
				partName = "Head";
				break;
			case BodyPartType.LeftHand:
			case BodyPartType.RightHand:
				partName = "RightHand";
				break;
			case BodyPartType.LeftFoot:
			case BodyPartType.RightFoot:
				partName = "RightFoot";
				break;
			default:
				partName = "Body";
				break;
		}
		return "Wound_" + woundID.ToString() + "_" + partName + "_" + level;
	}

	private void RemoveAllWounds()
	{
		foreach (WoundOverlay overlay in wounds.Values)
		{
			if (overlay.woundObject != null)
			{
				Destroy(overlay.woundObject);
			}
		}
		wounds.Clear();
	}
	#endregion

	#region Healing
	public void HealNow()
	{
		StopHealing();
		RemoveAllWounds();
		SetSkinColor(skinOriginalColor);
		if (bodyPartSevered)
		{
			ReconnectBodyPart();
		}
	}

	/// <summary>
	/// Fades the wounds out over time, then heals fully; zero or less heals at once.
	/// </summary>
	public void HealOverTime(float time)
	{
		StopHealing();
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			HealNow();
			return;
		}
		healRoutine = StartCoroutine(HealOverTimeRoutine(time));
	}

	private IEnumerator HealOverTimeRoutine(float time)
	{
		Color startSkinColor = skinColor;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp(elapsed / time, 0f, 1f);

			SetSkinColor(Color.Lerp(startSkinColor, skinOriginalColor, t));
			foreach (WoundOverlay overlay in wounds.Values)
			{
				if (overlay.sprite != null)
				{
					Color woundColor = overlay.sprite.color;
					woundColor.a = 1f - t;
					overlay.sprite.color = woundColor;
				}
			}
			yield return null;
		}

		healRoutine = null;
		HealNow();
	}

	private void StopHealing()
	{
		if (healRoutine != null)
		{
			StopCoroutine(healRoutine);
			healRoutine = null;
		}
	}
	#endregion

	#region Colours
	public void SubtractFromSkinColor(Color color)
	{
		Color newColor = skinColor - color;
		newColor.r = Mathf.Max(newColor.r, 0f);
		newColor.g = Mathf.Max(newColor.g, 0f);
		newColor.b = Mathf.Max(newColor.b, 0f);
		newColor.a = Mathf.Max(newColor.a, 0f);
		SetSkinColor(newColor);
	}

	public virtual void SetClothesColor(Color color)
	{
		TintSprite(clothesLWFSprite, color);
	}

	private void SetSkinColor(Color color)
	{
		skinColor = color;
		TintSprite(skinLWFSprite, color);
	}

	private static void TintSprite(BossLWFSprite sprite, Color color)
	{
		if (sprite == null)
		{
			return;
		}
		foreach (Renderer spriteRenderer in sprite.GetComponentsInChildren<Renderer>())
		{
			spriteRenderer.material.color = color;
		}
	}

	public void SetStencilShader()
	{
		if (stencilShader == null || !IsMaskBufferEnabled())
		{
			return;
		}
		GameObject container = spritesContainer != null ? spritesContainer : gameObject;
		foreach (Renderer spriteRenderer in container.GetComponentsInChildren<Renderer>())
		{
			spriteRenderer.material.shader = stencilShader;
		}
	}

	private static bool IsMaskBufferEnabled()
	{
		GameController gameController = Singleton<GameController>.instance;
		return gameController == null || !gameController.disableMaskBuffer;
	}
	#endregion

	#region Attached objects
	/// <summary>
	/// Sticks an object to the part where it is. With maskToPart it is drawn only over the part's
	/// outline (decals); particles and stuck objects pass false.
	/// </summary>
	public void AttachGameObject(GameObject go, bool maskToPart = true)
	{
		if (go == null)
		{
			return;
		}

		Transform attachTo = spritesContainer != null ? spritesContainer.transform : transform;
		go.transform.parent = attachTo;

		if (maskToPart && maskedAttachmentShader != null && IsMaskBufferEnabled())
		{
			foreach (Renderer attachedRenderer in go.GetComponentsInChildren<Renderer>())
			{
				attachedRenderer.material.shader = maskedAttachmentShader;
			}
		}
	}

	public void AddBulletHole(Vector3 position)
	{
		if (bossScript != null)
		{
			bossScript.AddBulletHole(bodyPartType, position);
		}
	}

	public RipHelperScriptLWF GetRipHelperLWF()
	{
		if (!ripHelperSearched)
		{
			ripHelper = GetComponentInChildren<RipHelperScriptLWF>();
			ripHelperSearched = true;
		}
		return ripHelper;
	}

	/// <summary>
	/// Hides or shows everything drawn for the part (sprites, wounds, attached objects); the part
	/// still collides.
	/// </summary>
	public void ToggleBodyPartVisibility(bool visible)
	{
		if (spritesContainer != null)
		{
			spritesContainer.SetActive(visible);
		}
	}
	#endregion

	#region Sever and reconnect
	/// <summary>
	/// The joint stays (dragging and the limb limits use it) but is tied to a weightless loose anchor.
	/// The body is never severed.
	/// </summary>
	public void SeverBodyPart()
	{
		if (bodyPartSevered || bodyPartType == BodyPartType.Body)
		{
			return;
		}
		if (joint == null)
		{
			joint = GetComponent<Joint>();
		}
		if (joint == null || joint.connectedBody == null)
		{
			return;
		}
		if (jointConnectedBody == null)
		{
			jointConnectedBody = joint.connectedBody;
		}

		bodyPartSevered = true;

		severAnchor = new GameObject(gameObject.name + "SeverAnchor");
		severAnchor.transform.parent = transform.parent;
		severAnchor.transform.position = transform.TransformPoint(joint.anchor);
		Rigidbody anchorBody = severAnchor.AddComponent<Rigidbody>();
		anchorBody.mass = SEVER_ANCHOR_MASS;
		anchorBody.useGravity = false;
		joint.connectedBody = anchorBody;
	}

	public void ReconnectBodyPart()
	{
		if (!bodyPartSevered)
		{
			return;
		}
		bodyPartSevered = false;

		if (joint != null && jointConnectedBody != null)
		{
			Transform connected = jointConnectedBody.transform;
			transform.position = connected.TransformPoint(restOffsetFromConnected);
			transform.rotation = connected.rotation * restRotationFromConnected;
			if (myRigidBody != null)
			{
				myRigidBody.velocity = jointConnectedBody.velocity;
				myRigidBody.angularVelocity = Vector3.zero;
			}
			joint.connectedBody = jointConnectedBody;
		}

		if (severAnchor != null)
		{
			Destroy(severAnchor);
			severAnchor = null;
		}
	}
	#endregion

	#region Placing
	public void SetBodyPartPosition(Vector3 position)
	{
		StopMoving();
		transform.position = position;
		if (myRigidBody != null)
		{
			myRigidBody.velocity = Vector3.zero;
			myRigidBody.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Slides the part to a position local to the boss, as the finisher lines the parts up.
	/// </summary>
	public void SetBodyPartPositionOverTime(Vector3 position, float time)
	{
		StopMoving();
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localPosition = position;
			return;
		}
		positionRoutine = StartCoroutine(MoveOverTime(position, time));
	}

	public void SetBodyPartRotationOverTime(Vector3 rotation, float time)
	{
		if (rotationRoutine != null)
		{
			StopCoroutine(rotationRoutine);
			rotationRoutine = null;
		}
		Quaternion target = Quaternion.Euler(rotation);
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localRotation = target;
			return;
		}
		rotationRoutine = StartCoroutine(RotateOverTime(target, time));
	}

	private void StopMoving()
	{
		if (positionRoutine != null)
		{
			StopCoroutine(positionRoutine);
			positionRoutine = null;
		}
	}

	private IEnumerator MoveOverTime(Vector3 target, float time)
	{
		Vector3 start = transform.localPosition;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(start, target, elapsed / time);
			yield return null;
		}
		transform.localPosition = target;
		positionRoutine = null;
	}

	private IEnumerator RotateOverTime(Quaternion target, float time)
	{
		Quaternion start = transform.localRotation;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			transform.localRotation = Quaternion.Slerp(start, target, Mathf.Clamp(elapsed / time, 0f, 1f));
			yield return null;
		}
		transform.localRotation = target;
		rotationRoutine = null;
	}
	#endregion
}

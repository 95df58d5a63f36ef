/*
 * Lets the player open a chamber door with a button and trap a dragged boss inside. While the door
 * is open the chamber trigger is live, and a boss body part held in it for the hold time closes
 * the door and pushes the boss back in z. After the close time the boss returns with damage and
 * three burn spreads. The `boss` field marks a capture in progress, and the button then stays
 * hidden for a random 30 to 45 second cooldown before SetDoorButtonEnabled shows it again.
 */
using UnityEngine;

public class Stage27CoalChamber : StageFeatureScript
{	
	public GameObject doorClosed;
	public GameObject doorOpen;
	public TouchableObject doorButton;
	public BoxCollider chamberCollider;

	bool doorIsOpen;
	BossScript boss;
	float holdTimeLeft;
	readonly float cooldownMin = 30f;
	readonly float cooldownMax = 45f;
	readonly float holdTime = 5f;
	readonly float chamberCloseTime = 3f;
	readonly float chamberDamage = 10f;

	#region Start

	protected override void Awake ()
	{
		base.Awake ();
		
		doorButton.touchEventDelegate += DoorButtonClicked;
		// The trigger starts off, so nothing is caught until the door is first opened.
		chamberCollider.enabled = false;
	}

	#endregion

	#region Feature mechanics

	void SetDoorButtonEnabled ()
	{
		doorButton.gameObject.SetActive (true);
	}
	
	void DoorButtonClicked (int touchIndex, TouchType touchType, Vector3 position)
	{
		// Acts only on touch release, so one tap toggles the door once.
		if (touchType != TouchType.Ended) return;
		
		if (doorIsOpen) {
			CloseDoor ();
			chamberCollider.enabled = false;
		} else {
			OpenDoor ();
			chamberCollider.enabled = true;
		}
	}
	
	void OpenDoor ()
	{
		doorClosed.SetActive (false);
		doorOpen.SetActive (true);
		doorIsOpen = true;
	}
	
	void CloseDoor ()
	{
		doorClosed.SetActive (true);
		doorOpen.SetActive (false);
		doorIsOpen = false;
	}
	
	void OnTriggerEnter (Collider collider)
	{
		// Set only after the drag check, so a boss entering without being dragged does not block
		// later entries.
		if (boss != null) return;

		if (collider.CompareTag (GHConst.TAG_BODY_PART)) {
			BossScript enteringBoss = collider.GetComponentInParent<BossScript> ();
			if (enteringBoss != null && enteringBoss.isBeingDragged) {
				boss = enteringBoss;
				// Starts the countdown that OnTriggerStay spends, 5 seconds in total.
				holdTimeLeft = holdTime;
			}
		}

		Debug.Log ("asdfsdaf");
	}
	
	void OnTriggerStay (Collider collider)
	{
		// The countdown ticks once per body-part collider staying in the trigger, so several parts
		// inside together drain it faster than real time.
		if (holdTimeLeft > 0f && collider.CompareTag (GHConst.TAG_BODY_PART)) {
			holdTimeLeft -= Time.deltaTime;
			if (holdTimeLeft <= 0f && boss != null) {
				ChamberCloseWithBoss ();
			}
		}
	}
	
	void ChamberCloseWithBoss ()
	{
		doorButton.gameObject.SetActive (false);
		chamberCollider.enabled = false;
		CloseDoor ();
		// A kinematic head stops physics from moving the boss while it sits at z 100, out of the
		// play plane.
		boss.head.GetComponent<Rigidbody> ().isKinematic = true;
		Vector3 tempPos = boss.transform.position;
		tempPos.z = 100f;
		boss.transform.position = tempPos;

		Invoke ("ChamberOpenWithBoss", chamberCloseTime);
	}
	
	void ChamberOpenWithBoss ()
	{
		OpenDoor ();
		boss.head.GetComponent<Rigidbody> ().isKinematic = false;
		Vector3 tempPos = boss.transform.position;
		tempPos.z = 0f;
		boss.transform.position = tempPos;
		boss.AttackBoss (chamberDamage, 0f, WoundID.NoWound, WeaponID.StageWeapon, boss.body, BossActionStateID.Ouch);
		boss.body.ApplyWoundSpread (WoundID.Burn, 0.8f);
		boss.body.ApplyWoundSpread (WoundID.Burn, 0.8f);
		boss.body.ApplyWoundSpread (WoundID.Burn, 0.8f);
		// Clearing boss lets OnTriggerEnter capture again, but the trigger stays off until the
		// button returns and the door is reopened.
		boss = null;

		// The door stays open for 3 seconds after the release, then closes.
		Invoke ("CloseDoor", 3f);
		Invoke ("SetDoorButtonEnabled", Random.Range (cooldownMin, cooldownMax));
	}

	#endregion
}

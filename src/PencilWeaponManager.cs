/*
 * Tracks which boss body parts pencils are stuck in and awards the pencil objective when both
 * hands and both feet are hit at once. Each PencilWeaponScript reports hits through AddBodyPartHit
 * and leaves through RemoveBodyPart, and the per-part lists and hit flags are the shared state. On
 * completion every recorded pencil has its trail restored, and removeTrail goes false for 15
 * seconds so new hits keep their trails. ClearTrails then blanks the trails and empties all state
 * for another round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PencilWeaponManager : WeaponManager {

	/// <summary>
	/// Read by pencils on impact to decide whether to blank their trail; it is true except during
	/// the 15-second reward window.
	/// </summary>
	public bool removeTrail { get; private set; }

	private List<PencilWeaponScript> leftHandList;
	private List<PencilWeaponScript> rightHandList;
	private List<PencilWeaponScript> leftFootList;
	private List<PencilWeaponScript> rightFootList;
	private List<PencilWeaponScript> otherList;

	private bool leftHandHit;
	private bool rightHandHit;
	private bool leftFootHit;
	private bool rightFootHit;
	
	protected override void Awake() {
		base.Awake();

		removeTrail = true;

		leftHandList = new List<PencilWeaponScript>();
		rightHandList = new List<PencilWeaponScript>();
		leftFootList = new List<PencilWeaponScript>();
		rightFootList = new List<PencilWeaponScript>();
		otherList = new List<PencilWeaponScript>();
	}

	public override WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation)
	{
		// Hands each new pencil a reference to this manager so its collisions can report here.
		WeaponScript returnVal = base.CreateWeapon(spawnPos, rotation);
		if (returnVal != null) {
			PencilWeaponScript pencilWeapon = returnVal.GetComponent<PencilWeaponScript>();
			if(pencilWeapon != null)
			{
				pencilWeapon.SetUpManager(this);
			}
		}
		return returnVal;
	}

	public void AddBodyPartHit(BodyPartType bodypart, PencilWeaponScript pencilWeapon)
	{
		// Each call appends, so a pencil hitting the same part twice is listed twice; parts other
		// than the four limbs go to otherList and set no flag.
		if(bodypart == BodyPartType.LeftHand) {
			leftHandList.Add(pencilWeapon);
			leftHandHit = true;
		}
		else if(bodypart == BodyPartType.RightHand)
		{
			rightHandList.Add(pencilWeapon);
			rightHandHit = true;
		}
		else if(bodypart == BodyPartType.LeftFoot)
		{
			leftFootList.Add(pencilWeapon);
			leftFootHit = true;
		}
		else if(bodypart == BodyPartType.RightFoot)
		{
			rightFootList.Add(pencilWeapon);
			rightFootHit = true;
		}
		else
		{
			otherList.Add(pencilWeapon);
		}
		CheckObjective();
	}

	void CheckObjective()
	{
		// Fires at most once per round, because removeTrail is cleared below and only ClearTrails
		// sets it again.
		if(leftHandHit && rightHandHit && leftFootHit && rightFootHit && removeTrail)
		{
			Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objPencilHit, 1);
			for(int i = 0; i < leftHandList.Count; i++)
			{
				PencilWeaponScript pencil = leftHandList[i];
				if(pencil != null)
				{
					// The resets run on this manager's MonoBehaviour, so they are tied to the
					// manager's lifetime rather than the pencil's.
					StartCoroutine(pencil.ResetTrail());
				}
			}
			for(int i = 0; i < rightHandList.Count; i++)
			{
				PencilWeaponScript pencil = rightHandList[i];
				if(pencil != null)
				{
					StartCoroutine(pencil.ResetTrail());
				}
			}
			for(int i = 0; i < leftFootList.Count; i++)
			{
				PencilWeaponScript pencil = leftFootList[i];
				if(pencil != null)
				{
					StartCoroutine(pencil.ResetTrail());
				}
			}
			for(int i = 0; i < rightFootList.Count; i++)
			{
				PencilWeaponScript pencil = rightFootList[i];
				if(pencil != null)
				{
					StartCoroutine(pencil.ResetTrail());
				}
			}
			for(int i = 0; i < otherList.Count; i++)
			{
				PencilWeaponScript pencil = otherList[i];
				if(pencil != null)
				{
					StartCoroutine(pencil.ResetTrail());
				}
			}
			removeTrail = false;
			StartCoroutine(ClearTrails());
		}
	}

	IEnumerator ClearTrails()
	{
		// After the 15-second window, blanks every listed pencil's trail, empties the lists and
		// resets the flags so the objective can be earned again.
		yield return new WaitForSeconds(15);
		for(int i = 0; i < leftHandList.Count; i++)
		{
			PencilWeaponScript pencil = leftHandList[i];
			if(pencil != null)
			{
				pencil.ClearTrail();
			}
		}
		leftHandList.Clear();

		for(int i = 0; i < rightHandList.Count; i++)
		{
			PencilWeaponScript pencil = rightHandList[i];
			if(pencil != null)
			{
				pencil.ClearTrail();
			}
		}
		rightHandList.Clear();

		for(int i = 0; i < leftFootList.Count; i++)
		{
			PencilWeaponScript pencil = leftFootList[i];
			if(pencil != null)
			{
				pencil.ClearTrail();
			}
		}
		leftFootList.Clear();

		for(int i = 0; i < rightFootList.Count; i++)
		{
			PencilWeaponScript pencil = rightFootList[i];
			if(pencil != null)
			{
				pencil.ClearTrail();
			}
		}
		rightFootList.Clear();

		for(int i = 0; i < otherList.Count; i++)
		{
			PencilWeaponScript pencil = otherList[i];
			if(pencil != null)
			{
				pencil.ClearTrail();
			}
		}
		otherList.Clear();
		
		leftHandHit = false;
		rightHandHit = false;
		leftFootHit = false;
		rightFootHit = false;
		removeTrail = true;
	}

	/// <summary>
	/// A limb's flag drops only when its list becomes empty; List.Remove takes out one matching
	/// entry per call.
	/// </summary>
	public void RemoveBodyPart(BodyPartType bodypart, PencilWeaponScript pencilWeapon)
	{
		if(bodypart == BodyPartType.LeftHand) {
			leftHandList.Remove(pencilWeapon);
			if(leftHandList.Count == 0)
			{
				leftHandHit = false;
			}
		}
		else if(bodypart == BodyPartType.RightHand)
		{
			rightHandList.Remove(pencilWeapon);
			if(rightHandList.Count == 0)
			{
				rightHandHit = false;
			}
		}
		else if(bodypart == BodyPartType.LeftFoot)
		{
			leftFootList.Remove(pencilWeapon);
			if(leftFootList.Count == 0)
			{
				leftFootHit = false;
			}
		}
		else if(bodypart == BodyPartType.RightFoot)
		{
			rightFootList.Remove(pencilWeapon);
			if(rightFootList.Count == 0)
			{
				rightFootHit = false;
			}
		}
		else
		{
			otherList.Remove(pencilWeapon);
		}
	}

}

/*
 * Handles a held drill that, on touching a body part, pins itself there with a FixedJoint and
 * drills in step by step through the jointSpots. Each step plays a hit sound and attacks. The
 * attachment is released when the drilling finishes or the touch ends. While attacking, the bit
 * sprite alternates every 0.1 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrillWeaponScript : HeldWeaponScript
{
	public tk2dSprite bit;
	public GameObject joint;
	public Transform[] jointSpots;
	
	private FixedJoint currentFixedJoint;
	private bool canAttach = true;
	
	private bool bit1 = true;

	protected override void StartAttack()
	{
		base.StartAttack();
		InvokeRepeating("BitSwitch", 0, 0.1f);
	}
	
	private void BitSwitch()
	{
		if (bit1)
		{
			GHTool.ChangeSprite(bit, "DrillBit2");
		}
		else
		{
			GHTool.ChangeSprite(bit, "DrillBit1");
		}
		
		bit1 = !bit1;
	}
	
	protected void OnTriggerEnter(Collider iCollider) 
	{
		// Attaches only when allowed and not already joined to something.
		if(iCollider.gameObject.tag == GHConst.TAG_BODY_PART && canAttach && currentFixedJoint == null)
		{
			canAttach = false;
			
			// The joint fixes the joint object to the body part's rigidbody, so the drill follows
			// the boss while drilling.
			currentFixedJoint = (FixedJoint)joint.AddComponent<FixedJoint>();
			currentFixedJoint.connectedBody = iCollider.attachedRigidbody;
			
			joint.transform.localPosition = jointSpots[0].localPosition;
			
			BodyPart bodyPart = iCollider.GetComponent<BodyPart>();
			// Started by name so OnTouchEnded can stop it with StopCoroutine("DrillIn").
			StartCoroutine("DrillIn", bodyPart);
		}
	}
	
	protected override void OnTouchEnded(TouchableObject touchedObject, int touchIndex, Vector3 position)
	{
		StopCoroutine("DrillIn");
		
		joint.transform.localPosition = jointSpots[0].localPosition;
		
		if (currentFixedJoint != null)
		{
			Destroy(currentFixedJoint);
			currentFixedJoint = null;
		}
		
		base.OnTouchEnded(touchedObject, touchIndex, position);
		
		canAttach = true;
	}
	
	private IEnumerator DrillIn(BodyPart iBodyPart)
	{
		AudioController.instance.PlaySound(collideBossSounds, this.gameObject, 1f);
		AttackBoss(iBodyPart, jointSpots[0].position);
		
		// Moves through each later spot over 0.5 s and attacks on arrival. With N spots that is N
		// attacks over (N−1) × 0.5 s.
		for (int i = 1; i < jointSpots.Length; i++)
		{
			GHTool.MoveTo(joint, jointSpots[i].localPosition, 0.5f);
			yield return new WaitForSeconds(0.5f);
			
			AudioController.instance.PlaySound(collideBossSounds, this.gameObject, 1f);
			AttackBoss(iBodyPart, jointSpots[i].position);
		}
		
		if (currentFixedJoint != null)
		{
			Destroy(currentFixedJoint);
			currentFixedJoint = null;
		}
		
		joint.transform.localPosition = jointSpots[0].localPosition;
		
		// Waits 0.25 s before the drill may attach again, so it does not instantly re-grab the
		// same part.
		yield return new WaitForSeconds(0.25f);
		
		canAttach = true;
	}
}

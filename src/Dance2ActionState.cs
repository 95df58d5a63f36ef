/*
 * Two-part dance that runs for 0.4 × 8 + 0.1 = 3.3 seconds. Every 0.4 seconds one foot is kicked
 * sideways in its own frame, and every 0.2 seconds both hands are pushed alternately up and down.
 * Hand gravity is switched off on entry so the flaps are not pulled down, and it is restored in
 * LeaveState, which the machine runs before any next state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dance2ActionState : BossActionState
{
	private float danceAgainTimer;
	private float flapAgainTimer;
	/// <summary>
	/// Foot cycle counter over 0..3. Values 0 and 1 kick the left foot, and 2 and 3 kick the right.
	/// It persists across entries, so a reused instance resumes mid-pattern.
	/// </summary>
	private int modder = 0;
	/// <summary>
	/// Hand flap counter; even values push up and odd values push down.
	/// </summary>
	private int modder2 = 0;
	
	private Vector3 forceLeft = new Vector3(-900.0f, 300.0f, 0.0f);
	private Vector3 forceRight = new Vector3(900.0f, 300.0f, 0.0f);
		
	private Vector3 flapForceUp = new Vector3(0.0f, 300.0f, 0.0f);
	private Vector3 flapForceDown = new Vector3(0.0f, -300.0f, 0.0f);

	private float danceAgainTime = 0.4f;
	private float flapAgainTime = 0.2f;
	
	public Dance2ActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Dance2;

		actionTime = danceAgainTime*8 + 0.1f;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		if (UnityEngine.Random.value < 0.35f)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.DumbDumb);
		}
		
		this.ownerBossScript.leftHand.GetComponent<Rigidbody>().useGravity = false;
		this.ownerBossScript.rightHand.GetComponent<Rigidbody>().useGravity = false;
	}
	
	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);	
		
		danceAgainTimer -= deltaTime;
		
		if (danceAgainTimer <= 0.0f)
		{
			danceAgainTimer = danceAgainTime;
			
			// Trace: modder 0→1 kicks left, 1→2 kicks left, 2→3 kicks right, and 3→4 wraps to 0
			// and kicks right, giving left, left, right, right.
			if (modder < 2)
			{
				modder++;
				this.ownerBossScript.leftFoot.GetComponent<Rigidbody>().AddRelativeForce(forceLeft, ForceMode.Acceleration);
			}
			else
			{
				modder++;
				modder %= 4;
				this.ownerBossScript.rightFoot.GetComponent<Rigidbody>().AddRelativeForce(forceRight, ForceMode.Acceleration);
			}
		}
		
		flapAgainTimer -= Time.deltaTime;
		
		if (flapAgainTimer <= 0.0f)
		{
			if (modder2 % 2 == 0)
			{
				this.ownerBossScript.leftHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceUp, ForceMode.Acceleration);
				this.ownerBossScript.rightHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceUp, ForceMode.Acceleration);
			}
			else
			{
				this.ownerBossScript.leftHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceDown, ForceMode.Acceleration);
				this.ownerBossScript.rightHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceDown, ForceMode.Acceleration);
			}
			modder2 ++;
			flapAgainTimer = flapAgainTime;
		}
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		this.ownerBossScript.leftHand.GetComponent<Rigidbody>().useGravity = true;
		this.ownerBossScript.rightHand.GetComponent<Rigidbody>().useGravity = true;
	}
}

/*
 * Side-to-side hop. Every 0.55 seconds it flips the sideways force and pushes the body, and each
 * foot with a third of that force, up and sideways. It runs for 0.55 × 5 + 0.1 = 2.85 seconds
 * through the base timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dance1ActionState : BossActionState
{
	/// <summary>
	/// This timer is not reset on entry. The first push of a fresh instance comes on the first
	/// update, and a reused instance carries over its leftover time.
	/// </summary>
	private float danceAgainTimer;
		
	private float xForce = 225.0f;
	private float upForce = 210.0f;
		
	private float danceAgainTime = 0.55f;

	public Dance1ActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Dance1;

		actionTime = danceAgainTime*5 + 0.1f;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		if (UnityEngine.Random.value < 0.35f)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Ehehe);
		}
	}
	
	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);
		
		danceAgainTimer -= deltaTime;
		
		if (danceAgainTimer <= 0.0f)
		{
			danceAgainTimer = danceAgainTime;
			
			// The sign persists between entries. The first push of a new instance goes toward
			// negative x: −225 for the body and −75 for each foot, with 210 upward for all three.
			xForce *= -1.0f;
			
			this.ownerBossScript.leftFoot.GetComponent<Rigidbody>().AddForce(xForce/3.0f, upForce, 0.0f, ForceMode.Acceleration);
			this.ownerBossScript.rightFoot.GetComponent<Rigidbody>().AddForce(xForce/3.0f, upForce, 0.0f, ForceMode.Acceleration);
			this.ownerBossScript.body.GetComponent<Rigidbody>().AddForce(xForce, upForce, 0.0f, ForceMode.Acceleration);	
		}
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

/*
 * Puke reaction: sets the puke face, plays the puke sound and picks a fresh duration of 2 to 3
 * seconds on each entry, after which the base timer completes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DigustedBossActionState : BossActionState
{	
	public DigustedBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Disgusted;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Puke);
		this.ownerBossScript.PlaySound(BossSound.Puke);
		actionTime = UnityEngine.Random.Range(2.0f, 3.0f);
	}

	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

/*
 * Resting state that shows the normal face. Its UpdateState is empty, so it never completes by
 * itself and lasts until PlayState brings in a state with a higher ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdleBossActionState : BossActionState
{
	public IdleBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Idle;
	}

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Normal);
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
	
	public override void UpdateState(float deltaTime)
	{
		
	}
}

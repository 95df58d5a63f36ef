/*
 * Battle state that sets the battle expression on entry and overrides UpdateState with nothing. It
 * therefore has no timeout and lasts until PlayState brings in a state with a higher ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBattleBossActionState : BossActionState
{	
	public BossBattleBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.BossBattle;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.BossBattle);
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
	
	public override void UpdateState(float deltaTime)
	{
		
	}
}

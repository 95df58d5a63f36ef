/*
 * Death state: sets the dead face, loosens the limbs, plays a death sound and drops 8 to 14 coins
 * at the head, since the integer Random.Range excludes its upper bound. It ignores the base timer
 * and stays until the boss script's bossDead flag turns false, then completes to the default
 * state. Leaving the state tightens the limbs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeadBossActionState : BossActionState
{	
	public DeadBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Dead;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Dead);
		this.ownerBossScript.MakeLimbsLoose(true);

		ownerBossScript.PlaySound(BossSound.DieAww1);

		int dropCoins = UnityEngine.Random.Range(8, 15);
		if (ownerBossScript!=null)
		{
			Singleton<StageController>.instance.DropCoins(dropCoins, this.ownerBossScript.head.transform.position);
		}
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		this.ownerBossScript.MakeLimbsLoose(false);
	}
	
	public override void UpdateState(float deltaTime)
	{
		if (!ownerBossScript.bossDead)
		{
			ownerBossMachine.StateCompletedHandler(stateID);
		}
	}
}

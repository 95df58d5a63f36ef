/*
 * Lower-ranked twin of the high-priority expression state. It shows the supplied expression for
 * the supplied duration and plays the supplied sound unless it is None.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpressionLowPriorityActionState : BossActionState
{	
	public ExpressionLowPriorityActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.ExpressionLowPriority;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		// A null dictionary, a missing key, or a Duration that is not a boxed float makes entry
		// throw.
		BossExpression expression = (BossExpression)((int)parameters["BossExpression"]);
		BossSound sound = (BossSound)((int)parameters["Sound"]);		
		if (sound != BossSound.None)
		{
			this.ownerBossScript.PlaySound(sound);
		}
		actionTime = (float)parameters["Duration"];
		this.ownerBossScript.bossLWFSprite.SetBossExpression(expression);
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

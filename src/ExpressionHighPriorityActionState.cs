/*
 * Shows a caller-chosen expression for a caller-chosen time and plays the given sound unless it is
 * None. It differs from the low-priority version only in its stateID, and so in its rank in
 * PlayState.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpressionHighPriorityActionState : BossActionState
{	
	public ExpressionHighPriorityActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.ExpressionHighPriority;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		// Needs a non-null dictionary whose BossExpression and Sound values unbox to int and whose
		// Duration is a boxed float; otherwise this throws.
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

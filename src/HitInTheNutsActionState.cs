/*
 * Shows a surprised face for a fixed 0.8-second action. UpdateState only defers to the base class,
 * and LeaveState restores nothing because entry changes no physics.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitInTheNutsActionState : BossActionState
{
	public HitInTheNutsActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.HitInTheNuts;
		// A fixed length with no timers of its own.
		this.actionTime = 0.8f;
	}

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Surprised);

		Debug.LogError("NUT SHOT NOT IMPLEMENTED LOL");
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);
	}

    public override void LeaveState(BossActionStateID nextState)
    {

    }
}

/*
 * Revive flash lasting 0.1 seconds. It shows a happy face, plays the revive UI sound and spawns a
 * particle effect that follows the head, then kicks the head upward when the state is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReviveBossActionState : BossActionState
{
	public ReviveBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine)
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.ExpressionLowPriority;		
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		actionTime = 0.1f;

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Happy);
		Vector3 spawnPosition = this.ownerBossScript.head.transform.position;
		// The effect takes the head's x, a fixed height chosen by GameModel.IsIPad, and the head's
		// z plus one.
		spawnPosition.y = (GameModel.IsIPad())? -3.6f : -1.27f;
		spawnPosition.z += 1.0f;
		GameObject revivePS = UnityEngine.Object.Instantiate(Resources.Load("Boss/SpawnPS"), spawnPosition, Quaternion.identity) as GameObject;
		revivePS.GetComponent<FollowTransformScript>().SetFollowTransform(this.ownerBossScript.head.transform);
		
		AudioController.instance.PlayUISound(SoundEnum.Revive1, 1.0f);
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		// A single acceleration-mode call of 1500 upward, so it acts for one physics step
		// regardless of the head's mass.
		this.ownerBossScript.head.gameObject.GetComponent<Rigidbody>().AddForce(1500.0f*Vector3.up, ForceMode.Acceleration);
	}
}

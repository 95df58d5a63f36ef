/*
 * Dizzy reaction with the dizzy face and sound, lasting a random 2 to 3 seconds per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DizzyBossActionState : BossActionState
{	
	public DizzyBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Dizzy;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		// The particle prefab is loaded from Resources on every entry and placed one unit up and
		// one unit toward negative z from the head. Parenting it to the head makes it follow the
		// head's motion.
		GameObject dizzyPS = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ParticleSystems/DizzyPSPrefab") as GameObject,
		ownerBossScript.head.transform.position + Vector3.up + Vector3.back,
		ownerBossScript.transform.rotation) as GameObject;
		
		dizzyPS.transform.parent = this.ownerBossScript.head.transform;
		
		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Dizzy);
		this.ownerBossScript.PlaySound(BossSound.Dizzy);
		actionTime = UnityEngine.Random.Range(2.0f, 3.0f);
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

/*
 * Flu reaction. Each entry darkens the skin of all six parts a little. With a 5% chance it becomes
 * a 1.6-second puke with expression, sound and particles; otherwise it ends almost at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FluReactionBossActionState : BossActionState
{
    private float chancePuke = 0.05f;
    private float pukeTime = 1.6f;

	public FluReactionBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.FluReaction;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

        // The same small red and blue amount is passed on every entry, and this state never
        // restores the color.
        this.ownerBossScript.head.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
        this.ownerBossScript.body.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
        this.ownerBossScript.leftFoot.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
        this.ownerBossScript.leftHand.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
        this.ownerBossScript.rightFoot.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
        this.ownerBossScript.rightHand.SubtractFromSkinColor(new Color(0.014f, 0f, 0.014f, 0f));
	
		if (UnityEngine.Random.value < chancePuke)
        {
            actionTime = pukeTime;

            this.ownerBossScript.PlayExpression(BossExpression.Puke, pukeTime, BossSound.Puke, true);

            // The puke particles start 0.1 units toward negative z and 0.8 units below the head in
            // the head's own rotated frame. They share the head's rotation and are parented so
            // they move with it.
            GameObject pukePS = UnityEngine.Object.Instantiate(Resources.Load("Boss/BossPukePS") as GameObject,
                                               ownerBossScript.head.transform.position + 0.1f*Vector3.back + ownerBossScript.head.transform.rotation*(0.8f*Vector3.down),
                                               ownerBossScript.head.transform.rotation) as GameObject;

            pukePS.transform.parent = this.ownerBossScript.head.transform;
        }
        else
        {
            // With 0.01 seconds, the base timer completes on the first update whose frame is
            // longer than that.
            actionTime = 0.01f;
        }
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

/*
 * Hit reaction. On 70% of entries it shows the ouch face for 0.35 to 0.6 seconds with one of four
 * ouch sounds. The rest set a 0.01-second time and complete on an early update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OuchBossActionState : BossActionState
{	
	public OuchBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine) 
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Ouch;
	}
	
	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		
		var chanceOuch = 0.7f;
		if (UnityEngine.Random.value < chanceOuch)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Ouch);
			actionTime = UnityEngine.Random.Range(0.35f, 0.6f);
			
			BossSound randSound;
			// One draw picks the sound: below 0.3 gives Ouch0, below 0.6 Ouch1, below 0.9 Ouch2,
			// and anything else Ouch3, so the odds are 30%, 30%, 30% and 10%. For example, 0.75
			// gives Ouch2.
			float value = UnityEngine.Random.value;
			if (value < 0.3)
			{
				randSound = BossSound.Ouch0;
			}
			else if (value < 0.6)
			{
				randSound = BossSound.Ouch1;
			}
			else if (value < 0.9)
			{
				randSound = BossSound.Ouch2;
			}
			else
			{
				randSound = BossSound.Ouch3;
			}
			
			this.ownerBossScript.PlaySound(randSound);
		}
		else
		{
			actionTime = 0.01f;
		}
	}
	
	public override void LeaveState(BossActionStateID nextState)
	{
		
	}
}

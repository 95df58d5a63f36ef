/*
 * Flaps both hands. EnterState turns gravity off on them, then UpdateState alternates upward and
 * downward accelerations every 0.18 seconds until LeaveState turns gravity back on. On entry the
 * boss shows a happy face or, one time in four, a dumb face with a laugh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlapActionState : BossActionState
{
	public FlapActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.Flap;
		// Drawn once, when the state object is built: 0.18 times 8 to 12, plus 0.1, gives 1.54 to
		// 2.26 seconds.
		this.actionTime = this.flapAgainTime * Random.Range(8f, 12f) + 0.1f;
	}
	
	float flapAgainTimer = 0;
	int modder2 = 0;

	Vector3 flapForceUp = new Vector3(0f, 300f, 0f);
	Vector3 flapForceDown = new Vector3(0f, -300f, 0f);
	float flapAgainTime = 0.18f;

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		if (UnityEngine.Random.value < 0.75f)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Happy);
		}
		else
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.DumbDumb);

			ownerBossScript.PlaySound(UnityEngine.Random.value < 0.5f ? BossSound.Laugh0 : BossSound.Laugh4);
		}

		this.ownerBossScript.leftHand.GetComponent<Rigidbody>().useGravity = false;
		this.ownerBossScript.rightHand.GetComponent<Rigidbody>().useGravity = false;
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);

		// Counts down with Time.deltaTime, not the passed deltaTime. Starting at zero, the first
		// pulse fires on the first update.
		flapAgainTimer -= Time.deltaTime;

		if (flapAgainTimer <= 0f)
		{
			// Even counts push up and odd counts push down, so the pulses alternate.
			if (modder2 % 2 == 0)
			{
				this.ownerBossScript.leftHand.GetComponent<Rigidbody>().AddRelativeForce(this.flapForceUp, ForceMode.Acceleration);
				this.ownerBossScript.rightHand.GetComponent<Rigidbody>().AddRelativeForce(this.flapForceUp, ForceMode.Acceleration);
			}
			else
			{
				this.ownerBossScript.leftHand.GetComponent<Rigidbody>().AddRelativeForce(this.flapForceDown, ForceMode.Acceleration);
				this.ownerBossScript.rightHand.GetComponent<Rigidbody>().AddRelativeForce(this.flapForceDown, ForceMode.Acceleration);
			}

			modder2++;

			flapAgainTimer = this.flapAgainTime;
		}
	}

    public override void LeaveState(BossActionStateID nextState)
    {
		this.ownerBossScript.leftHand.GetComponent<Rigidbody>().useGravity = true;
		this.ownerBossScript.rightHand.GetComponent<Rigidbody>().useGravity = true;
	}
}

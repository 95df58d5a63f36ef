/*
 * Makes the boss fly by beating both hands, with gravity off on them, every 0.1 seconds. A 1300
 * upward acceleration alternates with a 600 downward one, so the strokes lean upward. Entry shows
 * a laughing face about a third of the time and a puke face otherwise, with a laugh sound either
 * way, and LeaveState restores hand gravity.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyActionState : BossActionState
{
	public FlyActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.Fly;
		// 0.1 * 20 + 0.1 = 2.1 seconds, about twenty strokes.
		this.actionTime = this.flapAgainTime * 20f + 0.1f;
	}

	float flapAgainTimer = 0;
	int modder2 = 0;

	Vector3 flapForceUp = new Vector3(0f, 1300f, 0f);
	Vector3 flapForceDown = new Vector3(0f, -600f, 0f);
	float flapAgainTime = 0.1f;

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		if (UnityEngine.Random.value < 0.35f)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Laugh);

			ownerBossScript.PlaySound(UnityEngine.Random.value < 0.5f ? BossSound.Laugh3 : BossSound.Laugh2);
		}
		else
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Puke);

			ownerBossScript.PlaySound(UnityEngine.Random.value < 0.5f ? BossSound.Laugh3 : BossSound.Laugh2);
		}

		this.ownerBossScript.leftHand.GetComponent<Rigidbody>().useGravity = false;
		this.ownerBossScript.rightHand.GetComponent<Rigidbody>().useGravity = false;
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);

		// Uses Time.deltaTime rather than the parameter. The zero start fires the first stroke at
		// once.
		flapAgainTimer -= Time.deltaTime;

		if (flapAgainTimer <= 0f)
		{
			// modder2 is never reset, so the stroke order depends on the count left by any earlier
			// run of this object.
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

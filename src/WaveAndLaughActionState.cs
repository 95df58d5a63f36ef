/*
 * Waves one randomly chosen hand. Its gravity is turned off on entry, up and down accelerations of
 * 300 alternate every 0.18 seconds, and LeaveState turns gravity back on for the same stored hand.
 * About a third of the time entry shows a taunt face with a sputter, otherwise a laughing face
 * with a laugh.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveAndLaughActionState : BossActionState
{
	public WaveAndLaughActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.WaveAndLaugh;
		// 0.18 * 6 + 0.1 = 1.18 seconds, about six strokes.
		this.actionTime = this.flapAgainTime * 6f + 0.1f;
	}

	float flapAgainTimer = 0;
	int modder2 = 0;
	/// <summary>
	/// Kept so LeaveState restores gravity on the hand that lost it.
	/// </summary>
	GameObject selectedHand;

	Vector3 flapForceUp = new Vector3(0f, 300f, 0f);
	Vector3 flapForceDown = new Vector3(0f, -300f, 0f);
	float flapAgainTime = 0.18f;

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		if (UnityEngine.Random.value < 0.35f)
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Taunt);

			ownerBossScript.PlaySound(BossSound.Sputter);
		}
		else
		{
			this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Laugh);

			ownerBossScript.PlaySound(UnityEngine.Random.value < 0.5f ? BossSound.Laugh4 : BossSound.Laugh2);
		}
		
		selectedHand = UnityEngine.Random.value < 0.5f ? this.ownerBossScript.leftHand.gameObject : this.ownerBossScript.rightHand.gameObject;
		selectedHand.GetComponent<Rigidbody>().useGravity = false;
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);

		// The timer starts at zero, so the first upward stroke fires on the first update.
		flapAgainTimer -= Time.deltaTime;

		if (flapAgainTimer <= 0f)
		{
			if (modder2 % 2 == 0)
			{
				selectedHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceUp, ForceMode.Acceleration);
			}
			else
			{
				selectedHand.GetComponent<Rigidbody>().AddRelativeForce(flapForceDown, ForceMode.Acceleration);
			}

			modder2++;

			flapAgainTimer = this.flapAgainTime;
		}
	}

    public override void LeaveState(BossActionStateID nextState)
    {
        selectedHand.GetComponent<Rigidbody>().useGravity = true;
    }
}

/*
 * Makes the boss dance by pushing its feet, body and hands with acceleration pulses every 0.6
 * seconds, following a seven-beat pattern kept in the modder counter. EnterState sets a taunt
 * face, sometimes plays a sound and raises body mass to 50, and LeaveState puts the saved mass
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dance3ActionState : BossActionState
{
	public Dance3ActionState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.Dance3;
		// The field initializer has already set danceAgainTime by now, so this is 0.6 * 18 + 0.1 =
		// 10.9 seconds.
		this.actionTime = this.danceAgainTime * 18f + 0.1f;
	}

	float originalBodyMass;

	/// <summary>
	/// Starts at zero, so on a fresh object the first beat fires on the first update.
	/// </summary>
	float danceAgainTimer = 0;
	int modder = 0;
	Vector3 forceLeft = new Vector3(-400f, 1500f, 0f);
	Vector3 forceRight = new Vector3(400f, 1500f, 0f);
	Vector3 forceUp = new Vector3(0f, 70f, 0f);
	float danceAgainTime = 0.6f;

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);

		this.ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Taunt);

		originalBodyMass = ownerBossScript.body.GetComponent<Rigidbody>().mass;
		ownerBossScript.body.GetComponent<Rigidbody>().mass = 50f;

		if (Random.value < 0.4f)
		{
			ownerBossScript.PlaySound(BossSound.Sputter);
		}
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);

		danceAgainTimer -= deltaTime;

		if (danceAgainTimer <= 0f)
		{
			danceAgainTimer = this.danceAgainTime;

			// Starting from modder 0, the beats run: left foot, left foot, right foot, body up
			// plus right hand, right foot, right foot, body up plus left hand. After that modder
			// is 0 again.
			if (modder < 2)
			{
				modder++;

				this.ownerBossScript.leftFoot.GetComponent<Rigidbody>().AddRelativeForce(forceLeft, ForceMode.Acceleration);
			}
			else if (modder % 3 == 0)
			{
				modder++;

				if (modder >= 6)
				{
					modder = 0;
				}

				this.ownerBossScript.body.GetComponent<Rigidbody>().AddForce(forceUp, ForceMode.Acceleration);

				if (modder == 0)
				{
					this.ownerBossScript.leftHand.GetComponent<Rigidbody>().AddRelativeForce(0, 400, 0, ForceMode.Acceleration);
				}
				else
				{
					this.ownerBossScript.rightHand.GetComponent<Rigidbody>().AddRelativeForce(0, 400, 0, ForceMode.Acceleration);
				}
			}
			else
			{
				modder++;

				this.ownerBossScript.rightFoot.GetComponent<Rigidbody>().AddRelativeForce(forceRight, ForceMode.Acceleration);
			}
		}
	}

    public override void LeaveState(BossActionStateID nextState)
    {

		ownerBossScript.body.GetComponent<Rigidbody>().mass = originalBodyMass;
	}
}

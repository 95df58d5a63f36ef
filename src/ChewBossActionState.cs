using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boss chews on a parasite that got into it, its head bobbing until the parasite pops out.
/// </summary>
public class ChewBossActionState : BossActionState
{
	private const float CHEW_INTERVAL = 0.2f;

	/// <summary>
	/// Speed added to the head at each bob, up and down in turn.
	/// </summary>
	private const float CHEW_SPEED = 2f;

	private float chewTimer;
	private bool chewUp;

	public ChewBossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine)
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.Chew;
	}

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		actionTime = UnityEngine.Random.Range(1f, 2f);
		chewTimer = 0f;
		chewUp = true;

		if (ownerBossScript.bossLWFSprite != null)
		{
			ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.DumbDumb);
		}
		ownerBossScript.PlaySound(BossSound.Sputter);
	}

	public override void UpdateState(float deltaTime)
	{
		chewTimer += deltaTime;
		if (chewTimer >= CHEW_INTERVAL)
		{
			chewTimer -= CHEW_INTERVAL;
			Rigidbody headBody = ownerBossScript.head.rigidbody;
			if (headBody != null)
			{
				headBody.AddRelativeForce((chewUp ? Vector3.up : Vector3.down) * CHEW_SPEED, ForceMode.VelocityChange);
			}
			chewUp = !chewUp;
		}
		base.UpdateState(deltaTime);
	}

	public override void LeaveState(BossActionStateID nextState)
	{
	}
}

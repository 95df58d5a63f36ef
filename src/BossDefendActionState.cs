using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boss shields itself and cannot be hurt; the state ends after DEFEND_TIME, or at once when the
/// shield is broken.
/// </summary>
public class BossDefendActionState : BossActionState
{
	private const string SHIELD_PREFAB_PATH = "Boss/BossShieldPrefab";

	/// <summary>
	/// BossScript waits five seconds after starting a defend before its next idle action.
	/// </summary>
	private const float DEFEND_TIME = 5f;

	/// <summary>
	/// The shield sits this far in front of the body, so it is drawn over the boss.
	/// </summary>
	private const float SHIELD_Z_OFFSET = 0.5f;

	private GameObject shieldObject;
	private BodyPartShield shield;
	private bool hasShield;

	public BossDefendActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine)
		: base(ownerBossScript, ownerBossMachine)
	{
		stateID = BossActionStateID.BossDefend;
		actionTime = DEFEND_TIME;
	}

	public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
	{
		base.EnterState(previousState, parameters);
		actionTime = DEFEND_TIME;

		ownerBossScript.SetBossInvincible();
		if (ownerBossScript.bossLWFSprite != null)
		{
			ownerBossScript.bossLWFSprite.SetBossExpression(BossExpression.Taunt);
		}

		shield = null;
		GameObject shieldPrefab = Resources.Load(SHIELD_PREFAB_PATH) as GameObject;
		if (shieldPrefab != null)
		{
			Transform body = ownerBossScript.body.transform;
			shieldObject = Object.Instantiate(shieldPrefab, body.position + Vector3.back * SHIELD_Z_OFFSET, Quaternion.identity) as GameObject;
			shieldObject.transform.parent = body;
			shield = shieldObject.GetComponentInChildren<BodyPartShield>();
			if (shield != null)
			{
				shield.attachedBoss = ownerBossScript;
				shield.DelayedStart();
			}
			else
			{
				Object.Destroy(shieldObject);
				shieldObject = null;
			}
		}
		hasShield = shield != null;
	}

	public override void UpdateState(float deltaTime)
	{
		// A broken shield is gone (Unity null), which ends the defence early.
		if (hasShield && shield == null)
		{
			hasShield = false;
			ownerBossMachine.StateCompletedHandler(stateID);
			return;
		}
		base.UpdateState(deltaTime);
	}

	public override void LeaveState(BossActionStateID nextState)
	{
		ownerBossScript.RemoveBossInvincible();
		// The whole shield goes, whichever of its objects holds the shield part.
		if (shieldObject != null)
		{
			Object.Destroy(shieldObject);
		}
		shieldObject = null;
		shield = null;
		hasShield = false;
	}
}

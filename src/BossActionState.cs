/*
 * Base for boss action states. EnterState zeroes the timer, which matters because instances are
 * reused across entries. The default UpdateState reports completion to the machine once more than
 * actionTime seconds have passed, 0.35 by default.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BossActionState
{	
	protected BossScript ownerBossScript;
	protected BossActionMachine ownerBossMachine;

    protected BossActionStateID stateID;
	protected float actionTimer = 0.0f;
	protected float actionTime = 0.35f;

	public BossActionState(BossScript ownerBossScript, BossActionMachine ownerBossMachine)
	{
		this.ownerBossScript = ownerBossScript;
		this.ownerBossMachine = ownerBossMachine;
	}

    public BossActionStateID ID
    {
        get
        {
            return this.stateID;
        }
    }
	public virtual void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters = null)
	{
		this.actionTimer = 0.0f;
	}
	
	public virtual void UpdateState(float deltaTime)
	{
		this.actionTimer += deltaTime;
		// A subclass that overrides UpdateState without calling this never finishes on its own.
		if (actionTimer > actionTime)
		{
			ownerBossMachine.StateCompletedHandler(this.stateID);
		}
	}
	
	public abstract void LeaveState(BossActionStateID nextState);
}

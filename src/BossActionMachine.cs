/*
 * Drives one boss through action states, one active at a time. States are built on first use by
 * CreateBossActionState and cached per ID, so each later entry reuses the same object with
 * whatever fields it kept. Each frame the active state gets the frame time; a state ends itself by
 * calling StateCompletedHandler, which falls back to the default state. Outside callers go through
 * PlayState, where the numeric order of BossActionStateID serves as priority, so a request only
 * replaces a state with a lower ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossActionMachine : MonoBehaviour
{	
	public BossActionStateID CurrentStateID
	{
		get
		{
			return currentStateID;
		}
	}
	
	public BossActionState CurrentState
	{
		get
		{
			return currentState;
		}
	}

	/// <summary>
	/// If the boss is resting in the old default, it moves at once to the new one. That move goes
	/// through PlayState, so the priority check still applies. Otherwise the new default only takes
	/// effect at the next completion.
	/// </summary>
	public void ChangeDefaultActionState(BossActionStateID newDefaultStateID)
	{
		if (this.defaultActionStateID == this.currentStateID)
		{
			this.PlayState(newDefaultStateID);
		}

		this.defaultActionStateID = newDefaultStateID;
	}
	
	/// <summary>
	/// Does not switch the current state; Idle only becomes the fallback for the next completion.
	/// </summary>
	public void ResetDefaultActionState()
	{
		this.defaultActionStateID = BossActionStateID.Idle;
	}
	
	public BossScript ownerBossScript;
	
	/// <summary>
	/// Cache of state objects keyed by ID, filled on first use and built with the project's
	/// comparer.
	/// </summary>
	private Dictionary<BossActionStateID, BossActionState> bossActionStates;
	private BossActionStateID currentStateID;
	private BossActionState currentState;
	/// <summary>
	/// State entered when a state completes without naming a next state.
	/// </summary>
	private BossActionStateID defaultActionStateID = BossActionStateID.Idle;

    void Awake()
	{		
		bossActionStates = new Dictionary<BossActionStateID, BossActionState>(GHComparers.BossActionStateIDComparer);
		// Starts in Idle. No state is active yet, so nothing is left, and Idle receives
		// default(BossActionStateID) as its previous state.
		this.SwitchToState(BossActionStateID.Idle);
	}

	void Update()
	{
		if (currentState != null)
		{
			currentState.UpdateState(Time.deltaTime);
		}
	}
	
	public void PlayState(BossActionStateID stateID, Dictionary<string, object> parameters = null)
	{
		// A request for an ID numerically equal to or below the current one is dropped, including
		// a request for the current state itself; only a strictly higher ID gets through.
		if (currentStateID >= stateID)
		{
			return;
		}
		
		this.SwitchToState(stateID, parameters);
	}

	public void StateCompletedHandler(BossActionStateID completedState, BossActionStateID nextState = BossActionStateID.Idle)
	{
		// Idle here means no explicit follow-up, so the machine returns to the default state,
		// which may itself be something other than Idle.
		if (nextState == BossActionStateID.Idle)
		{
			this.SwitchToState(defaultActionStateID, null);
		}
		else
		{
			this.SwitchToState(nextState);
		}
	}

	/// <summary>
	/// Switches without the priority check; Awake and the completion handler come through here.
	/// </summary>
	private void SwitchToState(BossActionStateID newStateID, Dictionary<string, object> parameters = null)
	{
		BossActionState toState = null;
		if (bossActionStates.ContainsKey(newStateID))
		{
			toState = bossActionStates[newStateID];
		}
		else
		{
			toState = this.CreateBossActionState(newStateID, ownerBossScript, this);
			bossActionStates.Add(newStateID, toState);
		}
		
		// The old state is left before the new one is entered, so cleanup such as restoring hand
		// gravity runs first.
		if (currentState != null)
		{
			currentState.LeaveState(newStateID);
		}
		
		// currentStateID still holds the outgoing ID here, and that is what the new state receives
		// as previousState; the field is updated only afterwards.
		toState.EnterState(currentStateID, parameters);
		
		currentStateID = newStateID;
		currentState = toState;
	}
	
	private BossActionState CreateBossActionState(BossActionStateID stateID, BossScript ownerBossScript, BossActionMachine ownerBossMachine)
	{
		// Each case wraps the shared boss script and this machine in the matching state class, and
		// that class sets its own stateID.
		switch (stateID)
		{
			case BossActionStateID.Dead:
			{
				DeadBossActionState action = new DeadBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Dance1:
			{
				Dance1ActionState action = new Dance1ActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Dance2:
			{
				Dance2ActionState action = new Dance2ActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Dance3:
			{
				Dance3ActionState action = new Dance3ActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.WaveAndLaugh:
			{
				WaveAndLaughActionState action = new WaveAndLaughActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Fly:
			{
				FlyActionState action = new FlyActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Flap:
			{
				FlapActionState action = new FlapActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Idle:
			{
				IdleBossActionState action = new IdleBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.BossBattle:
			{
				BossBattleBossActionState action = new BossBattleBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.ExpressionLowPriority:
			{
				ExpressionLowPriorityActionState action = new ExpressionLowPriorityActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.ExpressionHighPriority:
			{
				ExpressionHighPriorityActionState action = new ExpressionHighPriorityActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Ouch:
			{
				OuchBossActionState action = new OuchBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Revive:
			{
				ReviveBossActionState action = new ReviveBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Disgusted:
			{
				DigustedBossActionState action = new DigustedBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.HitInTheNuts:
			{
				HitInTheNutsActionState action = new HitInTheNutsActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.RunAroundScreen:
			{
				RunAroundScreenState action = new RunAroundScreenState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.BossDefend:
			{
				BossDefendActionState action = new BossDefendActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Electrocute:
			{
				ElectrocuteActionState action = new ElectrocuteActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
			case BossActionStateID.Dizzy:
			{
				DizzyBossActionState action = new DizzyBossActionState (ownerBossScript, ownerBossMachine);
				return action;
			}
            case BossActionStateID.FluReaction:
            {
                FluReactionBossActionState action = new FluReactionBossActionState(ownerBossScript, ownerBossMachine);
                return action;
            }
            case BossActionStateID.Chew:
            {
                ChewBossActionState action = new ChewBossActionState(ownerBossScript, ownerBossMachine);
                return action;
            }
			// IDs without a case yield null.
			default:
			{
				return null;
			}
		}
	}
}

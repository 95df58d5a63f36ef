// BossActionMachine.PlayState only switches to a higher value, so the order is the priority order.
public enum BossActionStateID
{
	Idle,
	BossBattle,
	Dance1,
	Dance2,
	Dance3,
	WaveAndLaugh,
	Fly,
	Flap,
	ExpressionLowPriority,
	Ouch,
	ExpressionHighPriority,
	Disgusted,
	HitInTheNuts,
	FluReaction,
	Chew,
	Dizzy,
	Electrocute,
	BossDefend,
	RunAroundScreen,
	Dead,
	// Above Dead: BossScript plays it on a boss that is still in the Dead state.
	Revive
}

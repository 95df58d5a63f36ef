/// <summary>
/// How an LWF clip plays: once, looping, or held stopped.
/// </summary>
public enum LWFAnimationClipType
{
	PlayOnce,
	Loop,
	Stop
}

/// <summary>
/// None comes first, so it is the value a field holds before it is set.
/// </summary>
public enum PlayerAnimations
{
	None,
	Stand,
	Attack1,
	Attack2,
	Attack3,
	Attack4,
	Attack5,
	ShadowStart,
	ShadowLoop,
	ShadowEnd,
	Victory
}

public enum StickFighterAnimations
{
	None,
	Drop,
	Idle_1,
	Idle_2,
	Idle_3,
	Idle_4,
	Idle_5,
	Toward_1,
	Toward_2,
	Toward_3,
	Toward_4,
	Toward_5,
	AttackLoop_1,
	AttackLoop_2,
	AttackLoop_3,
	Away_1,
	Away_2,
	Away_3,
	Away_4,
	Away_5
}

public enum ExplodingWhaleAnim
{
	None,
	Enter,
	Land,
	Idle,
	Grow
}

public enum SamuraiSwordAnimation
{
	Anim1,
	Anim2,
	Anim3,
	Anim4,
	Anim5
}

public enum WeaponAnimations
{
	Default
}

public enum GhostPaintingAnimations
{
	GhostEnter,
	GhostLoop,
	GhostExit
}

public enum IntroAnimations
{
	Scene01,
	Scene02,
	Scene03
}

/*
 * Wraps LWFSprite's string animation names in the PlayerAnimations enum: default and current
 * animation, plus start and complete callbacks, are re-exposed as enum values. Awake hooks the
 * base delegates and loops Stand. Start then plays a fixed attack sequence through the base queue.
 * Whenever an animation completes and the queue is empty, the default animation loops again.
 */
using UnityEngine;
using System;

public class PlayerLWFSprite : LWFSprite {

	public Action<PlayerAnimations> animationStartDelegate;
	public Action<PlayerAnimations> animationCompleteDelegate;

	public new PlayerAnimations defaultAnimation {
		get {
			return GetEnum(base.defaultAnimation);
		}
	}
	public new PlayerAnimations currentAnimation {
		get {
			return GetEnum(base.currentAnimation);
		}
	}

	/// <summary>
	/// Enum.Parse throws ArgumentException for a string that is not a PlayerAnimations member name,
	/// so every name the base class reports must match one.
	/// </summary>
	protected PlayerAnimations GetEnum(string animString)
	{
		var result = System.Enum.Parse(typeof(PlayerAnimations), animString);
		if(result != null)
		{
			return (PlayerAnimations)result;
		}
		else
		{
			return PlayerAnimations.None;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Subscribed before the first PlayAnimation call, so the start of the default loop is
		// already forwarded.
		base.animationStartDelegate += AnimationStartHandler;
		base.animationCompleteDelegate += AnimationCompleteHandler;

		SetDefaultAnimation(PlayerAnimations.Stand);
		PlayAnimation(defaultAnimation, LWFAnimationClipType.Loop);
	}

	void Start()
	{
		// Attack1 plays at once and the rest wait in the queue. ShadowLoop and Victory are queued
		// as loops with an argument of 3.
		PlayAnimation(PlayerAnimations.Attack1, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.Attack2, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.Attack3, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.Attack4, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.Attack5, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.ShadowStart, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.ShadowLoop, LWFAnimationClipType.Loop, 3);
		QueueAnimation(PlayerAnimations.ShadowEnd, LWFAnimationClipType.PlayOnce);
		QueueAnimation(PlayerAnimations.Victory, LWFAnimationClipType.Loop, 3);
	}

	protected void AnimationStartHandler(string animationEnum)
	{
		if(animationStartDelegate != null)
		{
			animationStartDelegate(GetEnum(animationEnum));
		}
	}

	protected void AnimationCompleteHandler(string animationEnum)
	{
		if(animationCompleteDelegate != null)
		{
			animationCompleteDelegate(GetEnum(animationEnum));
		}

		// Checked after listeners run, so a listener that queues another animation prevents the
		// fallback to the default loop.
		if(animationQueue.Count == 0)
		{
			PlayAnimation(defaultAnimation, LWFAnimationClipType.Loop);
		}
	}
}

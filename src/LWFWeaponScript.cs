using UnityEngine;

/// <summary>
/// Weapon drawn by an LWF animation; subclasses hear the end of each clip through
/// AnimationCompleteHandler.
/// </summary>
public class LWFWeaponScript : WeaponScript
{
	public LWFSprite lwfSprite;
	public AudioClip[] destroySounds;

	protected override void Awake()
	{
		base.Awake();
		if (lwfSprite == null)
		{
			lwfSprite = GetComponentInChildren<LWFSprite>();
		}
		if (lwfSprite != null)
		{
			lwfSprite.animationCompleteDelegate += AnimationCompleteHandler;
		}
	}

	protected override void OnDestroy()
	{
		if (lwfSprite != null)
		{
			lwfSprite.animationCompleteDelegate -= AnimationCompleteHandler;
		}
		base.OnDestroy();
	}

	protected virtual void AnimationCompleteHandler(string animation)
	{
	}
}

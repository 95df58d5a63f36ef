/*
 * Wraps LWFSprite so finisher code deals in FinisherAnimations values instead of animation name
 * strings. Awake hooks the base string delegates and re-raises each event through the typed
 * delegate of the same name. The hiding properties parse the base names the same way. Initialize
 * also counts the finisher's scenes, which FinisherController reads.
 */
using System;
using UnityEngine;

public class FinisherLWFSprite : LWFSprite
{
    public Action<FinisherAnimations> animationStartDelegate;
    public Action<FinisherAnimations> animationCompleteDelegate;

    
    public int scenesInFinisher { get; private set; }
    public new FinisherAnimations defaultAnimation
    {
        get
        {
            return GetEnum(base.defaultAnimation);
        }
    }
    public new FinisherAnimations currentAnimation
    {
        get
        {
            return GetEnum(base.currentAnimation);
        }
    }

    protected FinisherAnimations GetEnum(string animString)
    {
        object result = Enum.Parse(typeof(FinisherAnimations), animString);
        if (result != null)
        {
            return (FinisherAnimations)result;
        }
        else
        {
            return FinisherAnimations.None;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        base.animationStartDelegate += AnimationStartHandler;
        base.animationCompleteDelegate += AnimationCompleteHandler;
    }

    /// <summary>
    /// Counts consecutive scenes from 1 up to 10, stopping at the first missing one, then adds one
    /// if a Mash animation exists. For example, scenes 1 to 3 plus Mash give 4, while scenes 1, 2
    /// and 4 without Mash give 2.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        scenesInFinisher = 0;
        for (int i = 1; i <= 10; i++)
        {
            if (AnimationInfoExists((FinisherAnimations)i))
            {
                scenesInFinisher = i;
            }
            else
            {
                break;
            }
        }
        if (AnimationInfoExists(FinisherAnimations.Mash))
        {
            scenesInFinisher++;
        }
    }
    protected void AnimationStartHandler(string animationEnum)
    {
        if (animationStartDelegate != null)
        {
            animationStartDelegate(GetEnum(animationEnum));
        }
    }
    protected void AnimationCompleteHandler(string animationEnum)
    {
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(GetEnum(animationEnum));
        }
    }
    
    
    
}

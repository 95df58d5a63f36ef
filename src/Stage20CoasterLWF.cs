/*
 * Plays the roller coaster's LWF animation. Awake hooks the base class's string-named start and
 * complete events and re-raises them as PlayerAnimations values through this class's own
 * delegates, which Stage20CoasterHit listens to. Start runs an endless loop: wait 15 to 24
 * seconds, then play Coaster01 to Coaster04 two seconds apart. Each step plays a sound and sets
 * which of the three overlay objects are visible.
 */
using System;
using UnityEngine;
using System.Collections;

public class Stage20CoasterLWF : LWFSprite
{
    public GameObject Overlay1, Overlay2, Overlay3;

    /// <summary>
    /// GetEnum matches these member names against the animation name strings.
    /// </summary>
    public enum PlayerAnimations
    {
        None,
        Coaster01,
        Coaster02,
        Coaster03,
        Coaster04,
    }

    public PlayerAnimations defaultAnimation
    {
        get
        {
            return GetEnum(base.defaultAnimation);
        }
    }
    public PlayerAnimations currentAnimation
    {
        get
        {
            return GetEnum(base.currentAnimation);
        }
    }
    protected PlayerAnimations GetEnum(String animString)
    {
        // Enum.Parse matches by exact member name, so "Coaster02" becomes
        // PlayerAnimations.Coaster02; a string that is not a member name makes it throw.
        object animation = Enum.Parse(typeof(PlayerAnimations), animString);
        if (animation != null)
        {
            return (PlayerAnimations)(int)animation;
        }
        return PlayerAnimations.None;
    }

    protected override void Awake()
    {
        base.Awake();
        base.animationStartDelegate += AnimationStartHandler;
        base.animationCompleteDelegate += AnimationCompleteHandler;
        // Starts with None as the default animation until the cycle plays.
        SetDefaultAnimation(PlayerAnimations.None);
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(CoasterCycle());
    }

    IEnumerator CoasterCycle()
    {
        while (true)
        {
            // The integer Range excludes its maximum, so the wait is 15 to 24 whole seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(15, 25));
            AudioController.instance.PlaySound(SoundEnum.RollerCoaster, null, 1f);

            // Hides all overlays for the first leg. Only Overlay1 is shown for Coaster02, and all
            // three for Coaster03 and Coaster04.
            Overlay1.SetActive(false);
            Overlay2.SetActive(false);
            Overlay3.SetActive(false);

            PlayAnimation(PlayerAnimations.Coaster01, LWFAnimationClipType.PlayOnce);

            yield return new WaitForSeconds(2f);
            AudioController.instance.PlaySound(SoundEnum.RollerCoaster2, null, 0.2f);

            Overlay1.SetActive(true);
            Overlay2.SetActive(false);
            Overlay3.SetActive(false);

            PlayAnimation(PlayerAnimations.Coaster02, LWFAnimationClipType.PlayOnce);

            yield return new WaitForSeconds(2f);
            AudioController.instance.PlaySound(SoundEnum.RollerCoaster2, null, 0.1f);

            Overlay1.SetActive(true);
            Overlay2.SetActive(true);
            Overlay3.SetActive(true);

            PlayAnimation(PlayerAnimations.Coaster03, LWFAnimationClipType.PlayOnce);

            yield return new WaitForSeconds(2f);
            AudioController.instance.PlaySound(SoundEnum.RollerCoaster, null, 0.1f);

            Overlay1.SetActive(true);
            Overlay2.SetActive(true);
            Overlay3.SetActive(true);

            // Coaster04 is still playing when the loop returns to its wait, and the next ride
            // starts 15 to 24 seconds later.
            PlayAnimation(PlayerAnimations.Coaster04, LWFAnimationClipType.PlayOnce);
        }
    }

    /// <summary>
    /// Typed events carrying the parsed animation. They are null until someone subscribes, and both
    /// handlers check for null before invoking.
    /// </summary>
    public Action<PlayerAnimations> animationStartDelegate = null;
    public Action<PlayerAnimations> animationCompleteDelegate = null;

    protected void AnimationStartHandler(String animationEnum)
    {
        if (animationStartDelegate != null)
        {
            animationStartDelegate(GetEnum(animationEnum));
        }
    }

    protected void AnimationCompleteHandler(String animationEnum)
    {
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(GetEnum(animationEnum));
        }
    }
}

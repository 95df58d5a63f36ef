/*
 * Drives a stage's front and back boss LWF animations through a finisher using GameController
 * events. Start subscribes the three finisher handlers, and OnDestroy removes them. When a
 * finisher starts, BigJoe is flagged as busy, and handlers are hooked for animation completion and
 * boss wake-up. Completed action groups pick the scene clips. FinisherDone plays Scene03 if Mash
 * was reached and Idle otherwise. Scene03's end chains into a looping Wait03. When the boss wakes,
 * Idle returns and the BigJoe flag clears.
 */
using UnityEngine;
using System;

public class Stage30FinisherHandlerScript : MonoBehaviour {

    public LWFSprite bossFrontLWF;
    public LWFSprite bossBackLWF;
    public BigJoeController bigJoe;

    /// <summary>
    /// The handlers index this array as 0 Scene01, 2 Scene02, 3 Mash, 4 Scene03 and 5 Wait03.
    /// </summary>
    private string[] animations = {"Scene01", "Wait01", "Scene02", "Mash", "Scene03", "Wait03"};
    /// <summary>
    /// Set when Mash starts. FinisherDone reads it to choose Scene03 or Idle, then clears it.
    /// </summary>
    private bool finishedWholeAnimation = false;
//________________________________________________________________________________
	void Start () 
    {
        Singleton<GameController>.instance.BossFinisherActionCompleted += FinisherActionHandler;
        Singleton<GameController>.instance.BossFinisherStarted += FinisherStartedHandler;
        Singleton<GameController>.instance.BossFinisherDone += FinisherDoneHandler;
	}

    void OnDestroy () 
    {
        Singleton<GameController>.instance.BossFinisherActionCompleted -= FinisherActionHandler;
        Singleton<GameController>.instance.BossFinisherStarted -= FinisherStartedHandler;
        Singleton<GameController>.instance.BossFinisherDone -= FinisherDoneHandler;
    }

    /// <summary>
    /// Example: group 2 with 0 actions left plays Scene02. Group 3 with 1 left, or group 4 with 1
    /// or more left, plays Mash and sets the flag. Any other pair plays nothing.
    /// </summary>
    void FinisherActionHandler (int actionGroup, int actionsLeftInGroup)
    {
        if (actionGroup == 1 && actionsLeftInGroup == 0)
        {
            // Both sprites always get the same clip, so the front and back layers stay in step.
            bossFrontLWF.PlayAnimation(this.animations[0], LWFAnimationClipType.PlayOnce, 0);
            bossBackLWF.PlayAnimation(this.animations[0], LWFAnimationClipType.PlayOnce, 0);
        }
        else if (actionGroup == 2 && actionsLeftInGroup == 0)
        {
            bossFrontLWF.PlayAnimation(this.animations[2], LWFAnimationClipType.PlayOnce, 0);
            bossBackLWF.PlayAnimation(this.animations[2], LWFAnimationClipType.PlayOnce, 0);
        }
        else if (actionGroup == 3 && actionsLeftInGroup == 1)
        {
            bossFrontLWF.PlayAnimation(this.animations[3], LWFAnimationClipType.PlayOnce, 0);
            bossBackLWF.PlayAnimation(this.animations[3], LWFAnimationClipType.PlayOnce, 0);
            
            finishedWholeAnimation = true;
        }
        else if (actionGroup == 4 && actionsLeftInGroup >= 1)
        {
            bossFrontLWF.PlayAnimation(this.animations[3], LWFAnimationClipType.PlayOnce, 0);
            bossBackLWF.PlayAnimation(this.animations[3], LWFAnimationClipType.PlayOnce, 0);
            
            finishedWholeAnimation = true;
        }
    }

    void FinisherStartedHandler () 
    {
        if (bigJoe != null)
            bigJoe.isRunningFinisher = true;

        // AnimationComplete only reacts to the end of Scene03.
        bossFrontLWF.animationCompleteDelegate += AnimationComplete;
        
        // BossRespawned removes this handler itself, so it runs once per finisher.
        Singleton<BossController>.instance.bossWokeUpDelegate += BossRespawned;
    }

    void FinisherDoneHandler ()
    {
        if (finishedWholeAnimation == true)
        {
            bossFrontLWF.PlayAnimation(animations[4], LWFAnimationClipType.PlayOnce, 0);
            bossBackLWF.PlayAnimation(animations[4], LWFAnimationClipType.PlayOnce, 0);
            // This hides the FinisherController's own boss LWF while this stage's Scene03 plays.
            Singleton<FinisherController>.instance.bossLWF.gameObject.SetActive(false);
            finishedWholeAnimation = false;
        }
        else
        {
            //play idle
            bossFrontLWF.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
            bossBackLWF.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
        }
    }

    void AnimationComplete (string animation)
    {
        // Once Scene03 finishes, Wait03 loops until the boss wakes up.
        if (animation.Equals(animations[4]))
        {
            bossFrontLWF.PlayAnimation(animations[5], LWFAnimationClipType.Loop, 0);
            bossBackLWF.PlayAnimation(animations[5], LWFAnimationClipType.Loop, 0);
        }
    }

    void BossRespawned(string ownerId, bool isRespawn) {
        //play idle
        bossFrontLWF.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
        bossBackLWF.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
        if (bigJoe != null)
            bigJoe.isRunningFinisher = false;
        // The handler unsubscribes itself so that a later wake-up doesn't reset the animation
        // again.
        Singleton<BossController>.instance.bossWokeUpDelegate -= BossRespawned;
    }
}

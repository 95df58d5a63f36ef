using UnityEngine;
using System.Collections.Generic;

public class MultiTapFinisherActionInput : FinisherActionInput {
	#region Fields
    public tk2dSprite circleSprite;
    public AudioSource clickSound;
    public float maxSize = 3.0f;
    public float minSize = 1.0f;
    protected int totalTaps = 0;

	#endregion

	#region Public methods
	public override void ActivateActionInput(Vector3 inPosition, float actionTime, float actionReward, Dictionary<string, object> parameters) {
		base.ActivateActionInput(inPosition, actionTime, actionReward, parameters);	// Handles all the base activate input stuff
        inputLWF.PlayAnimation(FinisherInputAnimations.MultiTap, LWFAnimationClipType.Loop, 0);
        circleSprite.scale = Vector3.one * minSize;
        totalTaps = 0;
        Debug.Log("Multi tap engaged ");
	}

    void Start()
    {
        tutorialWaitTime = 0.75f;
    }
    #endregion

	#region Protected and private methods
    protected override void UpdateTutorialCheck()
    {
        // The hint appears only if no tap has landed once tutorialWaitTime has passed since
        // activation.
        if (totalTaps == 0 && tutorialGameObject != null && actionTimer < actionTime - tutorialWaitTime && !tutorialGameObject.activeInHierarchy)
        {
            tutorialGameObject.SetActive(true);
        }
    }
	protected override void TouchBegan(Vector3 touchPosition) {
		base.TouchBegan(touchPosition);								// Handles all the base stuff for the start of a tap
	}


	protected override void TouchEnd(Vector3 touchPosition) {
        base.TouchEnd(touchPosition);
        totalTaps++;
        // Grows linearly from minSize, reaching maxSize at 25 taps and growing past it after, e.g.
        // 10 taps with sizes 1 and 3 give 1.8.
        float fillAmount = minSize + (((float)totalTaps) / 25.0f) * (maxSize - minSize);
        circleSprite.scale = Vector3.one * fillAmount;
        clickSound.Play();
	}


	// When the action timer expires the mashing is over, so the action completes with the win animation
	protected override void ActionTimerExpired() {
        Debug.Log("Multi tap tiemr expired ");
		CompleteActionWithAnimation(FinisherInputAnimations.Tap_Win);
    }


	// Anything special that happens before the tap action ends
	protected override void ActionComplete()
    {
        // Pays per tap: 12 taps at reward 2 give 24 coins, the fraction dropped by the int cast.
        float reward = totalTaps * actionReward;
        Singleton<PlayerModel>.instance.AddGold((int)reward);
        Debug.Log("Reward player " + (int)reward);
        ownerFinisherController.FinisherActionCompleted(this, endTouchPosition, (int)reward);
        
	}


	// Failing a multi tap action does nothing
	public override void FailActionInput(Vector3 outPosition, FinisherInputAnimations anim) {
	}


	#endregion
}

/*
 * Plays the dragon body's looping idle animation; Attack plays the attack clip once and queues the
 * idle loop after it.
 */
using UnityEngine;

public class DragonBodyScript : MonoBehaviour
{
	public LWFSprite lwf;

	// Use this for initialization
	void Start ()
	{
		lwf.PlayAnimation ("Idle_Body", LWFAnimationClipType.Loop, 0);
	}

	void Destroy ()
	{
	}

	public void Attack ()
	{
		lwf.PlayAnimation ("AttackHead_Body", LWFAnimationClipType.PlayOnce, 0);
		lwf.QueueAnimation ("Idle_Body", LWFAnimationClipType.Loop, 0);
	}
}

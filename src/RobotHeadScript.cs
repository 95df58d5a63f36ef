/*
 * Each cycle waits three seconds, starts both steam effects and a looping steam sound, then swings
 * the head 40 degrees over four seconds and plays a move sound. When the swing ends it stops the
 * steam and its audio and starts the cycle again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RobotHeadScript : MonoBehaviour
{

	public ParticleSystem steamLeft;
	public ParticleSystem steamRight;
	
	private bool lastRotatedLeft = true;

	// Use this for initialization
	void Start()
	{
		steamLeft.Stop(true);
		steamRight.Stop(true);
		StartCoroutine("RotateRobotHead");
	}

	// Continuously rotate head at intervals
	IEnumerator RotateRobotHead()
	{
		yield return new WaitForSeconds(3.0f);

		steamLeft.Play(true);
        steamRight.Play(true);

        AudioSource steamAudio = AudioController.instance.PlaySound(SoundEnum.SteamLoop, gameObject, 0.3f);
        steamAudio.loop = true;

		yield return new WaitForSeconds(0.3f);

		// The direction flips each cycle, so the head swings out by 40 degrees and back rather
		// than turning further each time.
		GHTool.RotateBy(gameObject, Vector3.forward * 40f * (lastRotatedLeft? 1 : -1), 4.0f, 0.0f, EZAnimation.EASING_TYPE.BounceInOut);

		lastRotatedLeft = !lastRotatedLeft;

        yield return new WaitForSeconds(0.1f);

        AudioController.instance.PlaySound(SoundEnum.RobotMove, gameObject, 0.5f);
		
        // Together with the 0.1-second wait, this makes 4 seconds after RotateBy, which matches
        // the swing's length.
        yield return new WaitForSeconds(3.9f);
        
        steamLeft.Stop(true);
        steamRight.Stop(true);
        steamAudio.Stop();
        // The steam AudioSource is stopped and destroyed every cycle; the next cycle gets a new
        // one from PlaySound.
        Destroy(steamAudio);
		StartCoroutine("RotateRobotHead");
	}
}

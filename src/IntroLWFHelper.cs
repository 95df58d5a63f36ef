/*
 * Plays a three-scene intro on three LWF sprites in lockstep. Each sprite's completion handler
 * bumps its own counter and then checks the combined total. A total of 3 means every sprite
 * finished scene 1, so scene 2 starts; 6 hands off to the narrator and fades the boss yelling; 9
 * destroys the object. Scene 3 begins only when StartScene3 is called, and coroutines layer timed
 * sounds over each scene.
 */
using UnityEngine;
using System.Collections;

public class IntroLWFHelper : MonoBehaviour {
	
	public GameObject scene1Background;
	
	public IntroLWFSprite bossLWF;
	public IntroLWFSprite backLWF;
	public IntroLWFSprite frontLWF;
	
	private int bossAnimsPlayed;
	private int backAnimsPlayed;
	private int frontAnimsPlayed;
	
	public AudioClip robotBossYelling;
	public AudioClip bossYelling;
	public AudioClip robotArms;
	public AudioClip lightning;
	public AudioClip[] slapSound;
	
	private AudioSource bossYellingAudioSource;
	
	// Start is called before the first frame update
	void Start () {
		
		if(GameModel.IsIPad())
		{
			scene1Background.transform.localPosition = new Vector3 (0, 3.2f, 2); 
		}
		
		// The handlers are subscribed in Start, so any completion that fires before Start runs
		// goes uncounted and the scene totals are never reached.
		bossLWF.animationCompleteDelegate += BossAnimationCompleteHandler;
		backLWF.animationCompleteDelegate += BackAnimationCompleteHandler;
		frontLWF.animationCompleteDelegate += FrontAnimationCompleteHandler;

		
	}
	
	public void StartAnimations()
	{
		bossLWF.PlayAnimation(IntroAnimations.Scene01, LWFAnimationClipType.PlayOnce);
		backLWF.PlayAnimation(IntroAnimations.Scene01, LWFAnimationClipType.PlayOnce);
		frontLWF.PlayAnimation(IntroAnimations.Scene01, LWFAnimationClipType.PlayOnce);
		
		bossLWF.SetBossSheet(Singleton<BossModel>.instance.GetBossInfo(BossID.JoeOffice));
		
		StartCoroutine(Scene1AudioHelper());
	}

	public float bossYellingDelay = 0.5f;
	public float lightningDelay = 1.5f;
	/// <summary>
	/// Waits a frame, then loops the robot yell together with the arm sound. After bossYellingDelay
	/// it swaps the robot yell for a looping boss yell, kept for the later fade, and after
	/// lightningDelay more it plays lightning. With the defaults, lightning comes about 2 s in.
	/// </summary>
	IEnumerator Scene1AudioHelper()
	{
		yield return null;
		
		var robo = AudioController.instance.PlaySound(robotBossYelling);
		robo.loop = true;
		
		AudioController.instance.PlaySound(robotArms);
		
		yield return new WaitForSeconds (bossYellingDelay);
		
		robo.Stop();
		
		bossYellingAudioSource = AudioController.instance.PlaySound(bossYelling);
		bossYellingAudioSource.loop = true;
		
		yield return new WaitForSeconds (lightningDelay);
		
		AudioController.instance.PlaySound (lightning);
		
	}
	
	public float waitSlapTime = 1f;
	public float betweenSlapTime = 0.3f;
	public int numSlaps = 5;
	
	IEnumerator Scene2AudioHelper()
	{
		yield return null;
		
		// With the defaults, the first slap comes about 1 s after scene 2 starts and the fifth
		// about 2.2 s after.
		yield return new WaitForSeconds (waitSlapTime);
		
		for(int i = 0; i<numSlaps; i++)
		{
			AudioController.instance.PlaySound(slapSound);
			yield return new WaitForSeconds (betweenSlapTime);
		}
		
	}
	
	IEnumerator Scene3AudioHelper()
	{
		yield return null;
		
	}
	
	
	
	void BossAnimationCompleteHandler(string animationEnum)
	{
		bossAnimsPlayed++;
		CheckAndPlayScene2();
		CheckAndPlayScene3();
		CheckAndDestroy();
	}
	void BackAnimationCompleteHandler(string animationEnum)
	{
		backAnimsPlayed++;
		CheckAndPlayScene2();
		CheckAndPlayScene3();
		CheckAndDestroy();
	}
	void FrontAnimationCompleteHandler(string animationEnum)
	{
		frontAnimsPlayed++;
		CheckAndPlayScene2();
		CheckAndPlayScene3();
		CheckAndDestroy();
	}
	
	void CheckAndPlayScene2()
	{
		// The counts are summed rather than checked per sprite, so this relies on each sprite
		// completing exactly once per scene; the equality test makes it fire only once.
		if(bossAnimsPlayed + backAnimsPlayed + frontAnimsPlayed == 3)
		{
			Destroy(scene1Background.gameObject);
			if(GameModel.IsIPad())
			{
				transform.position = new Vector3(0, -4.9f, -10);
			}

			bossLWF.PlayAnimation(IntroAnimations.Scene02, LWFAnimationClipType.PlayOnce);
			backLWF.PlayAnimation(IntroAnimations.Scene02, LWFAnimationClipType.PlayOnce);
			frontLWF.PlayAnimation(IntroAnimations.Scene02, LWFAnimationClipType.PlayOnce);
			StartCoroutine(Scene2AudioHelper());
		}
		
	}
	void CheckAndPlayScene3()
	{
		if(bossAnimsPlayed + backAnimsPlayed + frontAnimsPlayed == 6)
		{
			
			Singleton<HUD>.instance.narrator.IntroTutorialAnimationCallback2(this);
			StartCoroutine(RampDownBossYelling());
			
			
		}
	}
	
	IEnumerator RampDownBossYelling()
	{
		float time = 0.5f;
		var timer = time;
		
		while(timer > 0)
		{
			// Volume falls linearly from 1 to 0 over 0.5 s; for example, at a timer of 0.25 it is
			// 0.5.
			bossYellingAudioSource.volume = timer / time;
			timer -= Time.deltaTime;
			
			yield return null;
		}
		
		// Destroys only the AudioSource component, which ends the loop, not the GameObject it sits
		// on.
		Destroy(bossYellingAudioSource);
	}

	public void StartScene3()
	{
		bossLWF.PlayAnimation(IntroAnimations.Scene03, LWFAnimationClipType.PlayOnce);
		backLWF.PlayAnimation(IntroAnimations.Scene03, LWFAnimationClipType.PlayOnce);
		frontLWF.PlayAnimation(IntroAnimations.Scene03, LWFAnimationClipType.PlayOnce);
		
		StartCoroutine(Scene3AudioHelper());
	}
	
	void CheckAndDestroy()
	{
		if(bossAnimsPlayed + backAnimsPlayed + frontAnimsPlayed >= 9)
		{
			Destroy(gameObject);
		}
		
	}
	
}

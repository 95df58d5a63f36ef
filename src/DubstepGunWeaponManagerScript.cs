/*
 * Drives a touch-held gun that fires in time with looping music. Touch Began aims at the nearest
 * boss and starts WubWub, which plays an intro and then starts LoopTheWubz and sets isLooping.
 * From then on FixedUpdate reads the playing AudioSource's sample position to track beats and
 * calls CheckBeatTime, which fires shots following a rhythm pattern. Touch Moved re-aims; Touch
 * Ended stops both coroutines and the audio, resets the beat state and parks the gun off-screen.
 * The LWF sprite switches clips at touch start, on each shot and whenever a clip completes.
 */
using UnityEngine;
using System.Collections;

public class DubstepGunWeaponManagerScript : GunWeaponManager
{
	public LWFSprite dubGunLWF;
    public float[] dubBPMs = new float[2];
    public float[] startWubDelay = new float[2];
    public AudioClip[] dubIntros = new AudioClip[2];
    public AudioClip[] dubSongs = new AudioClip[2];
    
    /// <summary>
    /// 100 BPM gives GetWaitTime 60/100 = 0.6 seconds per beat.
    /// </summary>
    private float songBPM = 100;
    /// <summary>
    /// Step lengths in beats between shots; CheckBeatTime indexes this with timingCount % (Length -
    /// 1), so with 11 entries the index cycles 0 to 9.
    /// </summary>
    private float[] timing = new float[] {1, 1, 0.5f, 0.5f, 0.5f, 0.5f, 1, 1, 1, 1, 1};
    
    private Vector3 lastEndPos = new Vector3();
    private bool bowSqueeWubWubWub;
    private int timingCount = 0;
    
    private AudioSource currentAudio;
    /// <summary>
    /// lastSample is the sample position of the last beat boundary; nextSample is the beat length
    /// in samples.
    /// </summary>
    private int lastSample;
    private int nextSample;
    private float timeUntilNextBeat;
    private bool isLooping;
    private BossScript boss;
    private ExplodingWhaleWeaponScript whaleScript;

    private float currentTimeStep;
    private float timeStepAccumulator;
    
	protected virtual void Start()
	{
		if ( dubGunLWF != null )
		{
			dubGunLWF.animationCompleteDelegate += AnimationCompleteDelegate;
		}
	}
    
    protected virtual void FixedUpdate()
    {
        if(isLooping && bowSqueeWubWubWub && currentAudio != null)
        {
            // A replay in LoopTheWubz starts the position over from zero, so the beat origin is
            // reset to match.
            if(currentAudio.timeSamples - lastSample < 0)
            {
                lastSample = 0;
            }
            
            bool wasFullBeat = false;
            // nextSample starts at 0, so the first tick after looping begins always counts as a
            // full beat.
            if((currentAudio.timeSamples - lastSample) >= nextSample)
            {
                wasFullBeat = true;
                if(currentAudio.clip != null)
                {
                    // The overshoot is carried into the next beat so beats don't drift: at 44100
                    // Hz a beat is 26460 samples, and reaching 27000 with lastSample 0 gives
                    // overshoot 540 and lastSample 26460.
                    int toggleErrorOffset = (currentAudio.timeSamples - lastSample) - nextSample;
                    lastSample = currentAudio.timeSamples - toggleErrorOffset;
                    nextSample = (int) (currentAudio.clip.frequency * GetWaitTime());
                }
            }
            // Seconds left in the current beat, used by CheckBeatTime to find how far into the
            // beat playback is.
            timeUntilNextBeat = (float)(lastSample + nextSample - currentAudio.timeSamples) / currentAudio.clip.frequency;
            CheckBeatTime(wasFullBeat);
        }
    }
    
    private float GetWaitTime()
    {
        return 60f/songBPM; 
    }
    
	public override void TouchAction(TouchableObject iTouchedGO, int touchIndex, TouchType iTouchType, Vector3 position)
	{
        bool isPlaying = !bowSqueeWubWubWub && coolDownTimer <= 0;
		
        lastEndPos = position;
        
        // The local boss is looked up only while the cached reference is empty.
        if(!boss)
        {
            boss = Singleton<BossController>.instance.GetLocalBoss();
        }
        if(iTouchType == TouchType.Began)
        {
            // The whale weapon is found by its instantiated clone name; if present, each shot
            // calls its InflateForObjective.
            GameObject whaleWeapon = GameObject.Find("ExplodingWhaleWeaponPrefab(Clone)");
            if( whaleWeapon != null )
            {
                whaleScript = whaleWeapon.GetComponent<ExplodingWhaleWeaponScript>();
            }
            
            bowSqueeWubWubWub = true;
            isLooping = false;
            timingCount = 0;
            
            Vector3 startingPosition = position;
            startingPosition.z = 0;
            
            Vector3 aimVector = Vector3.zero;
            BossScript closestBossScript = Singleton<BossController>.instance.GetClosestBoss(startingPosition);                
            if( closestBossScript != null )
            {
                aimVector = (closestBossScript.head.transform.position - startingPosition).normalized;
                aimVector.z = 0;
            }
            
            // z puts the gun in front of or behind the boss depending on weaponInFrontOfBoss.
            startingPosition.z = ( weaponInFrontOfBoss ) ? -0.5f : 0.1f;
            transform.position = startingPosition + ( aimVector * touchDistanceOffset );
            RotateLauncher( aimVector );

            if( closestBossScript != null )
            {
                // Mirrors the sprite horizontally so it faces the closest boss's head.
                flipScale = ((closestBossScript.head.transform.position.x > transform.position.x) ? 1 : -1);
                Vector3 theScale = transform.localScale;
                theScale.x = flipScale * Mathf.Abs(theScale.x);
                transform.localScale = theScale;
            }
            
            autoFireTimer = coolDownInitialAutoFire;
            recoilOrigin = transform.position;
            // Started by name so the string-based StopCoroutine calls in the Ended branch can stop
            // it.
            StartCoroutine("WubWub");
			if ( dubGunLWF != null )
			{
				dubGunLWF.PlayLoopedClip(0, 93, 1);
			}
        }
        else if(iTouchType == TouchType.Moved)
        {
            Vector3 startingPosition = position;
            startingPosition.z = recoilOrigin.z;
            // Aims along the vector from the current touch point toward where the gun was placed
            // at Began.
            Vector3 newAimVector = recoilOrigin - startingPosition;
            newAimVector.z = 0;
            RotateLauncher(newAimVector);
        }
        else if(iTouchType == TouchType.Ended)
        {
            StopCoroutine("WubWub");
            StopCoroutine("LoopTheWubz");
            // Clears all beat tracking, so the next Began starts the rhythm pattern and beat
            // counting from zero.
            currentTimeStep = 0;
            timeStepAccumulator = 0;
            timingCount = 0;
            lastSample = 0;
            nextSample = 0;
            isLooping = false;
            if(currentAudio != null)
            {
                currentAudio.Stop();
                currentAudio = null;
            }
            
            if(coolDownTimer <= 0)
            {
                bowSqueeWubWubWub = true;
            }
        }
		
        if (iTouchType == TouchType.Ended)
        {
            bowSqueeWubWubWub = true;
            // Parks the gun off-screen and sets the recoil and shell timers to -1 after every
            // touch end.
            this.transform.position = GHConst.POS_OFF_SCREEN;
            recoilStart = -1f;
            shellCoverStart = -1f;
		}
	}
    
    public void AnimationCompleteDelegate(string completedClip)
    {
        // Each time an LWF clip finishes, switches playback to another looped frame range.
        dubGunLWF.PlayLoopedClip(94, 8, 0);
    }
    
    private void CheckBeatTime(bool wasFullBeat)
    {
        float numBeats = GetWaitTime();
        // Fraction of the current beat already played: with a 0.6 s beat and 0.15 s remaining,
        // (0.6 - 0.15) / 0.6 = 0.75.
        float fraction = (numBeats - timeUntilNextBeat) / numBeats;
        int index = timingCount % (timing.Length - 1);
        if(index == 0)
        {
            // At the start of each pattern cycle the beat-based time step is reset to zero.
            currentTimeStep = 0;
        }
        // Fires when playback passes the next step inside this beat, or when the next step lands
        // on a whole beat and a full beat just began. With accumulator 0 and step 0.5 it fires
        // once fraction exceeds 0.5; the following 0.5 step sums to 1 and fires on the next full
        // beat.
        if(currentTimeStep + fraction > currentTimeStep + timeStepAccumulator + timing[index] ||
           (((currentTimeStep + timeStepAccumulator + timing[index]) % 1f) == 0f && wasFullBeat))
        {
            timeStepAccumulator += timing[index];
            timingCount++;
            
            // Shots go along the normalised direction from the touch point to the gun.
            Vector3 endPos = (transform.position - lastEndPos);
            endPos.z = 0;
            endPos = endPos.normalized;
            FireGun(endPos, false);
			
			if ( dubGunLWF != null )
			{
				dubGunLWF.PlayLoopedClip(103, 41, 1);
			}
			
            Singleton<MainCameraScript>.instance.shakeCamera( 0.2f, 0.03f );
            if(whaleScript != null)
            {
                whaleScript.InflateForObjective();
            }
        }
        
        if(wasFullBeat)
        {
            // On each beat boundary the steps used in that beat are folded into currentTimeStep
            // and the in-beat accumulator restarts at zero.
            currentTimeStep += timeStepAccumulator;
            timeStepAccumulator = 0;
        }
    }

    
    public IEnumerator WubWub() 
    {
        currentAudio = AudioController.instance.PlaySound(dubIntros[0]);
        // Beat tracking begins only after the intro's delay, when the looping track starts and
        // isLooping turns FixedUpdate's tracking on.
        yield return new WaitForSeconds(startWubDelay[0]);
        StartCoroutine("LoopTheWubz");
        isLooping = true;
    }
    
    public IEnumerator LoopTheWubz()
    {
        while(true)
        {
            currentAudio = AudioController.instance.PlaySound(dubSongs[0]);
            // Clip length in seconds; a 441000-sample clip at 44100 Hz is 10 s, so after
            // subtracting 0.07 it replays every 9.93 s.
            float clipLength = dubSongs[0].samples * (1f / dubSongs[0].frequency);
            clipLength -= 0.07f;
            yield return new WaitForSeconds(clipLength);
        }
    }
}

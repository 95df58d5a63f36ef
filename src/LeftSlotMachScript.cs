/*
 * Runs three slot machines and three animated people that share one hit-point pool. Body-part
 * triggers deal 1 damage; LeftSlotMachHitScript calls GotHit with weapon damage. Each accepted hit
 * shakes the machines and lowers HP, then canBeHit blocks further hits until hitCoolDown passes.
 * When HP reaches zero the pool refills, coins drop and the win animations play for three seconds
 * before StopWin reopens hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeftSlotMachScript : MonoBehaviour
{

	public GameObject mach1;
	public GameObject mach2;
	public GameObject mach3;

	public LWFSprite person1;
	public LWFSprite person2;
	public LWFSprite person3;

	public LWFSprite machLWF1;
	public LWFSprite machLWF2;
	public LWFSprite machLWF3;

	public float slotsMaxHP = 100.0f;
	float slotsCurrentHP;
	public int maxReward = 15;
	public int minReward = 3;

	/// <summary>
	/// Gates both hit paths; cleared on every accepted hit, set again by CanHitAgain or StopWin.
	/// </summary>
	bool canBeHit;
	public float hitCoolDown;

	enum SlotState
	{
		Idle,
		Win
	}

	// Use this for initialization
	void Start ()
	{
		slotsCurrentHP = slotsMaxHP;
		canBeHit = true;
		machLWF1.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		machLWF2.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		machLWF3.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		// People hold frame 1 until their delayed idle starts.
		person1.SetAnimationFrame(1);
		person1.Stop();
		person2.SetAnimationFrame(1);
		person2.Stop();
		person3.SetAnimationFrame(1);
		person3.Stop();
		// Each person starts idling after its own 0.1 to 1 second delay, so the three fall out of
		// step.
		Invoke("DelayIdle1", UnityEngine.Random.Range(0.1f, 1.0f));
		Invoke("DelayIdle2", UnityEngine.Random.Range(0.1f, 1.0f));
		Invoke("DelayIdle3", UnityEngine.Random.Range(0.1f, 1.0f));
	}

	void DelayIdle1()
	{
		person1.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
	}
	void DelayIdle2()
	{
		person2.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
	}
	void DelayIdle3()
	{
		person3.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
	}

	void OnTriggerEnter( Collider iCollider )
	{
		if(iCollider.tag == GHConst.TAG_BODY_PART)
		{
			GotHit(1.0f);
		}
	}

	public void GotHit(float iDamage)
	{
		if(canBeHit)
		{
			// If a hit lands while a shake is running, a second Shake starts, and both write the
			// same rotations until each ends.
			StartCoroutine("Shake");
			slotsCurrentHP -= iDamage;
			canBeHit = false;
			// With slotsMaxHP 100 and 1-damage body hits, the 100th accepted hit reaches 0 and
			// wins.
			if(slotsCurrentHP <= 0.0f)
			{
				slotsCurrentHP = slotsMaxHP;
				// The integer Random.Range excludes its maximum, so minReward 3 and maxReward 15
				// give 3 to 14 coins.
				Win(UnityEngine.Random.Range(minReward, maxReward));
			}
			else
			{
				// No cooldown is scheduled on a win; StopWin re-enables hits three seconds later
				// instead.
				Invoke("CanHitAgain", hitCoolDown);
			}
		}
	}

	void CanHitAgain()
	{
		canBeHit = true;
	}

	IEnumerator Shake()
	{
		// The machines tilt ±0.5 degrees about z, with the middle one opposite, swapping every 0.1
		// seconds for about one second.
		Vector3 euler = new Vector3(0, 0, 0.5f);
		Quaternion pos = Quaternion.identity;
		Quaternion neg = Quaternion.identity;
		pos.eulerAngles = euler;
		neg.eulerAngles = -euler;

		float timer = 0;
		while(timer <= 1.0f)
		{
			// This sets world rotation, overwriting any other rotation on the machines for the
			// length of the shake.
			mach1.transform.rotation = pos;
			mach2.transform.rotation = neg;
			mach3.transform.rotation = pos;
			yield return new WaitForSeconds(0.1f);
			mach1.transform.rotation = neg;
			mach2.transform.rotation = pos;
			mach3.transform.rotation = neg;
			yield return new WaitForSeconds(0.1f);
			timer += 0.2f;

		}
		// Leaves all three upright when the shake ends.
		mach1.transform.rotation = Quaternion.identity;
		mach2.transform.rotation = Quaternion.identity;
		mach3.transform.rotation = Quaternion.identity;
	}

	void Win(int iCoins)
	{
		Singleton<StageController>.instance.DropCoins(iCoins, transform.position);
		machLWF1.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		machLWF2.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		machLWF3.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		person1.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		person2.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		person3.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		Invoke("StopWin", 3.0f);
		
	}

	void StopWin()
	{
		// Each machine plays its win once more and then goes back to a looping idle; the people
		// rejoin idle through the staggered DelayIdle calls.
		machLWF1.PlayAnimation(SlotState.Win, LWFAnimationClipType.PlayOnce);
		machLWF1.QueueAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		machLWF2.PlayAnimation(SlotState.Win, LWFAnimationClipType.PlayOnce);
		machLWF2.QueueAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		machLWF3.PlayAnimation(SlotState.Win, LWFAnimationClipType.PlayOnce);
		machLWF3.QueueAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		Invoke("DelayIdle1", UnityEngine.Random.Range(0.1f, 1.0f));
		Invoke("DelayIdle2", UnityEngine.Random.Range(0.1f, 1.0f));
		Invoke("DelayIdle3", UnityEngine.Random.Range(0.1f, 1.0f));
		canBeHit = true;
	}
}

/*
 * Runs a roller slot machine. At a random time between minTimeBetween and maxTimeBetween it
 * becomes playable and blinks its top light. A touch, direct or through HandleScript, pulls the
 * handle and starts each roller 0.2 seconds apart. Three seconds later it counts matching symbols
 * and pays coins. currentState holds one number per roller: values 1 to 10 are start animations,
 * and adding 10 gives the matching stop animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RightSlotMachScript : MonoBehaviour
{
	public LWFSprite machLWF;
	public LWFSprite personLWF;
	public LWFSprite[] rollerLWFs;
	/// <summary>
	/// Holds 11 to 19 after Start and 1 to 9 after any spin.
	/// </summary>
	int[] currentState;
	public GameObject handle;
	public GameObject topLight;
	bool canPlay;
	public int smallPrize = 5;
	public int medPrize = 10;
	public int largePrize = 100;

	enum SlotState
	{
		Idle,
		Win
	}

	enum RollerState
	{
		Loop,
		Roll1Start,
		Roll2Start,
		Roll3Start,
		Roll4Start,
		Roll5Start,
		Roll1Start_alt,
		Roll2Start_alt,
		Roll3Start_alt,
		Roll4Start_alt,
		Roll5Start_alt,
		Roll1Stop,
		Roll2Stop,
		Roll3Stop,
		Roll4Stop,
		Roll5Stop,
		Roll1Stop_alt,
		Roll2Stop_alt,
		Roll3Stop_alt,
		Roll4Stop_alt,
		Roll5Stop_alt
	}

	public float minTimeBetween = 10f;
	public float maxTimeBetween = 20f;

	// Use this for initialization
	void Start ()
	{
		topLight.SetActive(false);
		machLWF.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		personLWF.Stop();
		personLWF.SetAnimationFrame(1);
		Invoke("DelayIdle", UnityEngine.Random.Range(0.1f, 1.0f));
		currentState = new int[rollerLWFs.Length];
		for(int i=0; i<rollerLWFs.Length; i++)
		{
			// Range(11, 20) yields 11 to 19, which are stop animations, so each roller shows a
			// resting symbol.
			int rand = UnityEngine.Random.Range(11, 20);
			rollerLWFs[i].PlayAnimation((RollerState)rand, LWFAnimationClipType.PlayOnce);
			currentState[i] = rand;
		}
		canPlay = false;
		Invoke("CanPlay", UnityEngine.Random.Range(minTimeBetween, maxTimeBetween));
	}

	void DelayIdle()
	{
		machLWF.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		personLWF.PlayAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
	}

	void CanPlay()
	{
		canPlay = true;
		// The top light toggles every 0.25 seconds while play is open.
		InvokeRepeating("LightLoop", 0f, 0.25f);
	}

	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		// Only the start of a touch counts, and canPlay blocks touches until the next CanPlay.
		if(iTouchType == TouchType.Began && canPlay)
		{
			canPlay = false;
			CancelInvoke("LightLoop");
			topLight.SetActive(false);
			StartCoroutine("PlaySlotMach");
		}
	}

	IEnumerator PlaySlotMach()
	{
		// The handle drops 90 degrees over 0.3 seconds, then swings back over 0.5 seconds.
		GHTool.RotateBy(handle, new Vector3(0, 0, 90), 0.3f, 0.0f, EZAnimation.EASING_TYPE.QuadraticIn);

		yield return new WaitForSeconds(0.3f);

		GHTool.RotateBy(handle, new Vector3(0, 0, -90), 0.5f);

		for(int j=0; j<rollerLWFs.Length; j++)
		{
			StartCoroutine(PlaySpinner(j));

			yield return new WaitForSeconds(0.2f);
		}

		// Snaps the handle upright after all rollers have been started, even if the swing back has
		// not finished.
		handle.transform.rotation = Quaternion.identity;

		// Each roller stops 2 seconds after it starts, so every roller has settled by the time the
		// results are read.
		yield return new WaitForSeconds(3);

		// Counts how often each roller's symbol appears from its own position onward. Values above
		// 5 lose 5, so a plain and an _alt symbol count as the same. For example, 2,7,2,4,9
		// becomes 2,2,2,4,4; at i = 0 the count is 3, which pays smallPrize.
		for(int i=0; i<rollerLWFs.Length; i++)
	   	{
			int count = 1;
			int temp1 = currentState[i];
			if(temp1 > 5)
				temp1 -= 5;
			for(int j=i+1; j<rollerLWFs.Length; j++)
			{
				int temp2 = currentState[j];
				if(temp2 > 5)
					temp2 -= 5;
				if(temp1 == temp2)
				{
					count++;
				}

			}

			if(count == 5)
			{
				Win(largePrize);
				// Setting i past the end stops the loop, so only the first qualifying match pays.
				i = rollerLWFs.Length;
			}
			else if(count == 4)
			{
				Win(medPrize);
				i = rollerLWFs.Length;
			}
			else if(count == 3)
			{
				Win(smallPrize);
				i = rollerLWFs.Length;
			}
		}
		// The next round is scheduled whether or not anything was won.
		Invoke("CanPlay", UnityEngine.Random.Range(minTimeBetween, maxTimeBetween));
	}

	IEnumerator PlaySpinner(int iSpinner)
	{
		// The first spin after Start finds 11 to 19 here and falls back to Roll1Start.
		if(currentState[iSpinner] <= 0 || currentState[iSpinner] > 10)
			currentState[iSpinner] = 1;
		rollerLWFs[iSpinner].PlayAnimation((RollerState)currentState[iSpinner], LWFAnimationClipType.PlayOnce);
		rollerLWFs[iSpinner].QueueAnimation(RollerState.Loop, LWFAnimationClipType.Loop);
		// Picks 1 to 9, since the upper bound is exclusive.
		currentState[iSpinner] = UnityEngine.Random.Range(1, 10);
		yield return new WaitForSeconds(2f);
		// Adding 10 maps a start to its stop, for example 8 (Roll3Start_alt) to 18
		// (Roll3Stop_alt).
		rollerLWFs[iSpinner].PlayAnimation((RollerState)currentState[iSpinner] + 10, LWFAnimationClipType.PlayOnce);
	}

	void Win(int iCoins)
	{
		Singleton<StageController>.instance.DropCoins(iCoins, transform.position);
		machLWF.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		personLWF.PlayAnimation(SlotState.Win, LWFAnimationClipType.Loop);
		// The win display lasts a random 2.5 to 4.5 seconds.
		Invoke("StopWin", UnityEngine.Random.Range(2.5f, 4.5f));
	}

	void StopWin()
	{
		machLWF.PlayAnimation(SlotState.Win, LWFAnimationClipType.PlayOnce);
		personLWF.PlayAnimation(SlotState.Win, LWFAnimationClipType.PlayOnce);
		machLWF.QueueAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
		personLWF.QueueAnimation(SlotState.Idle, LWFAnimationClipType.Loop);
	}

	void LightLoop()
	{
		topLight.SetActive(!topLight.activeSelf);
	}
}

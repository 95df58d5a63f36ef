/*
 * Runs a prize wheel that opens at a random time between minTimeBetween and maxTimeBetween. While
 * open, it enables its touch box, turns the outer ring and blinks its lights. A touch plays the
 * spin, and five seconds later the wheel stops, rolls a prize tier, drops coins and schedules the
 * next opening. canSpin and the box collider always change together.
 */
using System;
using UnityEngine;

public class SpinnerScript : MonoBehaviour
{
	public GameObject outterSpinner;
	BoxCollider touchBox;
	bool canSpin;
	TouchableObject toucher;

	public float minTimeBetween = 10f;
	public float maxTimeBetween = 20f;

	public int highPrize = 50;
	public int medPrize = 10;
	public int lowPrize = 3;

	public float highPrizeChance = 0.05f;
	public float medPrizeChance = 0.45f;

	public float outterDegree = 10f;
	public float outterTravelTime = 1f;

	public GameObject[] lights;
	public float blinkTime = 0.25f;

	public LWFSprite spinnerLWF;

	// Use this for initialization
	void Start ()
	{
		touchBox = GetComponent<BoxCollider>();
		touchBox.enabled = false;
		// Subscribed so that the wheel can be returned to its still frame once "End" finishes.
		spinnerLWF.animationCompleteDelegate += AnimationCompletedHandler;
		spinnerLWF.SetAnimationFrame(0);
		spinnerLWF.Stop();
		canSpin = false;
		toucher = GetComponent<TouchableObject>();
		if (toucher)
		{
			toucher.touchEventDelegate += Touched;
		}
		Invoke("StartCanSpin", UnityEngine.Random.Range(minTimeBetween, maxTimeBetween));
	}

	public void StartCanSpin ()
	{
		canSpin = true;
		touchBox.enabled = true;
		// Each ring turn takes outterTravelTime and repeats at that same interval, so the ring
		// turns without pause.
		InvokeRepeating("RotateOutter", 0, outterTravelTime);
		InvokeRepeating("BlinkLights", 0f, blinkTime);
	}

	void RotateOutter()
	{
		GHTool.RotateBy(outterSpinner, new Vector3(0, 0, outterDegree), outterTravelTime);
	}

	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if(canSpin && iTouchType == TouchType.Began)
		{
			canSpin = false;
			touchBox.enabled = false;
			spinnerLWF.PlayAnimation("Start", LWFAnimationClipType.PlayOnce);
			spinnerLWF.QueueAnimation("Spin", LWFAnimationClipType.Loop);
			// The spin runs for five seconds before StopAndPrize stops it.
			Invoke("StopAndPrize", 5f);
		}
	}
	void StopAndPrize()
	{
		spinnerLWF.PlayAnimation("End", LWFAnimationClipType.PlayOnce);
		// The ring and lights stop only when the prize is decided, so they keep running during the
		// spin.
		CancelInvoke("RotateOutter");
		CancelInvoke("BlinkLights");
		float rand = UnityEngine.Random.value;
		int prize = 0;
		// With highPrizeChance 0.05 and medPrizeChance 0.45, rand ≥ 0.95 pays high, rand ≥ 0.5
		// pays medium, and the remaining half pays low.
		if(rand >= 1.0f - highPrizeChance)
		{
			prize = highPrize;
		}
		else if(rand >= 1.0f - highPrizeChance - medPrizeChance)
		{
			prize = medPrize;
		}
		else
		{
			prize = lowPrize;
		}
		Singleton<StageController>.instance.DropCoins(prize, spinnerLWF.transform.position);
		Invoke("StartCanSpin", UnityEngine.Random.Range(minTimeBetween, maxTimeBetween));
	}

	void BlinkLights()
	{
		foreach(GameObject g in lights)
		{
			bool temp = true;
			// Each light is on or off with even odds on every blink.
			if(UnityEngine.Random.value >= 0.5f)
			{
				temp = false;
			}
			g.SetActive(temp);
		}
	}

	void AnimationCompletedHandler( string anim ){
    	// Returns the wheel to frame 0 and stops it, matching its pose from Start.
    	if(anim == "End")
		{
			spinnerLWF.SetAnimationFrame(0);
			spinnerLWF.Stop();
		}
    }
}

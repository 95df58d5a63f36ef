/*
 * Runs a toilet door that the player knocks on. While the door is occupied, a random cooldown of
 * minTimeBetween to maxTimeBetween seconds counts down in Update. When it ends, the sign shows
 * vacant and the door collider turns on. Each touch then counts a knock, and reaching knockCount
 * opens the door, runs a poop fountain with five screen splatters, then closes it. CanKnock(false)
 * at the last knock has already restarted the cooldown.
 */
using UnityEngine;
using System;
using System.Collections;

public class ToiletScript : MonoBehaviour
{
	TouchableObject toucher;
	public int knockCount;
	int currentKnockCount;
	public GameObject knockPS;
	
	public GameObject door;
	bool doorClosed;
	public GameObject[] poopPrefab;
	public ParticleSystem poopFountain;
	bool canKnock;
	public BoxCollider doorCollider;

	public GameObject doorSign;
	public float minTimeBetween;
	public float maxTimeBetween;

	float totalTimeBetween;
	float currentTimeBetween;

	void Start () 
	{
		if(poopFountain)
		{
			poopFountain.Stop();
		}

		doorClosed = true;
		// Calling CanKnock(false) here also seeds the first cooldown, so knocking is locked at the
		// start.
		CanKnock(false);
		toucher = GetComponent<TouchableObject>();
		if (toucher)
		{
			toucher.touchEventDelegate += Touched;
		}
	}

	void Update()
	{
		if (!canKnock)
		{
			// The timer counts down only while knocking is disabled, and each CanKnock(false)
			// refills it.
			currentTimeBetween -= Time.deltaTime;
			if (currentTimeBetween < 0)
			{
				CanKnock(true);
			}
		}
	}

	void Destroy()
	{
		if (toucher)
		{
			toucher.touchEventDelegate -= Touched;
		}

		StopCoroutine("CloseDoorSoon");
	}

	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if ( iTouchType == TouchType.Began && canKnock && doorClosed)
		{
			currentKnockCount++;
			if (knockPS != null)
			{
				Instantiate(knockPS, iPosition, Quaternion.identity);
			}

			// Knocks before the last play an impact sound; the final knock opens the door instead.
			if (currentKnockCount >= knockCount)
			{
				doorClosed = false;
				CanKnock(false);
				StartCoroutine("PlayToilet");
			}
			else
			{
				AudioController.instance.PlaySound(SoundEnum.Impact8);
			}
		}
	}
	
	public IEnumerator PlayToilet()
	{
		yield return new WaitForSeconds(0.25f);
		door.SetActive(false);
		if (poopFountain)
		{
			poopFountain.Play(true);
		}
		AudioController.instance.PlaySound(SoundEnum.soundStage4FeatureToilet);
		yield return new WaitForSeconds(0.25f);
		
		int count = 0;
		// Shows five splatters 0.2 s apart, each from a random prefab.
		while (count < 5)
		{
			int i = UnityEngine.Random.Range(0, poopPrefab.Length);
			Singleton<MainCameraScript>.instance.AddSplatterOnScreen(poopPrefab[i], 1f, 3f, Vector2.zero, 5f, false);
			yield return new WaitForSeconds(0.2f);
			count++;
		}

		if (poopFountain)
		{
			poopFountain.Stop (true);
		}
		yield return new WaitForSeconds(1f);
		door.SetActive(true);
		doorClosed = true;
		// The knock count resets only once the door is back. Knocking reopens only when the
		// cooldown started at the last knock runs out.
		currentKnockCount = 0;
	}

	public void CanKnock(bool iCanKnock)
	{
		canKnock = iCanKnock;
		// The door collider follows canKnock, so the door can only be touched while the sign shows
		// vacant.
		doorCollider.enabled = iCanKnock;
		if (iCanKnock)
		{
			GHTool.ChangeSprite(doorSign, "Stage4_ToiletDoorVac");
		}
		else
		{
			GHTool.ChangeSprite(doorSign, "Stage4_ToiletDoorOcc");
			totalTimeBetween = UnityEngine.Random.Range(minTimeBetween, maxTimeBetween);
			currentTimeBetween = totalTimeBetween;
		}
	}
}

/*
 * Opens an RV door after a random wait of rndMinTime up to but not including rndMaxTime seconds,
 * shows a character for five seconds, then closes it. Touching while the door is open slams it
 * early and drops three coins. The timed loop keeps running regardless, so its own close call
 * later simply re-closes an already closed door.
 */
using UnityEngine;
using System.Collections;

public class RVScript : MonoBehaviour 
{
	TouchableObject toucher;
	public int rndMinTime;
	public int rndMaxTime;
	public GameObject doorOpen;
	public GameObject doorClosed;
	public GameObject character;

	bool isDoorClosed;
	
	void Start () 
	{
		isDoorClosed = true;
		toucher = GetComponent<TouchableObject>();
		if (toucher)
		{
			toucher.touchEventDelegate += Touched;
		}

		StartCoroutine("OpenDoorSoon");
	}
	
	void Destroy()
	{
		if (toucher)
		{
			toucher.touchEventDelegate -= Touched;
		}

		StopCoroutine("OpenDoorSoon");
	}
	
	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if (iTouchType == TouchType.Began && (!isDoorClosed))
		{
			PlayDoorAnim(false, true);
		}
	}

	/// <summary>
	/// The integer Random.Range excludes rndMaxTime, so the wait is always at least one second
	/// shorter than it.
	/// </summary>
	public IEnumerator OpenDoorSoon()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(rndMinTime, rndMaxTime));
			PlayDoorAnim(true);
			yield return new WaitForSeconds(5.0f);
			PlayDoorAnim(false);
		}
	}

	private void PlayDoorAnim (bool iOpening, bool iSlamming = false)
	{
		if (iOpening)
		{
			isDoorClosed = false;
			doorOpen.SetActive(true);
			doorClosed.SetActive(false);
			character.SetActive(true);
		}
		else
		{
			isDoorClosed = true;
			doorOpen.SetActive(false);
			doorClosed.SetActive(true);
			character.SetActive(false);
			// Only a slam by the player pays coins; timed closes leave iSlamming false.
			if (iSlamming)
			{
				Singleton<StageController>.instance.DropCoins(3, transform.position);
			}
		}
	}
}

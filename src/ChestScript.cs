/*
 * A knockable treasure chest: touches on its area count knocks, each knock short of the total
 * shakes the lock, and the final knock opens the lid, drops 25 coins and steps through the coin
 * objects before closing again. The touch area starts disabled, is first enabled after timeBetween
 * seconds and then again every timeBetween seconds, and is disabled when the chest opens.
 * isShaking blocks knocks while the lock animation runs.
 */
using UnityEngine;
using System.Collections;

public class ChestScript : MonoBehaviour
{
	// The time between the chest becoming openable.
	public float timeBetween;
	// The number of knock needed to open the chest.
	public int totalKnocks = 5;
	// The lid of the chest when opened.
	public GameObject openLid;
	// The lid of the chest when closed.
	public GameObject closeLid;
	// The coins in the chest.
	public GameObject[] coins;
	// The lock of the chest when knocked on.
	public GameObject lockGO;
	// The area that can be knocked on.
	public BoxCollider area;

	private int currentKnock;

	private bool isShaking;

	private TouchableObject toucher;

	public ParticleSystem bubblesOpen;
	
	// Use this for initialization
	void Start ()
	{
		toucher = GetComponent<TouchableObject> ();
		if (toucher) {
			toucher.touchEventDelegate += Touched;
		}
		area.enabled = false;
		ResetChest ();
		StartCoroutine (DelayStart ());
	}

	public IEnumerator DelayStart ()
	{
		yield return new WaitForSeconds (timeBetween);
		// From here the area is re-enabled every timeBetween seconds, including after opening
		// disabled it.
		InvokeRepeating ("CanOpenChest", 0.0f, timeBetween);
	}

	void Destroy ()
	{

	}

	public void Touched (int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
	{
		if (iTouchType == TouchType.TOUCH_BEGIN) {
			// Touches during a lock shake are ignored and do not count as knocks.
			if (!isShaking) {
				currentKnock++;
				// With totalKnocks 5, touches one to four shake the lock and the fifth opens the
				// chest and resets the count.
				if (currentKnock >= totalKnocks) {
					area.enabled = false;
					currentKnock = 0;
					StartCoroutine ("OpenChestEnum");
				} else {
					StartCoroutine ("ShakeLock");
				}
			}
		}
	}

	public void CanOpenChest ()
	{
		area.enabled = true;
	}

	void ResetChest ()
	{
		openLid.SetActive (false);
		closeLid.SetActive (true);
		foreach (GameObject coin in coins) {
			coin.SetActive (false);
		}
		// Only the first coin shows while closed, so coins must hold at least one element.
		coins [0].SetActive (true);
	}

	public IEnumerator OpenChestEnum ()
	{
		openLid.SetActive (true);
		closeLid.SetActive (false);
		bubblesOpen.Stop ();
		bubblesOpen.Play ();

		yield return new WaitForSeconds (0.2f);
		// Coins drop from the first coin's position 0.2 seconds after the lid opens.
		Singleton<StageController>.instance.DropCoins (25, coins [0].transform.position);
		// Each coin object shows for 1.5 seconds in turn, hiding the one before it, like frames of
		// a sequence.
		for (int i = 0; i < coins.Length; i++) {
			if (i > 0) {
				coins [i - 1].SetActive (false);
			}
			coins [i].SetActive (true);
			yield return new WaitForSeconds (1.5f);
		}
		coins [coins.Length - 1].SetActive (false);

		yield return new WaitForSeconds (1f);
		ResetChest ();
	}

	IEnumerator ShakeLock ()
	{
		isShaking = true;
		// The lock swings +10, -20, +20, -20, +20 and -10 degrees about z, returning to its start
		// angle after 1.0 seconds.
		int lSwing = 20;
		Vector3 lOrigin = lockGO.transform.rotation.eulerAngles;
		Vector3 lDestination = lOrigin;
		lDestination.z = lDestination.z + lSwing / 2;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.1f);
		yield return new WaitForSeconds (0.1f);

		lOrigin = lDestination;
		lDestination.z = lDestination.z - lSwing;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.2f);
		yield return new WaitForSeconds (0.2f);

		lOrigin = lDestination;
		lDestination.z = lDestination.z + lSwing;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.2f);
		yield return new WaitForSeconds (0.2f);

		lOrigin = lDestination;
		lDestination.z = lDestination.z - lSwing;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.2f);
		yield return new WaitForSeconds (0.2f);

		lOrigin = lDestination;
		lDestination.z = lDestination.z + lSwing;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.2f);
		yield return new WaitForSeconds (0.2f);

		lOrigin = lDestination;
		lDestination.z = lDestination.z - lSwing / 2;
		GHTool.Rotate (lockGO, lOrigin, lDestination, 0.1f);
		yield return new WaitForSeconds (0.1f);


		isShaking = false;
	}
}

using UnityEngine;

/// <summary>
/// The office wall clock of stage 1 (tagged Stage1Clock). A time bomb going off next to it blows it
/// up: the broken clock shows for restoreTime seconds, then the clock is back on the wall.
/// </summary>
public class Stage1Clock : MonoBehaviour
{
	public GameObject intactClock;
	public GameObject brokenClock;
	public GameObject explosionPSPrefab;
	public float restoreTime = 10f;

	private bool blownUp;

	public void BlowUpClock()
	{
		if (blownUp)
		{
			return;
		}
		blownUp = true;

		if (explosionPSPrefab != null)
		{
			Singleton<StageController>.instance.CreateManagedPS(explosionPSPrefab, transform.position, Quaternion.identity);
		}
		if (intactClock != null)
		{
			intactClock.SetActive(false);
		}
		if (brokenClock != null)
		{
			brokenClock.SetActive(true);
		}
		Invoke("RestoreClock", restoreTime);
	}

	private void RestoreClock()
	{
		blownUp = false;
		if (brokenClock != null)
		{
			brokenClock.SetActive(false);
		}
		if (intactClock != null)
		{
			intactClock.SetActive(true);
		}
	}
}

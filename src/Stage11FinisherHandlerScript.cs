/*
 * Ties stage scenery to the boss finisher events from GameController: at finisher start the bird
 * towers pause and both blockers appear, the blockers are removed once action group 3 completes,
 * and when the finisher is done the towers resume and the blockers hide. Handlers subscribe in
 * Start and unsubscribe in OnDestroy, and each scenery reference is checked for null so any may be
 * left unset.
 */
using UnityEngine;

public class Stage11FinisherHandlerScript : MonoBehaviour
{
	public GameObject leftBlocker;
	public GameObject rightBlocker;

	public BirdTowerScript birdTowers;
	public RuinsGlowScript ruinsScript;

	private void Start ()
	{
		Singleton<GameController>.instance.BossFinisherActionCompleted += FinisherActionCompleted;
		Singleton<GameController>.instance.BossFinisherStarted += FinisherStarted;
		Singleton<GameController>.instance.BossFinisherDone += FinisherDone;
	}

	private void OnDestroy ()
	{
		Singleton<GameController>.instance.BossFinisherActionCompleted -= FinisherActionCompleted;
		Singleton<GameController>.instance.BossFinisherStarted -= FinisherStarted;
		Singleton<GameController>.instance.BossFinisherDone -= FinisherDone;
	}

	private void FinisherActionCompleted (int actionGroup, int actionsLeftInGroup)
	{
		if (actionGroup == 3)
		{
			if (leftBlocker != null)
				leftBlocker.SetActive (false);
			if (rightBlocker != null)
				rightBlocker.SetActive (false);
		}
	}

	private void FinisherStarted ()
	{
		if (birdTowers != null)
			birdTowers.PauseTowers ();

		if (leftBlocker != null)
			leftBlocker.SetActive (true);
		if (rightBlocker != null)
			rightBlocker.SetActive (true);
	}

	private void FinisherDone ()
	{
		Debug.Log ("Finisher done");
		if (birdTowers != null)
			birdTowers.ResumeTowers ();

		if (leftBlocker != null)
			leftBlocker.SetActive (false);
		if (rightBlocker != null)
			rightBlocker.SetActive (false);
	}
}

/*
 * Every 10 seconds, starting at once, restarts one randomly chosen bubble particle system.
 */
using UnityEngine;

public class BubblesScript : MonoBehaviour
{
	public ParticleSystem[] bubbles;
	// Use this for initialization
	void Start ()
	{
		InvokeRepeating ("PlayBubblePS", 0.0f, 10.0f);
	}

	void PlayBubblePS ()
	{
		// Integer Random.Range excludes the maximum, so the index stays within the array.
		int lRand = Random.Range (0, bubbles.Length);
		bubbles [lRand].Stop ();
		bubbles [lRand].Play ();
	}
}

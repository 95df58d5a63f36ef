/*
 * Every 15 to 27 seconds, with the wait re-rolled each time, this tells the assigned clown to
 * laugh, without end.
 */
using System;
using System.Collections;
using UnityEngine;

public class Stage9ClownLaugher : MonoBehaviour
{
	public Stage9Clown theClown;

	private void Start()
	{
		StartCoroutine(WaitToLaugh());
	}

	private IEnumerator WaitToLaugh()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 27f));
			theClown.MakeClownLaugh();
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one of clips over and over (a buzz, a hum), with a random pause between, until StopLoop.
/// </summary>
public class AudioRepeatScript : MonoBehaviour
{
	public AudioClip[] clips;
	public float volume = 1f;
	public float minPause = 0f;
	public float maxPause = 0f;

	private bool isLooping;
	private AudioSource currentSource;

	public void StartLoop()
	{
		if (isLooping)
		{
			return;
		}
		isLooping = true;
		StartCoroutine("RepeatSound");
	}

	public void StopLoop()
	{
		isLooping = false;
		StopCoroutine("RepeatSound");
		if (currentSource != null)
		{
			currentSource.Stop();
			currentSource = null;
		}
	}

	private void OnDisable()
	{
		// Unity stops the coroutine with the object; the loop starts again only on StartLoop.
		isLooping = false;
		currentSource = null;
	}

	private IEnumerator RepeatSound()
	{
		if (clips == null || clips.Length == 0)
		{
			Debug.LogWarning(name + " has no clips to repeat");
			isLooping = false;
			yield break;
		}
		while (isLooping)
		{
			currentSource = AudioController.instance.PlaySound(clips, gameObject, volume);
			float wait = Random.Range(minPause, maxPause);
			if (currentSource != null && currentSource.clip != null && currentSource.clip.frequency > 0)
			{
				wait += (float)currentSource.clip.samples / currentSource.clip.frequency;
			}
			if (wait > 0f)
			{
				yield return new WaitForSeconds(wait);
			}
			else
			{
				// A clip of no length still waits a frame, so the loop cannot spin.
				yield return null;
			}
		}
	}
}

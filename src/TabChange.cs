/*
 * Plays the UI click sound, skipping it when no AudioController instance exists.
 */
using UnityEngine;

public class TabChange : MonoBehaviour
{
	public void PlayTabChangeSound()
	{
		if (AudioController.instance != null)
		{
			AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		}
	}
}

/*
 * Keeps a text field showing the player's heart count. Enabling subscribes to the GameController
 * heart event and writes the current total immediately, and disabling unsubscribes, skipped when
 * no GameController instance is there.
 */
using UnityEngine;
public class CurrentHeart : MonoBehaviour
{
	public tk2dTextMesh heartText;

	private void Start()
    {
		if (heartText == null)
		{
			Debug.LogError("Cannot find tk2dTextMesh component for CurrentHeart on GameObject: " + gameObject.name);
		}
	}
	
	private void OnEnable()
	{
		Singleton<GameController>.instance.HeartUpdatedDelegate += UpdateHeart;
		UpdateHeart((int)Singleton<PlayerModel>.instance.hearts, 0);
	}
	
	private void OnDisable()
	{
		if (Singleton<GameController>.instance != null)
		{
			Singleton<GameController>.instance.HeartUpdatedDelegate -= UpdateHeart;
		}
	}
	
	private void UpdateHeart(int heart, int increment)
	{
		if (heartText != null)
		{
			heartText.text = heart.ToString();
		}
	}
}

/*
 * Keeps a text field showing the player's gold. Enabling subscribes to the GameController gold
 * event and writes the current amount at once, and disabling unsubscribes again.
 */
using UnityEngine;
public class CurrentGold : MonoBehaviour
{
	public tk2dTextMesh goldText;

	private void Start()
    {
		if (goldText == null)
		{
			Debug.LogError("Cannot find tk2dTextMesh component for CurrentGold on GameObject: " + gameObject.name);
		}
	}
	
	private void OnEnable()
	{
		Singleton<GameController>.instance.GoldUpdatedDelegate += UpdateGold;
		// Shows the current gold right away instead of waiting for the next change event.
		UpdateGold((int)Singleton<PlayerModel>.instance.gold, 0);
	}
	
	private void OnDisable()
	{
		if (Singleton<GameController>.instance != null)
		{
			Singleton<GameController>.instance.GoldUpdatedDelegate -= UpdateGold;
		}
	}
	
	private void UpdateGold(int gold, int added)
	{
		if (goldText != null)
		{
			goldText.text = gold.ToString();
		}
	}
}

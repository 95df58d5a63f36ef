/*
 * Keeps a text field showing the player's diamond count. Each enable subscribes to the
 * GameController diamond event and writes the current value at once, and each disable removes that
 * subscription so handlers don't pile up.
 */
using UnityEngine;
public class CurrentDiamond : MonoBehaviour
{
	public tk2dTextMesh diamondText;

	private void Start()
    {
		if (diamondText == null)
		{
			Debug.LogError("Cannot find tk2dTextMesh component for CurrentDiamond on GameObject: " + gameObject.name);
		}
	}
	
	private void OnEnable()
	{
		Singleton<GameController>.instance.DiamondUpdatedDelegate += UpdateDiamond;
		// The increment passed here is 0 and is ignored anyway. Only the total is shown.
		UpdateDiamond((int)Singleton<PlayerModel>.instance.diamonds, 0);
	}
	
	private void OnDisable()
	{
		if (Singleton<GameController>.instance != null)
		{
			Singleton<GameController>.instance.DiamondUpdatedDelegate -= UpdateDiamond;
		}
	}
	
	private void UpdateDiamond(int diamond, int increment)
	{
		if (diamondText != null)
		{
			diamondText.text = diamond.ToString();
		}
	}
}

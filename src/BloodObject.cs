using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a weapon's hit effect and makes the blood splat it leaves: one of bloodPrefabs, tinted
/// with the colour of the player's blood option when the splat has a DefaultBloodPrefab.
/// </summary>
public class BloodObject : MonoBehaviour
{
	public GameObject[] bloodPrefabs;
	public List<BloodColorPair> bloodColors;

	/// <summary>
	/// Returns the new splat, or null when there is nothing to make.
	/// </summary>
	public GameObject CreateBlood(Vector3 position, Quaternion rotation)
	{
		if (bloodPrefabs == null || bloodPrefabs.Length == 0)
		{
			return null;
		}
		GameObject prefab = bloodPrefabs[Random.Range(0, bloodPrefabs.Length)];
		if (prefab == null)
		{
			return null;
		}

		GameObject blood = Instantiate(prefab, position, rotation) as GameObject;
		DefaultBloodPrefab bloodColorer = blood.GetComponent<DefaultBloodPrefab>();
		if (bloodColorer != null && bloodColors != null)
		{
			BloodID optionBlood = Singleton<GameModel>.instance.optionBloodID;
			foreach (BloodColorPair pair in bloodColors)
			{
				if (pair.bloodID == optionBlood)
				{
					bloodColorer.SetColor(pair.color);
					break;
				}
			}
		}
		return blood;
	}
}

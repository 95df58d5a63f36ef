/*
 * Forever spawns a mine after a random wait between spawnSecondsMin and spawnSecondsMax, at the
 * left or right spawn point with even odds, parents it under mineParent and tells it which side it
 * came from.
 */
using UnityEngine;
using System.Collections;

public class MineSpawnScript : MonoBehaviour
{
	public Transform mineSpawnLeft;
	public Transform mineSpawnRight;
	public Transform mineParent;
	public GameObject minePrefab;
	public float spawnSecondsMin = 1.0f;
	public float spawnSecondsMax = 5.0f;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine ("SpawnMineRandomly");
	}

	private IEnumerator SpawnMineRandomly ()
	{
		while (true) {
			yield return new WaitForSeconds (Random.Range (spawnSecondsMin, spawnSecondsMax));
			bool isLeft = Random.value <= 0.5;
			GameObject newGo = Instantiate (minePrefab, isLeft ? mineSpawnLeft.position : mineSpawnRight.position, Quaternion.identity) as GameObject;
			newGo.transform.parent = mineParent;
			MineScript mineScript = newGo.GetComponent<MineScript> ();
			// The same isLeft used for the position goes to Init, which sets the mine's force
			// direction.
			mineScript.Init (isLeft);
		}
	}
}

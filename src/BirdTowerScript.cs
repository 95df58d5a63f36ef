using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stage 11's bird towers: every few seconds a bird flies across the stage from a random tower. During
/// the stage finisher no bird takes off and those in the air hold still.
/// </summary>
public class BirdTowerScript : MonoBehaviour
{
	private class Bird
	{
		public GameObject birdObject;
		public Vector3 velocity;
		public float age;
	}

	public Transform[] towerSpawnPoints;
	public GameObject birdPrefab;
	public float spawnSecondsMin = 2f;
	public float spawnSecondsMax = 6f;
	public float birdSpeed = 4f;
	public float birdClimbSpeed = 0.5f;
	public float birdLifeTime = 8f;

	private List<Bird> birds = new List<Bird>();
	private bool paused;

	private void Start()
	{
		StartCoroutine(SpawnBirds());
	}

	private void Update()
	{
		if (paused)
		{
			return;
		}

		for (int i = birds.Count - 1; i >= 0; i--)
		{
			Bird bird = birds[i];
			bird.age += Time.deltaTime;
			if (bird.birdObject == null || bird.age >= birdLifeTime)
			{
				if (bird.birdObject != null)
				{
					Destroy(bird.birdObject);
				}
				birds.RemoveAt(i);
				continue;
			}
			bird.birdObject.transform.position += bird.velocity * Time.deltaTime;
		}
	}

	public void PauseTowers()
	{
		paused = true;
	}

	public void ResumeTowers()
	{
		paused = false;
	}

	private IEnumerator SpawnBirds()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(spawnSecondsMin, spawnSecondsMax));
			// A take-off due during a finisher waits for it to end.
			while (paused)
			{
				yield return null;
			}
			SpawnBird();
		}
	}

	private void SpawnBird()
	{
		if (towerSpawnPoints == null || towerSpawnPoints.Length == 0)
		{
			return;
		}

		Transform tower = towerSpawnPoints[Random.Range(0, towerSpawnPoints.Length)];
		GameObject birdObject = Instantiate(birdPrefab, tower.position, Quaternion.identity) as GameObject;
		birdObject.transform.parent = transform;

		// A tower left of the stage's middle sends its birds right, and the other way round.
		float direction = tower.position.x < transform.position.x ? 1f : -1f;
		tk2dSprite birdSprite = birdObject.GetComponentInChildren<tk2dSprite>();
		if (birdSprite != null)
		{
			birdSprite.FlipX = direction < 0f;
		}

		Bird bird = new Bird();
		bird.birdObject = birdObject;
		bird.velocity = new Vector3(direction * birdSpeed, birdClimbSpeed, 0f);
		birds.Add(bird);
	}
}

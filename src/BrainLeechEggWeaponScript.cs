/*
 * Wobbles an egg for timeTilSpawn seconds, then spawns an active brain leech at its pose and
 * explodes.
 */
using System;
using UnityEngine;

public class BrainLeechEggWeaponScript : WeaponScript
{
	protected override void Awake()
	{
		base.Awake();
		base.Invoke("SpawnLeech", this.timeTilSpawn);
	}

	protected override void Update()
	{
		base.transform.Rotate(Vector3.forward * this.rotateAngle * Time.deltaTime);
		// The turn rate flips sign each frame while shrinking by 20: 500, −480, 460, … down to 20,
		// after which the swing restarts at 480.
		this.rotateAngle = ((Mathf.Abs(this.rotateAngle) >= 30f) ? this.rotateAngle : 500f);
		this.rotateAngle = (Mathf.Abs(this.rotateAngle) - 20f) * ((this.rotateAngle <= 0f) ? 1 : -1);
		base.Update();
	}

	private void SpawnLeech()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.brainLeech, base.transform.position, base.transform.rotation);
		gameObject.SetActive(true);
		this.DoExplosion();
	}

	public GameObject brainLeech;

	public float timeTilSpawn = 2f;

	private float rotateAngle = 500f;
}

/*
 * Missile that drifts in a straight line across the screen at a slow, constant velocity without
 * using physics. At init it picks left or right at random, aims slightly up if spawned below y =
 * -2 and slightly down otherwise. It then moves back along that line to the edge at x = ±11, so it
 * enters from off-screen. Update destroys it once it passes the opposite edge.
 */
using UnityEngine;

public class SlowMissileWeaponScript : WeaponScript {

	private Vector3 moveDirection = Vector3.zero;
	private float verticalCutoff = -2.0f;
	private float horizontalMin = 4.0f;
	private float horizontalMax = 5.0f;
	private float verticalMin = 0.1f;
	private float verticalMax = 0.4f;
	private float offScreenPos = 11.0f;

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);

		moveDirection = Random.insideUnitCircle;

		if(Random.value < 0.5f)
		{
			if(transform.position.y < verticalCutoff)
			{
				moveDirection = new Vector3(Random.Range(horizontalMin, horizontalMax), Random.Range(verticalMin, verticalMax), 0);
			}
			else
			{
				moveDirection = new Vector3(Random.Range(horizontalMin, horizontalMax), -Random.Range(verticalMin, verticalMax), 0);
			}
		}
		else
		{
			if(transform.position.y < verticalCutoff)
			{
				moveDirection = new Vector3(-Random.Range(horizontalMin, horizontalMax), Random.Range(verticalMin, verticalMax), 0);
			}
			else
			{
				moveDirection = new Vector3(-Random.Range(horizontalMin, horizontalMax), -Random.Range(verticalMin, verticalMax), 0);
			}
		}

		if(moveDirection.x > 0.0f)
		{
			// Moves back along the path to the left edge. For example, from x = 1 moving (4, 0.2),
			// horzDiff is -12 and the ratio is 3, so y drops by 0.6.
			float horzDiff = -offScreenPos-transform.position.x;
			float ratioDiff = Mathf.Abs(horzDiff/moveDirection.x);
			transform.position = new Vector3(-offScreenPos, transform.position.y + ratioDiff*-moveDirection.y, transform.position.z);
		}
		else
		{
			float horzDiff = offScreenPos-transform.position.x;
			float ratioDiff = Mathf.Abs(horzDiff/moveDirection.x);
			transform.position = new Vector3(offScreenPos, transform.position.y + ratioDiff*-moveDirection.y, transform.position.z);
		}

		// Faces the direction of travel; clearing x and y keeps only the turn within the screen
		// plane.
		Quaternion rot = Quaternion.LookRotation(moveDirection, Vector3.back);
		rot.x = 0.0f;
		rot.y = 0.0f;
		transform.rotation = rot;
	}

	protected override void Update()
	{
		base.Update();

		transform.position += Time.deltaTime*moveDirection;

		// Only the edge in the direction of travel is checked, because the missile starts at the
		// other one.
		if(moveDirection.x > 0.0f)
		{
			if(transform.position.x > offScreenPos)
			{
				DestroyWeapon();
			}
		}
		else
		{
			if(transform.position.x < -offScreenPos)
			{
				DestroyWeapon();
			}
		}
	}
}

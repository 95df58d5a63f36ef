/*
 * Steers a spinning projectile toward the local player's boss until it attaches, and has it attack
 * any body part its trigger touches.
 */
using System;
using UnityEngine;

public class BoomarangWeaponScript : ProjectileWeaponScript
{
	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		if (weaponLevel > 0)
		{
			// Only levels above zero get a randomly chosen sprite name from boomNames.
			GHTool.ChangeSprite(this.image, this.boomNames[UnityEngine.Random.Range(0, this.boomNames.Length)]);
		}
	}

	protected override void FixedUpdate()
	{
		if (!this.hasAttached)
		{
			if (this.currentBoss == null)
			{
				// The boss is looked up lazily and kept once found.
				this.currentBoss = Singleton<BossController>.instance.GetLocalBoss();
			}
			if (this.currentBoss != null)
			{
				Vector3 a = this.currentBoss.body.transform.position - base.transform.position;
				// The force is the offset times addForce times the squared distance, so it grows
				// with the cube of distance: 2 units away with addForce 10 gives 2×10×4 = 80.
				this.rigidbody.AddForce(a * this.addForce * Mathf.Abs(a.sqrMagnitude));
				if (this.rigidbody.velocity.magnitude > this.topMag)
				{
					this.rigidbody.velocity = this.rigidbody.velocity.normalized * this.topMag;
				}
			}
			Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
			// Turns about z by −currentSpinSpeed degrees per second.
			eulerAngles.z -= this.currentSpinSpeed * Time.deltaTime;
			base.transform.localRotation = Quaternion.Euler(eulerAngles);
			this.lastPosition = base.transform.position;
			this.lastRotation = base.transform.rotation;
		}
	}

	protected void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			BodyPart bodyPart = iCollider.GetComponent<BodyPart>();
			Vector3 position = base.transform.position;
			this.AttackBoss(bodyPart, position);
		}
	}

	private BossScript currentBoss;

	public GameObject image;

	public string[] boomNames;

	public float currentSpinSpeed = 5f;

	public float addForce = 10f;

	public float topMag = 100f;
}

/*
 * Controls a C4 bomb that explodes at most once. If it was attached to a water balloon, it sets
 * off the balloon and makes a larger water blast. OnRecycle clears the flags so the bomb can
 * explode again.
 */
using System;
using UnityEngine;

public class C4BombWeaponScript : WeaponScript
{
	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		Vector3 position = base.transform.position;
		// A tiny random depth offset and a random tilt of up to 90° either way vary each placed
		// bomb.
		position.z += UnityEngine.Random.Range(-0.005f, 0.005f);
		base.transform.position = position;
		base.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-90f, 90f));
	}

	public void Explode()
	{
		if (!this.exploded)
		{
			if (this.balloonAttached)
			{
				WaterBalloonWeaponScript componentInParent = base.GetComponentInParent<WaterBalloonWeaponScript>();
				if (componentInParent != null)
				{
					// Tells the parent balloon to destroy itself on this explosion, and the
					// pairing counts toward its objective.
					componentInParent.destroyOnExplosion = true;
					componentInParent.DoExplosion();
					Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objC4Balloon, 1);
				}
				// Uses ten times the force and twice the radius of the normal blast.
				this.DoExplosion(this.waterExplodePS, this.explosionForce * 10f, this.explosionTorque, this.explosionRadius * 2f, this.explosionUpwardMult, base.transform.position, this.explosionDamagesBoss, this.explosionForceMode);
				AudioController.instance.PlayWeaponSound(this.waterExplosionSound, null, 1f);
			}
			else
			{
				this.DoExplosion();
			}
			this.exploded = true;
		}
	}

	public void TurnOnC4Light()
	{
		if (this.C4Light != null)
		{
			this.C4Light.SetActive(true);
		}
	}

	public void AttachedToBalloon()
	{
		this.balloonAttached = true;
	}

	protected override void OnDestroy()
	{
		// Marking the bomb as exploded blocks any later Explode call.
		this.exploded = true;
		base.OnDestroy();
	}

	protected override void OnRecycle()
	{
		if (this.C4Light != null)
		{
			this.C4Light.SetActive(false);
		}
		this.balloonAttached = false;
		this.exploded = false;
		base.OnRecycle();
	}

	public GameObject C4Light;

	public GameObject waterExplodePS;

	public AudioClip waterExplosionSound;

	public float[] chanceToSeverLimbsOnHit = new float[2];

	private bool balloonAttached;

	private bool exploded;
}

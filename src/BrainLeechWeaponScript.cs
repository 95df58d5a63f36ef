/*
 * Launches a leech at the nearest boss's head, animates its head and tail while attached, and
 * removes it with an explosion five seconds after creation.
 */
using System;
using UnityEngine;

public class BrainLeechWeaponScript : ProjectileWeaponScript
{
	protected override void Awake()
	{
		base.Awake();
		BossScript closestBoss = Singleton<BossController>.instance.GetClosestBoss(base.transform.position);
		Vector3 a = closestBoss.GetBodyPart(BodyPartType.Head).transform.position - base.gameObject.transform.position;
		if (a.x > 0f)
		{
			// Mirrors the sprite when the head lies to the right.
			base.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		// An impulse of 20 toward the head plus 10 straight up gives an arcing launch.
		base.GetComponent<Rigidbody>().AddForce(a.normalized * 20f + Vector3.up * 10f, ForceMode.Impulse);
		base.Invoke("RemoveLeech", 5f);
	}

	private void RemoveLeech()
	{
		this.DoExplosion();
		if (base.hasAttached)
		{
			base.CancelInvoke("SetFrame");
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		if (base.hasAttached)
		{
			// The animated flag starts the 0.25 s frame toggle only once, so InvokeRepeating isn't
			// stacked every frame.
			if (!this.animated)
			{
				this.animated = true;
				base.InvokeRepeating("SetFrame", 0f, 0.25f);
			}
			this.tail.transform.Rotate(Vector3.forward * Mathf.Sin(Time.time * 5f) * 50f * Time.deltaTime);
		}
		base.Update();
	}

	private void SetFrame()
	{
		if (this.isFrame1)
		{
			this.sprite.SetSprite("BrainLeechHead2");
		}
		else
		{
			this.sprite.SetSprite("BrainLeechHead");
		}
		this.isFrame1 = !this.isFrame1;
	}

	private bool isFrame1;

	private bool animated;

	public tk2dSprite sprite;

	public GameObject tail;
}

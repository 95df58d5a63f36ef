/*
 * Implements a branding iron that, while hot, latches onto a boss head on contact, deals damage on
 * a fixed interval for burnTime seconds, and leaves a fading scar. CheckAndBurn starts a burn by
 * joining this object to the head with a stiff SpringJoint and scheduling DoBurnDamage and
 * StopBurning. StopBurning undoes the burn, spawns the scar and schedules SetCanBurn, which makes
 * the iron hot again. canBurn gates new burns, and isBurning marks one in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BranderWeaponScript : TouchHoldWeaponScript
{
	protected override void Update()
	{
		// The inherited per-frame behaviour is paused while the joint holds the iron on the head.
		if (!this.isBurning)
		{
			base.Update();
		}
	}

	protected void OnTriggerEnter(Collider collider)
	{
		this.CheckAndBurn(collider);
	}

	/// <summary>
	/// Also checks on Stay, not just Enter, so an iron that reheats while already touching the head
	/// starts burning without being moved.
	/// </summary>
	protected void OnTriggerStay(Collider collider)
	{
		this.CheckAndBurn(collider);
	}

	private void CheckAndBurn(Collider collider)
	{
		if (!this.canBurn)
		{
			return;
		}
		// Only a collider on an object named "head" starts a burn.
		if (collider.gameObject.name == "head")
		{
			if (this.boss == null)
			{
				this.boss = Singleton<BossController>.instance.GetClosestBoss(base.transform.position);
			}
			if (this.boss == null)
			{
				return;
			}
			this.isBurning = true;
			this.canBurn = false;
			this.startBurnTime = Time.time;
			SpringJoint springJoint = base.gameObject.AddComponent<SpringJoint>();
			springJoint.anchor = this.anchorTransform.localPosition;
			springJoint.connectedBody = this.boss.head.GetComponent<Rigidbody>();
			// A very high spring constant keeps the iron effectively pinned to the head.
			springJoint.spring = 1E+09f;
			// Damage ticks start immediately and repeat every burnDamageCooldown; at 0.2 s over a
			// 3 s burn that is about 15 hits before StopBurning cancels them.
			base.InvokeRepeating("DoBurnDamage", 0f, this.burnDamageCooldown);
			base.Invoke("StopBurning", this.burnTime);
			this.sizzlingSoundSource.Play();
		}
	}

	private void DoBurnDamage()
	{
		if (this.boss == null)
		{
			this.boss = Singleton<BossController>.instance.GetClosestBoss(base.transform.position);
		}
		if (this.boss == null)
		{
			return;
		}
		this.SendBossDamage(this.boss.head, 1f, 1f, BossActionStateID.Ouch);
		Vector3 position = this.anchorTransform.position;
		position.z = -1f;
		GameObject explosionPS = (this.explosionPSOnBossPrefab == null || this.explosionPSOnBossPrefab.Length <= 0) ? null : this.explosionPSOnBossPrefab[UnityEngine.Random.Range(0, this.explosionPSOnBossPrefab.Length)];
		Singleton<StageController>.instance.CreateManagedPS(explosionPS, position, Quaternion.identity);
	}

	private void StopBurning()
	{
		base.CancelInvoke("DoBurnDamage");
		// Only an active burn leaves a scar and starts the reheat cooldown; the joint cleanup
		// below runs either way.
		if (this.isBurning)
		{
			this.sizzlingSoundSource.Stop();
			if (this.boss == null)
			{
				this.boss = Singleton<BossController>.instance.GetClosestBoss(base.transform.position);
			}
			if (this.boss != null)
			{
				AudioController.instance.PlaySound(this.sizzlingEndSound, this.boss.head.transform.position, 1f);
			}
			else
			{
				AudioController.instance.PlaySound(this.sizzlingEndSound, null, 1f);
			}
			if (this.boss != null && this.remainPrefabs.Length > 0)
			{
				Vector3 position = this.anchorTransform.position;
				position.z = GHConst.WOUND_Z;
				GameObject gameObject = Singleton<StageController>.instance.CreateManagedPS(this.remainPrefabs[0], position, Quaternion.identity);
				BranderRemainScript component = gameObject.GetComponent<BranderRemainScript>();
				gameObject.transform.parent = this.boss.head.transform;
				float num = Time.time - this.startBurnTime;
				// Scar opacity follows how much of the burn completed: stopping after 1.5 of 3 s
				// gives 0.5 × remainMaxAlpha, and a full burn gives remainMaxAlpha.
				float alpha = Mathf.Min(num / this.burnTime, 1f);
				alpha *= this.remainMaxAlpha;
				StageID stageID = Singleton<StageController>.instance.currentStage.stageID;
				// The listed stages use the alternative image set.
				bool isEasterEgg = stageID == StageID.Stage11 || stageID == StageID.Stage2 || stageID == StageID.Stage13 || stageID == StageID.Stage19 || stageID == StageID.Stage21 || stageID == StageID.Stage22;
				component.InitRemain(alpha, isEasterEgg);
			}
			// The cooldown is indexed by weaponLevel, so the two default entries cover levels 0
			// and 1.
			base.Invoke("SetCanBurn", this.betweenBurnCooldown[this.weaponLevel]);
			this.branderImage.SetSprite(this.CoolBranderImageName);
			this.hotPS.gameObject.SetActive(false);
		}
		SpringJoint component2 = base.gameObject.GetComponent<SpringJoint>();
		if (component2 != null)
		{
			UnityEngine.Object.Destroy(component2);
		}
		this.isBurning = false;
	}

	private void SetCanBurn()
	{
		this.canBurn = true;
		this.branderImage.SetSprite(this.HotBranderImageName);
		this.hotPS.gameObject.SetActive(true);
	}

	public override void HideWeapon()
	{
		base.CancelInvoke("StopBurning");
		// Cancels the pending StopBurning and runs it now, so any burn ends before the weapon is
		// hidden.
		this.StopBurning();
		base.HideWeapon();
	}

	public float burnTime = 3f;

	public float burnDamageCooldown = 0.2f;

	public float[] betweenBurnCooldown = new float[]
	{
		3f,
		1f
	};

	public float remainMaxAlpha = 1f;

	public Transform anchorTransform;

	public AudioSource sizzlingSoundSource;

	public AudioClip sizzlingEndSound;

	public tk2dSprite branderImage;

	private bool isBurning;

	private float startBurnTime;

	public GameObject hotPS;

	private readonly string HotBranderImageName = "BranderHot";

	private readonly string CoolBranderImageName = "Brander";

	private bool canBurn = true;

	private HashSet<string> BrandsAppeared = new HashSet<string>();
}

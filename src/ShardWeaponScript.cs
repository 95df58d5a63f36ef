/*
 * Shard projectile that only sometimes sticks into the boss. canStabBoss may be set when the shard
 * is initialised, is re-armed by any wall hit, and is used up by a successful stab. Sticking pins
 * the shard inside the hit body part and switches off its physics. It also shows a blood sprite
 * tinted by the blood option, may drop a splat from the last explosion object, and extends the
 * shard's lifetime. DoExplosion stores the object it creates so AttachToBoss can look for a
 * BloodObject on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShardWeaponScript : WeaponScript {

	public Rigidbody rigidbody;
	public tk2dSprite[] shardSprites;
	public tk2dSprite[] spritesDisabledOnAttach;
	public tk2dSprite bloodSprite;

	public float destroyTimeOnBoss = 15.0f;
	public float initialAttachChance = 0.2f;

	public float chanceToShowBlood = 0.2f;

	public List<BloodColorPair> allBloodColors;

	protected bool canStabBoss;
	protected GameObject lastExplosionGO;

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);

		SetBlood(false);
		for(int i = 0; i < shardSprites.Length; i++)
		{
			shardSprites[i].gameObject.SetActive(true);
		}

		// With the default 0.2, about one shard in five can stab on its first boss contact.
		if(Random.value < initialAttachChance)
		{
			canStabBoss = true;
		}

		// The on-boss effect prefab is kept with chanceToShowBlood probability; otherwise it is
		// cleared.
		if(Random.value >= chanceToShowBlood)
		{
			explosionPSOnBossPrefab = null;
		}
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		// Returning without calling the base means the boss contact is ignored entirely.
		if(!canStabBoss)
		{
			return false;
		}

		bool isAttacking = base.AttackBoss(bodyPart, position);

		if(isAttacking)
		{
			canStabBoss = false;
			AttachToBoss(bodyPart, position);
		}

		return isAttacking;
	}

	protected override bool CollideWall(Collider wall, Vector3 position)
	{
		canStabBoss = true;

		return base.CollideWall(wall, position);
	}

	protected void AttachToBoss(BodyPart bodyPart, Vector3 position)
	{
		if(bodyPart == null) { return; }

		Vector3 pos = transform.position;
		Collider bodyPartCollider = bodyPart.GetComponent<Collider>();

		if(!bodyPartCollider.bounds.Contains(pos))
		{
			// A point outside the collider's bounds is moved 20–50% of the way from the nearest
			// bounds point toward the part's centre, which places it inside.
			pos = Vector3.Lerp(bodyPartCollider.ClosestPointOnBounds(pos), bodyPartCollider.transform.position, Random.Range(0.2f, 0.5f));
		}

		// move shards to attach to head/body
		pos.z = bodyPart.bodyPartType == BodyPartType.Head ? bodyPart.transform.position.z - 0.01f : bodyPart.transform.position.z - 0.001f;
		// After 0.1 s the shard is removed if its position still lies outside the part's bounds.
		StartCoroutine(DestroyIfOutsideOfBoss(bodyPartCollider));

		// Points toward the part's centre; clearing x and y keeps only the turn about the view
		// axis.
		Quaternion rot = Quaternion.LookRotation(bodyPart.transform.position - pos, Vector3.back);
		rot.x = 0.0f;
		rot.y = 0.0f;

		// Collisions and physics are switched off before parenting so the shard simply moves with
		// the body part.
		collider.enabled = false;
		rigidbody.isKinematic = true;
		rigidbody.detectCollisions = false;

		transform.position = pos;
		transform.rotation = rot;
		bodyPart.AttachGameObject(gameObject, false);

		SetBlood(true);

		if(lastExplosionGO != null)
		{
			BloodObject blood = lastExplosionGO.GetComponent<BloodObject>();
			if(blood != null)
			{
				GameObject splat = blood.CreateBlood(bloodSprite.transform.position, Quaternion.identity);
				bodyPart.AttachGameObject(splat, false);
			}
		}

		for(int i = 0; i < spritesDisabledOnAttach.Length; i++)
		{
			spritesDisabledOnAttach[i].gameObject.SetActive(false);
		}

		// A stuck shard lives for destroyTimeOnBoss, 15 s by default.
		ResetDestroyTimer(destroyTimeOnBoss);
	}

	IEnumerator DestroyIfOutsideOfBoss(Collider bodyPartCollider)
	{
		yield return new WaitForSeconds(0.1f);
		if(!bodyPartCollider.bounds.Contains(transform.position))
		{
			DestroyWeapon();
		}
	}

	public void SetShardColor(Color color)
	{
		for(int i = 0; i < shardSprites.Length; i++)
		{
			shardSprites[i].color = color;
		}
	}

	public void SetBlood(bool enabled)
	{
		bloodSprite.gameObject.SetActive(enabled);

		if(enabled)
		{
			BloodID optionBlood = Singleton<GameModel>.instance.optionBloodID;
			// If no pair matches the option, the sprite keeps its current color.
			foreach(BloodColorPair bloodColor in allBloodColors)
			{
				if(bloodColor.bloodID == optionBlood)
				{
					bloodSprite.color = bloodColor.color;
					break;
				}
			}
		}
	}

	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
	{
		lastExplosionGO = base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss);
		return lastExplosionGO;
	}
}

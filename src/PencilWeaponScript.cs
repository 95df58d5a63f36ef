/*
 * A projectile pencil whose trail color shows its state: tinted by sprite when fresh or rewarded,
 * transparent once it has hit something outside the reward window. Hits on boss body parts are
 * registered with the PencilWeaponManager given by SetUpManager, and OnRecycle unregisters them so
 * the manager's limb flags stay current.
 */
using UnityEngine;
using System.Collections;

public class PencilWeaponScript : ProjectileWeaponScript {
	
	private PencilWeaponManager pencilManager;

	private bool collidedWithBody;
	private BodyPartType collidedPart = BodyPartType.Body;
	
	
	public void SetUpManager(PencilWeaponManager pencilManager)
	{
		this.pencilManager = pencilManager;
	}
	
	protected override void SetAlternateImage ()
	{
		base.SetAlternateImage ();
		// Gives a freshly chosen sprite its matching trail color.
		StartCoroutine(ResetTrail());
	}

	protected override void OnCollisionEnter (Collision collision)
	{
		base.OnCollisionEnter (collision);
		bool changingColor = true;
		if(collision.gameObject.tag == GHConst.TAG_BODY_PART) {
			BodyPart collidedBodyPart = collision.collider.GetComponent<BodyPart>();
			if(collidedBodyPart != null)
			{
				if(pencilManager != null)
				{
					// removeTrail is read before the hit is registered, so it reflects the state
					// before this hit could complete the objective.
					changingColor = pencilManager.removeTrail;
					pencilManager.AddBodyPartHit(collidedBodyPart.bodyPartType, this);
					collidedWithBody = true;
					collidedPart = collidedBodyPart.bodyPartType;
				}
			}
		}
		
		if(changingColor)
		{
			TrailRenderer pencilTrail = gameObject.GetComponent<TrailRenderer>();
			if(pencilTrail != null)
			{
				Material trail = pencilTrail.material;
				trail.SetColor("_TintColor", new Color(0,0,0,0));
			}
		}
	}
	
	/// <summary>
	/// Sets the tint from the sprite (Pencil1 yellow, Pencil3 red, any other blue). It then sets
	/// the trail time to zero for one frame, so the existing trail points are dropped before the
	/// old length returns.
	/// </summary>
	public IEnumerator ResetTrail()
	{
		TrailRenderer pencilTrail = gameObject.GetComponent<TrailRenderer>();
		if(pencilTrail != null)
		{
			if(alternateImageSprite.spriteId == alternateImageSprite.GetSpriteIdByName("Pencil1"))
			{
				Material trail = pencilTrail.material;
				trail.SetColor("_TintColor", new Color(1,1,0));
			}
			else if(alternateImageSprite.spriteId == alternateImageSprite.GetSpriteIdByName("Pencil3"))
			{
				Material trail = pencilTrail.material;
				trail.SetColor("_TintColor", new Color(1,0,0));
			}
			else
			{
				Material trail = pencilTrail.material;
				trail.SetColor("_TintColor", new Color(0,0,1));
			}
		}
		
		float trailTime = pencilTrail.time;
		pencilTrail.time = 0;
		yield return null;
		pencilTrail.time = trailTime;
	}
	
	public void ClearTrail()
	{
		TrailRenderer pencilTrail = gameObject.GetComponent<TrailRenderer>();
		if(pencilTrail != null)
		{
			Material trail = pencilTrail.material;
			trail.SetColor("_TintColor", new Color(0,0,0,0));
		}
		// Clearing this keeps OnRecycle from unregistering a pencil that ClearTrails has already
		// dropped from the manager's lists.
		collidedWithBody = false;
	}
	
	protected override void OnRecycle ()
	{
		base.OnRecycle ();
		if(collidedWithBody && pencilManager != null)
		{
			pencilManager.RemoveBodyPart(collidedPart, this);
			collidedWithBody = false;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that controls the attack properties of the Surprise thrown balloon.
/// </summary>
public class FartWeaponScript : WeaponScript 
{
	// Reference to the particle system of the poo clouds.
	public ParticleSystem fartPS;
	
	// Reference to the attacking trigger of the weapon.
	public SphereCollider attackTrigger;
	
	protected float startTime;
	protected float endTime;
	
	// Dictionary that contains "body parts" that trigger the boss below to take damage.
	protected Dictionary<Collider, BodyPart> allBodyPartDict = new Dictionary<Collider, BodyPart>();
	protected float startRadius = 0.75f;
	protected float endRadius = 1.75f;
	protected float initialDelay = 0.3f;
	protected float expansionTime = 4f;
	protected float psDestroyTime = 5f;
	
	protected override void Awake () 
	{
		base.Awake();
		
		// The trigger stays off for initialDelay seconds, so no damage is done before then.
		SetAttackTriggerActive( false );
		startTime = Time.time + initialDelay;
		endTime = startTime + expansionTime;
		this.Invoke( "DelayStartAttack", initialDelay );
	}
	
	protected void Update () 
	{
		// The radius grows from 0.75 to 1.75 over 4 s starting after the delay; at 2 s in it is
		// 1.25.
		if( Time.time > startTime ) {
			attackTrigger.radius = Mathf.Lerp( startRadius, endRadius, ( Time.time - startTime ) /
				( endTime - startTime ) );
		}
		// Disabling stops radius growth; the trigger and damage remain.
		if( Time.time > endTime )
			enabled = false;
	}
		
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	protected void OnTriggerEnter( Collider collider ) {
		// Caches the BodyPart component per collider so OnTriggerStay does not look it up again.
		if( collider.tag == GHConst.TAG_BODY_PART && !allBodyPartDict.ContainsKey( collider ) ) {
			allBodyPartDict[collider] = collider.GetComponent<BodyPart>();
		}
	}
	
	/// <summary>
	/// Raises the trigger stay event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	protected void OnTriggerStay( Collider collider ) {
		if( collider.tag == GHConst.TAG_BODY_PART ) {
			// OnTriggerStay is assumed to follow OnTriggerEnter for the same collider, so the key
			// exists.
			BodyPart body = allBodyPartDict[collider];
			if( body != null ) {
				// Damages every frame the part stays inside the cloud.
				AttackBoss( body, body.transform.position  );
			}
		}
	}
	
	/// <summary>
	/// Delays the start of the attack functionality.
	/// </summary>
	protected void DelayStartAttack() {
		SetAttackTriggerActive( true );
	}
	
	/// <summary>
	/// Sets the attack trigger to toggle whether or not it can do damage.
	/// </summary>
	/// <param name="isActive">toggle that determins whether or not the attack trigger is responsive.</param>
	protected void SetAttackTriggerActive( bool isActive ) {
		attackTrigger.enabled = isActive;
	}
	
	public override void DestroyWeapon ()
	{
		// Detaches the particles so the cloud fades out for 5 s after the weapon is gone.
		fartPS.transform.parent = null;
		fartPS.enableEmission = false;
		fartPS.gameObject.AddComponent<AutoDestroyObject>().destroyTime = psDestroyTime;
		Singleton<StageController>.instance.AddManagedPS( fartPS.gameObject );
		base.DestroyWeapon ();
	}
}

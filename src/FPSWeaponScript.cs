using UnityEngine;

/// <summary>
/// Class that manages the attacking properties of most weapons. This is a simple "bullet" weapon that travels from
/// one place to another.
/// </summary>
public class FPSWeaponScript : WeaponScript 
{
	// The starting position.
	protected Vector3 launchPosition;
	
	// The end position of the weapon
	protected Vector3 targetPosition;
	
	// The start and end time for the weapon.
	protected float startTime = 0;
	protected float endTime = 0;
	
	// The "attack radius" of the weapon.
	public float attackRadius = 0.1f;
	
	// The time the weapon travels.
	public float travelTime = 0.1f;
	public float endScale = 0.5f;
	
	/// <summary>
	/// Since this weapon is newly launch, the "start" position is 0.
	/// </summary>
	/// <param name="weaponLevel">The level OF the weapon.</param>
	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);
		launchPosition = Vector3.zero;
		targetPosition = Vector3.zero;
		startTime = 0;
		endTime = 0;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update () 
	{
		base.Update();
		if ( startTime > 0 ) {
			// Runs from 0 at launch to 1 at arrival; a travelTime of 0.1 s reaches the target
			// after 0.1 s.
			float curveRatio = ( Time.time - startTime ) / travelTime;
			Vector3 newPosition = Vector3.Lerp( launchPosition, targetPosition, curveRatio );
			// Depth depends only on whether the weapon is drawn in front of the boss, not on its
			// path.
			newPosition.z = weaponInFrontOfBoss ? -0.5f : 0.1f;
			transform.position = newPosition;
			transform.localScale = Vector3.Lerp ( Vector3.one, Vector3.one * endScale, curveRatio );
			if( Time.time >= endTime ) {
				// Attacks once, then startTime = 0 stops further movement and attacks.
				DoAttack();
				startTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Attack method for standard bullet.
	/// </summary>
	protected virtual void DoAttack () 
	{
		bool alreadyHitBoss = false;
		
		Vector3 position = transform.position;
		position.z = 0;
		Collider[] collidersInRange = Physics.OverlapSphere( position, attackRadius );
		for( int i = 0; i < collidersInRange.Length; i++ ) {
			
			// If there's a boss that needs to be attacked, attack it.
			if( collidersInRange[i].tag == GHConst.TAG_BODY_PART ) {
				BodyPart body = collidersInRange[i].GetComponent<BodyPart>();
				bool result = AttackBoss( body, transform.position );
				// Any one boss hit prevents the wall hit, but every overlapping body part is still
				// attacked.
				if( !alreadyHitBoss && result ) {
					alreadyHitBoss = true;	
				}
			}
		}
		
		// Attacks the walls if nothing else was hit.
		if( !alreadyHitBoss ) {
			CollideWall( null, transform.position );
		}
	}
	
	public virtual void LaunchWeapon( Vector3 launchPosition, Vector3 targetPosition ) {
		this.launchPosition = launchPosition;
		this.targetPosition = targetPosition;
		// A positive startTime is what starts the flight in Update.
		this.startTime = Time.time;
		this.endTime = this.startTime + travelTime;
		this.transform.localScale = Vector3.one;
	}
}

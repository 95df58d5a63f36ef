using UnityEngine;

/// <summary>
/// Class that controls the attack characteristics of the Swatter.
/// </summary>
public class FPSSwatterWeaponScript : FPSWeaponScript 
{
	/// <summary>
	/// Attack method for the "Swatter."
	/// </summary>
	protected override void DoAttack ()
	{
		// The boss takes at most one hit per swing; flies are not limited.
		bool alreadyHitBoss = false;
		
		Vector3 position = transform.position;
		// Flattens to z = 0 so the overlap test matches colliders on the play plane.
		position.z = 0;
		Collider[] collidersInRange = Physics.OverlapSphere( position, attackRadius );
		
		for( int i = 0; i < collidersInRange.Length; i++ ) {
			FPSSwatterFlyScript flyScript = collidersInRange[i].GetComponent<FPSSwatterFlyScript>();
			
			// If there's a boss that needs to be attacked, attack it.
			if( collidersInRange[i].tag == GHConst.TAG_BODY_PART && !alreadyHitBoss ) {
				BodyPart body = collidersInRange[i].GetComponent<BodyPart>();
				// The flag is set only if AttackBoss reports a hit, so another body part can still
				// be tried.
				alreadyHitBoss = AttackBoss( body, transform.position );
			}
			
			// Else if there's a fly, squish it.
			else if( flyScript != null ) {
				flyScript.Squish();
			}
		}
		
		// Attacks the walls if nothing else was hit.
		if( !alreadyHitBoss ) {
			// Counts as a wall hit when no boss part took damage, even if flies were squished.
			CollideWall( null, transform.position );
		}
	}
}

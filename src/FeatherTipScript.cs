using UnityEngine;
using System.Collections;

/// <summary>
/// Class that controls the behavior of the Razor, a feather that tickles the chin of the boss below.
/// </summary>
public class FeatherTipScript : MonoBehaviour 
{
	// State of which the Razor is "cooling down", or that the boss can't take damage.
	private bool isCoolingDown = false;
	
	// Reference to the weapon script that's controlling the Razor's damage.
	public WeaponScript weaponScript;
	
	// Linked with the collider.
	private void OnTriggerStay( Collider collider )
	{
		// Makes sure the tip isn't already attacking and that whenever the boss is attacked the boss does its "laughing" action.
		if( collider.tag == GHConst.TAG_BODY_PART && !isCoolingDown ) {
			// The tag is assumed to guarantee a BodyPart with a bossScript.
			BodyPart body = collider.GetComponent<BodyPart>();
			body.bossScript.bossActionMachine.PlayState( BossActionStateID.WaveAndLaugh );
			// Damage and coins come from the weapon script's tables at its current level.
			body.bossScript.AttackBoss( weaponScript.damage[weaponScript.weaponLevel], weaponScript.coinsPerHit[weaponScript.weaponLevel],
				WoundID.None, WeaponID.Feather, body, BossActionStateID.WaveAndLaugh );
			body.bossScript.head.GetComponent<Rigidbody>().AddForce( Vector3.up * 13000f );
			// Blocks further hits for 0.4 s, so a feather held on the chin damages at most about
			// 2.5 times per second.
			StartCoroutine( "CooldownFeather" );
		}
	}
	
	/// <summary>
	/// Cools down the feather for a certain amount of time before the player can use the weapon again.
	/// </summary>
	private IEnumerator CooldownFeather()
	{
		isCoolingDown = true;
		yield return new WaitForSeconds( 0.4f );
		isCoolingDown = false;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Class that manages the "Swatter" weapon, also known as "Team Fly" in the game.
/// </summary>
public class FPSSwatterWeaponManager : FPSWeaponManager 
{
	// Toggle that indicates if the Fly Swatter is currently attacking with a smacking motion.
	private bool isSmacking = false;
	
	// Reference to the weapon sprite for scaling animations with.
	public tk2dSprite weaponSprite;
	
	// Position where the Team Fly will attack from.
	private Vector3 startSmackPos = new Vector3( 2.0f, -5, 0 );
	
	// Reference to the flies currently alive in the game.
	private GameObject[] currentFlies = new GameObject[30];
	
	// Reference to the instantiated flies.
	private GameObject flyPrefab;
	
	// How many swats the player has hit with the current weapon.
	private int lastHitSwats;
	
	// How many swats the player has reached with Team Fly.
	private int currentSwats;
	
	// The amount of swats until the player has reached the swat threshold.
	private int swatsRequired = 10;
	
	// Toggle that indicates whether the player has reached the threshold.
	private bool swatTeamReady;
	
	// Toggle that indicates whether the player can attack.
	private bool isCancelable = true;
	
	/// <summary>
	/// Calls FPSWeaponManager's "SelectWeapon()" and spawns flies.
	/// </summary>
	public override void SelectWeapon()
	{
		base.SelectWeapon ();
		// Started by name so DeselectWeapon can stop it by name.
		StartCoroutine( "RandomlySpawnFlies" );
	}
	
	/// <summary>
	/// Destroys the existing flies on the screen when the weapon is deselected.
	/// </summary>
	public override void DeselectWeapon()
	{
		base.DeselectWeapon ();
		StopCoroutine( "RandomlySpawnFlies" );
		
		// Goes through the list of existing flies and destroys all of them.
		for( int i = 0; i < currentFlies.Length; i++ ) {
			if( currentFlies[i] != null ) {
				// Destroyed flies become null in Unity comparisons, so their slots count as free
				// again.
				Destroy( currentFlies[i] );
			}
		}
	}
	
	/// <summary>
	/// Starts spawning flies when the weapon is reselected.
	/// </summary>
	public override void ReselectWeapon ()
	{
		base.ReselectWeapon ();
		
		StartCoroutine( "RandomlySpawnFlies" );
	}
	
	/// <summary>
	/// Overrides FPSWeaponManager's "LateUpdate()", making it so there's nothing occuring when the weapon is about
	/// to smack an area.
	/// </summary>
	protected override void LateUpdate () 
	{
		// Skips the pull back to origin while the swing coroutine drives the transform.
		if( !isSmacking ) {
			base.LateUpdate ();
		}
	}
	
	/// <summary>
	/// Inherited function that occurs when the player touches a specific point on the screen.
	/// </summary>
	/// <param name="touchedObject">Touched object.</param>
	/// <param name="touchIndex">Touch index.</param>
	/// <param name="touchType">Touch type.</param>
	/// <param name="touchPosition">Position.</param>
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition)
	{
		// The base sends Ended touches to FireWeapon, which starts the swing below.
		base.TouchAction (touchedObject, touchIndex, touchType, touchPosition);
		
		// Accentuates the graphic of the fly swat when the player touches the screen.
		if( touchType == TouchType.Began ) {
			GHTool.ScaleTo( weaponSprite.gameObject, Vector3.one * 1.2f, 0.1f );
		}
	}
	
	/// <summary>
	/// Attacks at a position with a "smack and return" motion.
	/// </summary>
	/// <param name="targetPosition">Position where the weapon will smack.</param>
	protected override void FireWeapon ( Vector3 targetPosition, bool isAutoFire )
	{
		// A manual tap starts a swing only when no swing is running and the cooldown has expired;
		// the auto-fire branch is how the swing itself spawns the hit.
		if ( !isSmacking && isCancelable && coolDownTimer <= 0 && !isAutoFire ) {
			isSmacking = true;
			isCancelable = false;
			StopCoroutine( "AttackAtPosition" );
			StartCoroutine( "AttackAtPosition", targetPosition );
		} 
		else if ( isAutoFire ) {
			// Auto fire goes through the base to create the hit projectile at the muzzle.
			base.FireWeapon (targetPosition, false);
		}
	}
	
	/// <summary>
	/// Coroutine to randomly spawn flies on the screen once a second.
	/// </summary>
	private IEnumerator RandomlySpawnFlies()
	{
		while( true ) {
			yield return new WaitForSeconds( 1f );
			
			// If there isn't a reference to the fly, reference it.
			if( flyPrefab == null ) {
				flyPrefab = Resources.Load( "Prefabs/Weapons/FPSSwatterFly" ) as GameObject;
			}
			
			// Goes through each fly currently alive in the game, and instantiates a new one in the first empty fly slot.
			for( int i = 0; i < currentFlies.Length; i++) {
				if( currentFlies[i] == null ) {
					// New flies spawn below the screen at y = -10 with a random x from -3 to 3.
					currentFlies[i] = Instantiate( flyPrefab, new Vector3( Random.Range( -3f, 3f ), -10f, 0f ), Quaternion.identity ) as GameObject;
					currentFlies[i].GetComponent<FPSSwatterFlyScript>().SetManager( this, swatTeamReady );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Coroutine that makes the swat animation.
	/// </summary>
	/// <param name="position">Position.</param>
	private IEnumerator AttackAtPosition( Vector3 position )
	{
		// Wind-up: move to the start position and tilt 80 degrees within 0.1 s.
		GHTool.MoveTo( gameObject, startSmackPos, 0.1f );
		GHTool.RotateTo( gameObject, -Vector3.forward * 80, 0.1f );
		
		yield return new WaitForSeconds( 0.1f );
		
		// Strikes 2.5 units below the target so the swatter head, not its pivot, lands on the
		// touch.
		GHTool.MoveTo( gameObject, position + Vector3.down * 2.5f, 0.05f );
		GHTool.RotateTo( gameObject, Vector3.zero, 0.05f );
		GHTool.ScaleTo( weaponSprite.gameObject, Vector3.one * 0.9f, 0.05f );
		
		yield return new WaitForSeconds( 0.05f );
		
		// Resets the current amount of hits to 0 if the last swat hit nothing.
		if ( lastHitSwats == 0 ) {
			currentSwats = 0;
		}
		
		lastHitSwats = 0;
		// Spawns the hit at the muzzle as auto fire, which also sets the auto-fire cooldown.
		FireWeapon ( muzzle.transform.position, true );
		
		GHTool.ScaleTo( weaponSprite.gameObject, Vector3.one, 0.1f );
		// The next swing may start from here; isSmacking still holds the origin pull back for 0.2
		// s.
		isCancelable = true;
		
		yield return new WaitForSeconds( 0.2f );
		isSmacking = false;
	}
	
	/// <summary>
	/// Method to add hits to the number of hits.
	/// </summary>
	public void AddHit()
	{
		lastHitSwats++;
		
		// Checks to see if the player has reached the swat threshold. If so, the player is notified via the objective.
		if( ++currentSwats > swatsRequired ) {
			swatTeamReady = true;
			Singleton<ObjectiveController>.instance.TryAndAddProgress( ObjectiveID.objSwatTeam, 1 );
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Class that manages the "Bog Launcher" weapon, as referred to in the game.
/// </summary>
public class FPSHamsterGunWeaponManager : FPSWeaponManager 
{
	// The weapon sprite that controls the different animations of the gun.
	public LWFSprite lwfSprite;
	
	//The Prefab for the big fart.
	public GameObject bigWeaponPrefab;
	
	// Toggle whether to rotate the top of the gun equaly with the bottom.
	public bool doSideViewRotation;
	
	/// Reference to a transform that gets pointed at things. For better equipped guns, this should reference the center of the gun.
	public Transform gunPointingTransform;
	
	// The offset to the above transform.
	protected Vector3 pointingOffset = Vector3.zero;
	
	// How long the player is charging the poo for.
	private float chargePooTimer = 0f;
	
	// Toggle that indicates when the player pooped.
	private bool isPooping = false;
	
	// Toggle that indicates wether the big fart has been launched.
	private bool hasBigPooped = false;
	
	// How long the player must charge to release a Big Fart.
	public float chargedPooTime = 1f;
	
	// Max rotation of the gun.
	public float maxRotation = 35;
	
	// Minimum rotation of the gun.
	public float minRotation = -20;
	
	/// <summary>
	/// Standard Unity Start function, overwritten to set the sprite to Idle on start.
	/// </summary>
	public virtual void Start ()
	{
		lwfSprite.PlayAnimation("Idle", LWFAnimationClipType.Loop);
	}
	
	/// <summary>
	/// Override of FPSWeaponManager "Update( )". Keeps track of whether or not the gun is being charged.
	/// </summary>
	protected override void Update () 
	{
		// The base update runs first so the charge timer counts down in the same frame as the base
		// timers.
		base.Update();
		
		// If the charge timer is greater than 0, lower it.
		if ( chargePooTimer > 0 )
			chargePooTimer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Inherited function from the WeaponManager, called every time the player touches the screen with this weapon selected.
	/// </summary>
	/// <param name="touchedObject">Touched object.</param>
	/// <param name="touchIndex">Touch index.</param>
	/// <param name="touchType">Touch type.</param>
	/// <param name="touchPosition">Position of the touch.</param>
	public override void TouchAction (TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition) 
	{
		if( !enabled )
			return;
		
		// Marks this frame as touched so the base LateUpdate does not pull the launcher back to
		// its origin.
		touchedThisFrame = true;
		
		// If the player just pressed the screen, we indicate that the player is currently pooping, and that the player isn't in Big Fart range.
		if ( touchType == TouchType.Began ) 
		{
			isPooping = true;
			StartCoroutine ("ChangeAnimationSoon");
			// Every new press restarts the charge, so a big shot needs chargedPooTime seconds of
			// holding, 1 second by default.
			chargePooTimer = chargedPooTime;
		}

		// If the bog launcher has been charging for an adequate amount of time and the player hasn't let go of the trigger yet, have the big fart ready.
		if ( touchType == TouchType.Moved && chargePooTimer <= 0 && coolDownTimer <= 0f ) {
			// Fires only while the finger is still down; the timer is reset inside FireBigWeapon,
			// so holding longer fires another big shot each time the charge and cooldown run out
			// again.
			FireBigWeapon( touchPosition );
			hasBigPooped = true;
		}

		// If the player is letting go of the touchscreen.
		if ( touchType == TouchType.Ended ) 
		{
			isPooping = false;
			
			// Fires the regular fart, unless the player has let go of the screen because they've done a big fart.
			if (!hasBigPooped) {
				// Releasing after a big shot fires nothing more, so one press never ends in both
				// shots.
				FireWeapon (touchPosition, false);}

			// Cleared on every release so the next press can end in a regular shot again.
			hasBigPooped = false;

			// Stops the pending Attack animation if the press was shorter than its delay.
			StopCoroutine ("ChangeAnimationSoon");
			if (hasChangedAnimation) {
				lwfSprite.PlayAnimation ("Idle", LWFAnimationClipType.Loop);
				hasChangedAnimation = false;
			}
		}
		
		// Runs on every touch phase, including release, so the launcher keeps following the
		// finger.
		UpdateLauncherPosition (touchPosition);
		UpdateLauncherRotation (touchPosition);
	}

	// State that shows if lwfSprite has changed.
	private bool hasChangedAnimation;

	// A coroutine that when called, changes the animation a balanced time after the player touches the screen.
	private IEnumerator ChangeAnimationSoon() {
		// A short tap ends before this delay and never switches to the Attack animation.
		yield return new WaitForSeconds (0.2f);


		lwfSprite.PlayAnimation ("Attack", LWFAnimationClipType.Loop);
				hasChangedAnimation = true;
			
	}
	/// <summary>
	/// Fires the "Big Poo" of the big fart controls.
	/// </summary>
	/// <param name="targetPosition">The position of the big fart.</param>
	protected virtual void FireBigWeapon (Vector3 targetPosition) 
	{
		// If the player has waited enough before letting go of the screen, produce a big fart bullet.
		if ( coolDownTimer <= 0f ) {
			// Get a adequate launch position based on a desired width on screen, and make it a first-person offset.
			Vector3 launchPosition = Singleton<FPSCamera>.instance.camera.WorldToScreenPoint( muzzle.position );	
			// Maps the muzzle from the FPS camera's view into the main camera's world, so the shot
			// starts where the muzzle appears on screen.
			launchPosition = Camera.main.ScreenToWorldPoint( launchPosition );

			// Call a new weapon, referencing it to launchPosition and the rotation.
			WeaponScript newWeaponScript = CreateBigWeapon( launchPosition, transform.rotation );

			// If this launched poo weapon actually exists, initialize it.
			if ( newWeaponScript != null ) {
				if ( newWeaponScript is FPSWeaponScript ) {
					(( FPSWeaponScript )newWeaponScript).LaunchWeapon( launchPosition, targetPosition );
				}
				
				// A big shot always uses the auto-fire cooldown of the current level.
				coolDownTimer = coolDownAutoFire[weaponLevel];
				// Restarts the charge so another big shot needs a full charge period.
				chargePooTimer = chargedPooTime;
				FireWeaponAnimation();
			}
		}
	}

	/// <summary>
	/// Creates and fires the big fart!
	/// </summary>
	/// <returns>The big weapon.</returns>
	/// <param name="spawnPos">Spawn position.</param>
	/// <param name="rotation">Rotation.</param>
	public virtual WeaponScript CreateBigWeapon( Vector3 spawnPos, Quaternion rotation ) {
		// This check ensures that the player can't have more weapons active than the weapon can support.
		if( maximumCount[weaponLevel] >= 0 && allActiveWeapons.Count >= maximumCount[weaponLevel] ) {
			// When the cap is reached, either creation is refused or the oldest active weapon is
			// destroyed to make room; a negative maximum means no cap.
			if( maxCountPreventsCreation ) {
				return null;
			}
			else {
				if( allActiveWeapons[0] != null ) {
					allActiveWeapons[0].DestroyWeapon();
				}
			}
		}

		// Calls an instantiates the prefab with inputed variables.
		GameObject bigPooWeaponGameObject = null;
		WeaponScript bigPooWeaponScript = null;
		// Always true here, since the variable was just set to null; a new instance is created on
		// every call.
		if( bigPooWeaponGameObject == null ) {
			bigPooWeaponGameObject = Instantiate( bigWeaponPrefab, spawnPos, rotation ) as GameObject;

			if( bigPooWeaponGameObject != null ) {
				RecycleObject newRecycleObject = bigPooWeaponGameObject.GetComponent<RecycleObject>();
				if( newRecycleObject != null ) {
					// Hands the recycle handler to the new object when it has a RecycleObject
					// component.
					newRecycleObject.Init( RecycleObjectsHandler );
				}
			}
			else {
				Debug.LogError( "Unable to instantiate <" + bigWeaponPrefab + ">" );
			}
		}
		
		if( bigPooWeaponGameObject != null ) {
			
			// Goes through the Prefab and initializes the Big Poo Weapon.
			bigPooWeaponScript = bigPooWeaponGameObject.GetComponent<WeaponScript>();
			
			if( bigPooWeaponScript != null ) {
				bigPooWeaponScript.InitWeapon( weaponLevel );
				bigPooWeaponScript.ApplyCustomization( currentCustomization );
				// Registers the destroy handler so the weapon leaves allActiveWeapons and the
				// maximum count stays accurate.
				bigPooWeaponScript.destroyWeaponDelegate += WeaponDestroyHandler;
				allActiveWeapons.Add( bigPooWeaponScript );
				Singleton<WeaponController>.instance.RegisterWeapon( bigPooWeaponGameObject );
			}
			else {
				Debug.LogError( "Unable to find WeaponScript in <" + bigPooWeaponGameObject + ">" );
			}
		}
		
		// Returns the weapon script in order to customize it later.
		return bigPooWeaponScript;
	}

	/// <summary>
	/// Override of "UpdateLauncherRotation()". Lets the gun point towards a position depending on the position of the mouse
	/// relative to where you can "hold" the gun at the top of the screen.
	/// </summary>
	/// <param name="targetPosition">Position of where the gun is initially being "held".</param>
	protected override void UpdateLauncherRotation (Vector3 targetPosition)
	{
		// This checks to see if the "toggle side view rotation" was true. If so, the top of the gun rotates towards a location.
		if( doSideViewRotation ) {
			// Points 10 units along the gun's local up axis, so the aim target is shifted by the
			// gun's current tilt.
			pointingOffset = gunPointingTransform.rotation * ( Vector3.up * 10 );
			targetPosition = Camera.main.WorldToScreenPoint( targetPosition );
			targetPosition = Singleton<FPSCamera>.instance.camera.ScreenToWorldPoint( targetPosition );
			targetPosition += pointingOffset;
			targetPosition.z = 0;
			Quaternion finalQuaternion = Quaternion.LookRotation( targetPosition - gunPointingTransform.position, Vector3.back );
			
			// This is made to prevent the Gun from rotating on the x and y axes.
			finalQuaternion.x = 0;
			finalQuaternion.y = 0;
			
			// Adds the angle between this transform and the pointing transform, so the body is
			// aimed by its pointing child.
			Vector3 deltaEulerAngles = transform.rotation.eulerAngles - gunPointingTransform.rotation.eulerAngles;
			finalQuaternion *= Quaternion.Euler( deltaEulerAngles );
			finalQuaternion.x = 0;
			finalQuaternion.y = 0;
			
			// This is done to make the turning of the gun remain depending on the frames per second and "speedRotation".
			Quaternion newRotation = Quaternion.Lerp( transform.rotation , finalQuaternion , Time.deltaTime * speedRotation );
			Vector3 newEulerAngles = newRotation.eulerAngles;
			
			// This clamps the top of the gun's rotation if it reaches over 180 degrees to the max and min rotation.
			if( newEulerAngles.z > 180 )
				newEulerAngles.z -= 360;
			
			// With the defaults the tilt stays between -20 and 35 degrees.
			if( newEulerAngles.z < minRotation )
				newEulerAngles.z = minRotation;
			
			if( newEulerAngles.z > maxRotation )
				newEulerAngles.z = maxRotation;
			
			transform.rotation = Quaternion.Euler( newEulerAngles );   			
		}

		// Else calls the normal UpdateLauncherRotation from the FPSWeaponManager script.
		else
			base.UpdateLauncherRotation( targetPosition );
	}
}

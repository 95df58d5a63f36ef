using UnityEngine;

/// <summary>
/// Base FPSWeaponManager Class.
/// </summary>
public class FPSWeaponManager : WeaponManager 
{
	// Reference to the bog launcher or weapon's muzzle transform.
	public Transform muzzle;
	
	// Inverted or endless movement
	public TranslationMode translationMode;
	
	// Whether to set the original location off of the bottom of the screen or not
	public bool setOriginToScreenEdge = true;
	
	// Ratio of the horizontal touch offset applied to the weapon's position.
	public float xRatio = 0.5f;

	// Vertical offset applied to the weapon's position depending on its rotation.
	public float yRatio;
	
	// The position where the weapon originates from.
	public Vector3 originPosition = Vector3.zero;
	
	// Speed at which the Bog Launcher cannon translates
	public float speedTranslation = 5f;
	
	// Speed at which the Bog Launcher cannon rotates
	public float speedRotation = 5f;

	// Toggles for whether to update other variables.
	public bool updateOriginX;
	public bool restoreX = true;
	public bool restoreY = true;
	public bool restoreRot = true;
	
	// Distance from which the gun's "recoil" ends.
	public float recoilDistance = 0.2f;
	
	// A toggle for whether to hide the gun in multiplayer mode.
	public bool hideWeaponInMultiplayer = true;
	
	// Record if an action has occured this frame.
	protected bool touchedThisFrame = false;
	
	/// <summary>
	/// Overrides the Awake of the WeaponManager class in order to adjust the original, off-screen position.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		if( setOriginToScreenEdge ) {
			// Puts the origin at the bottom edge of the orthographic FPS camera, as half its
			// height downward.
			originPosition.y = -Singleton<FPSCamera>.instance.camera.orthographicSize;
		}
	}
	
	public override void SelectWeapon ()
	{
		base.SelectWeapon ();
		enabled = true;
		transform.position = Singleton<FPSCamera>.instance.cameraPos + originPosition;
	}
	
	public override void ReselectWeapon ()
	{
		base.ReselectWeapon();
		enabled = true;
		transform.position = Singleton<FPSCamera>.instance.cameraPos + originPosition;
	}
	
	public override void DeselectWeapon ()
	{
		base.DeselectWeapon ();
		enabled = false;
		transform.position = GHConst.POS_OFF_SCREEN;
	}
	
	
	/// <summary>
	/// Updates the launcher position and rotation if the player hasn't done anything this frame.
	/// </summary>
	protected virtual void LateUpdate()
	{
		// With no touch this frame the weapon eases back to its origin; the flag is cleared every
		// frame.
		if ( !touchedThisFrame ) {
			UpdateLauncherPositionToOrigin();
			UpdateLauncherRotationToOrigin();
		}
		touchedThisFrame = false;
	}
	
	public override void TouchAction ( TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition ) 
	{
		if ( !enabled ) {
			return;
		}
		
		touchedThisFrame = true;
		bool touchActionFire = false;
		bool isAutoFire = false;

		if ( touchType == TouchType.Began ) {
			// Begins the auto-fire delay when the press starts.
			autoFireTimer = coolDownInitialAutoFire;
		}
		else if ( touchType == TouchType.Moved ) {
			if ( canAutoFire && autoFireTimer <= 0 ) {
				touchActionFire = true;
				isAutoFire = true;
			}
		}
		else if ( touchType == TouchType.Ended ) {
			if ( canSingleFire ) {
				touchActionFire = true;
			}
		}
		
		if ( updateOriginX ) {
			originPosition.x = touchPosition.x;
		}

		// Position and rotation are updated before firing so the shot uses the new aim.
		UpdateLauncherPosition( touchPosition );
		UpdateLauncherRotation( touchPosition );

		if ( touchActionFire ) {
			FireWeapon( touchPosition, isAutoFire );
		}
	}
	
	/// <summary>
	/// Updates the launcher rotation.
	/// </summary>
	/// <param name="targetPosition">Position of where the player initially starts.</param>
	protected virtual void UpdateLauncherRotation ( Vector3 targetPosition ) {
		// Converts the touch from the main camera into the FPS camera's world, the space the
		// weapon lives in.
		targetPosition = Camera.main.WorldToScreenPoint( targetPosition );
		targetPosition = Singleton<FPSCamera>.instance.camera.ScreenToWorldPoint( targetPosition );
		targetPosition.z = 0;
		Quaternion finalQuaternion = Quaternion.LookRotation( targetPosition - transform.position, Vector3.back );
		// Zeroing x and y keeps only rotation around z; the quaternion is not normalized
		// afterwards.
		finalQuaternion.x = 0;
		finalQuaternion.y = 0;
		transform.rotation = Quaternion.Lerp( transform.rotation , finalQuaternion , Time.deltaTime * speedRotation );
	}
	
	/// <summary>
	/// Updates the launcher rotation to face towards the original position.
	/// </summary>
	protected virtual void UpdateLauncherRotationToOrigin () {
		if ( restoreRot ) {
			transform.rotation = Quaternion.Lerp( transform.rotation , Quaternion.identity , Time.deltaTime * speedRotation );
		}
	}
	
	/// <summary>
	/// Updates the launcher position.
	/// </summary>
	/// <param name="targetPosition">Position.</param>
	protected virtual void UpdateLauncherPosition ( Vector3 targetPosition ) {
		targetPosition = Camera.main.WorldToScreenPoint( targetPosition );
		targetPosition = Singleton<FPSCamera>.instance.camera.ScreenToWorldPoint( targetPosition );
		targetPosition.z = 0;
		Vector3 finalPosition = originPosition;
		// With xRatio 0.5, a touch 4 units right of origin moves the weapon 2 units right.
		finalPosition.x = finalPosition.x + ( ( targetPosition.x - originPosition.x ) * xRatio );
		// Inverted mode mirrors the whole x position around 0, not only the offset.
		finalPosition.x = translationMode == TranslationMode.Inverted ? finalPosition.x * -1f : finalPosition.x;
		// Raises the weapon by yRatio times the tilt over 90 degrees; a tilt of 45 or 315 degrees
		// both give yRatio/2.
		finalPosition.y = finalPosition.y + ( yRatio * ( transform.rotation.eulerAngles.z <= 180f ? 
			transform.rotation.eulerAngles.z : 360f - transform.rotation.eulerAngles.z ) / 90f );
		// Lerp by deltaTime times speed gives a frame-rate-dependent ease, not a fixed-time move.
		transform.position = Vector3.Lerp( transform.position , finalPosition , Time.deltaTime * speedTranslation );
	}
	
	/// <summary>
	/// Updates the launcher position to the original position.
	/// </summary>
	protected virtual void UpdateLauncherPositionToOrigin () {
		Vector3 newPosition = transform.position;
		if ( restoreX ) {
			newPosition.x = originPosition.x;
		}
		if ( restoreY ) {
			newPosition.y = originPosition.y;
		}
		transform.position = Vector3.Lerp( transform.position , newPosition , Time.deltaTime * speedTranslation);
	}
	
	/// <summary>
	/// Handled when the player fires the weapon.
	/// </summary>
	/// <param name="targetPosition">Position.</param>
	/// <param name="isAutoFire">If set to <c>true</c> is auto fire.</param>
	protected virtual void FireWeapon ( Vector3 targetPosition, bool isAutoFire ) {
		if ( coolDownTimer <= 0 ) {
			// We get an appropriate launch position based on a desired width on screeen, and make it a first-person offset.
			Vector3 launchPosition = Singleton<FPSCamera>.instance.camera.WorldToScreenPoint( muzzle.position );	
			// Projects the muzzle's screen position into the main camera's world, so the shot
			// starts where the muzzle is drawn.
			launchPosition = Camera.main.ScreenToWorldPoint( launchPosition );
			WeaponScript newWeaponScript = CreateWeapon( launchPosition, transform.rotation );
			if ( newWeaponScript != null ) {
				if ( newWeaponScript is FPSWeaponScript ) {
					((FPSWeaponScript)newWeaponScript).LaunchWeapon( launchPosition, targetPosition );

				}
				// Auto fire and single taps use different per-level cooldowns.
				coolDownTimer = isAutoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
				FireWeaponAnimation();
			}
		}
	}
	
	/// <summary>
	/// Makes animation for  firing the weapon.
	/// </summary>
	protected virtual void FireWeaponAnimation() {
		Vector3 muzzleToCannon = transform.position - muzzle.position;
		// Recoil pushes the weapon away from its muzzle by recoilDistance; LateUpdate then eases
		// it back.
		transform.position = transform.position + muzzleToCannon.normalized * recoilDistance;
	}

	/// <summary>
	/// Hides the Bog Launcher during a multiplayer match.
	/// </summary>
	public virtual void HideWeapon() {
		if ( hideWeaponInMultiplayer ) {
			Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
			foreach ( Renderer renderer in allRenderers ) {
				renderer.enabled = false;
			}
		}
	}
}
public enum TranslationMode {
	Inverted,
	Endless
}

using UnityEngine;

/// <summary>
/// Class that controls the behavior of the Gentle Razor weapon (Feather Stick).
/// </summary>
public class FeatherWeaponManagerScript : WeaponManager 
{
	// Reference to the feather sprite.
	public tk2dSprite weaponSprite;
	
	// Timer to determine animations
	private float tickleTimer = 0f;
	
	// Speed at which the feather animates
	public float tickleSpeed = 1f;
	
	/// <summary>
	/// Parks the feather far to the left so it is not visible or touching anything while idle.
	/// </summary>
	private static Vector3 OFFSCREEN = new Vector3( -1000, 0 , -1);
	
	/// <summary>
	/// Moves the feather off screen on start-up.
	/// </summary>
	protected virtual void Awake () 
	{
		base.Awake();
		transform.position = OFFSCREEN;
	}
	
	private void Start()
	{
		// Done in Start, after every Awake, so the weapon script is ready for the InitWeapon call.
		GetComponent<WeaponScript>().InitWeapon( weaponLevel );
	}
	
	/// <summary>
	/// Raises the touch action event.
	/// </summary>
	/// <param name="touchedObject">Touched object.</param>
	/// <param name="touchIndex">Touch index.</param>
	/// <param name="touchType">Touch type.</param>
	/// <param name="position">Position that the touch is occuring.</param>
	public override void TouchAction ( TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position ) {
		if ( touchType == TouchType.Began || touchType == TouchType.Moved ) {
			
			// Moves the feather one unit toward the camera so it draws in front of the touched
			// point.
			transform.position = position - Vector3.forward;
		}
		else if ( touchType == TouchType.Ended ) {
			transform.position = OFFSCREEN;
		}
	}
}

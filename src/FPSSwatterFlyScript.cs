using UnityEngine;
using System.Collections;

/// <summary>
/// Class that is attached to all basic flies in Team Fly.
/// </summary>
public class FPSSwatterFlyScript : MonoBehaviour 
{
	// Reference to the sprite of the wings that flap.
	public tk2dSprite wingsSprite;
	
	// Reference to the sprite of the body that changes depending on the overall state of the fly.
	public tk2dSprite bodySprite;
	
	// Flies fly.
	private bool isFlying = true;
	
	// The speed at which the flies move.
	private float flySpeed = 21f;
	
	// Toggle that indiciates whether the fly is turning.
	private bool isTurning = false;
	
	// Toggle that indicates which direction flies turn.
	private bool turningRight;
	
	// Toggle that indicates fly is moving back to the center.
	private bool isRecentering = false;
	
	// Toggle that indicates that the fly has been killed.
	private bool squished;

	// The upper, lower, left and right signifiers of where the fly can "wander".
	private float upperBound, lowerBound, leftBound, rightBound;
	
	// Reference to the buzzing noise the flies make periodically.
	private AudioSource buzzing;
	
	// Toggle that indicates whether or not the fly is part of the Swat Team bonus.
	private bool swatTeamFly = false;
	
	// Referenece to the Fly Weapon Manager.
	private FPSSwatterWeaponManager flyManager;
	
	/// <summary>
	/// Standard Unity Start() function, overridden to initialize the upper, lower, left and right bounds of where
	/// the fly can "wander".
	/// </summary>
	private void Start()
	{
		// Keeps a 5 unit margin inside each stage wall; outside this box the fly turns back to the
		// world origin.
		leftBound = Singleton<StageController>.instance.currentStage.leftWallGO.transform.localPosition.x + 5f;
		rightBound = Singleton<StageController>.instance.currentStage.rightWallGO.transform.localPosition.x - 5f;
		upperBound = Singleton<StageController>.instance.currentStage.topWallGO.transform.localPosition.y - 5f;
		lowerBound = Singleton<StageController>.instance.currentStage.bottomWallGO.transform.localPosition.y + 5f;
		
		// Ensures the fly is closer to the camera.
		transform.position = new Vector3( transform.position.x, transform.position.y, 0 );
		
		// Both coroutines are started by name, so they can be stopped by name later.
		StartCoroutine( "FlapWings" );
		StartCoroutine( "ChangeDirections" );
	}
	
	/// <summary>
	/// Standard Monobehvior function, overriden to stop and destroy the buzzing noise the fly makes every so often when it's destroyed.
	/// </summary>
	private void OnDestroy()
	{
		// Destroys the AudioSource given by PlaySound, so the buzz does not outlive the fly.
		if( buzzing != null )
			Destroy( buzzing );
	}
	
	/// <summary>
	/// Standard Unity Update() function, overridden to make sure the fly has the correct buzzing noise at the correct time
	/// and making the flies always move in the correct direction.
	/// </summary>
	private void Update() 
	{
		// If the fly isn't within the correct bounds, force the fly to recenter.
		if( isFlying && !CheckBounds() ) {
			// Recentering is recomputed every frame and takes precedence over random turning.
			isRecentering = true;
		}
		else {
			isRecentering = false;
		}
		
		if( isFlying ) {
			// Initializes a buzzing noise periodically when the fly is flying.
			if( buzzing == null ) {
				// The buzz source is created the first time the fly flies and then reused.
				buzzing = AudioController.instance.PlaySound( SoundEnum.FlyBuzz, null, 1f );
			}
			if( !buzzing.isPlaying ) {
				buzzing.Play();
			}
			
			// Makes the flies move in the correct direction.
			transform.position = transform.position + transform.rotation * Vector3.up * ( flySpeed * Time.deltaTime );
			
			// If the fly is turning in a direction and not recentering, turn the fly that direction.
			if( isTurning && !isRecentering ) {
				// Turns 7 degrees per frame, so the turn speed depends on the frame rate.
				transform.localEulerAngles = transform.localEulerAngles + ( turningRight ? Vector3.forward : Vector3.back ) * 7f;
			}
			
			// Else recenter the fly.
			if( isRecentering ) {
				Vector3 charToTarget = Vector3.zero - transform.position;
				// Atan2 measures from the x axis, while the fly moves along its local up;
				// subtracting 90 degrees makes up point at the origin.
				float angle = Mathf.Atan2( charToTarget.y, charToTarget.x ) * Mathf.Rad2Deg - 90f;
				Quaternion aimQuat = Quaternion.AngleAxis( angle, Vector3.forward );
				transform.rotation = Quaternion.Slerp( transform.rotation, aimQuat, Time.deltaTime * 7f );
			}
		}
		
		// If the flies is unable to fly and its buzzing is playing, stop it,
		else if( buzzing != null && buzzing.isPlaying ) {
			buzzing.Stop();
		}

		if( squished ) {
			// A squished fly falls under gravity and is destroyed once below y = -10.
			if( transform.position.y < -10 ) {
				Destroy( gameObject );
			}
		}
	}
	
	/// <summary>
	/// Checks the bounds.
	/// </summary>
	/// <returns><c>true</c>, if the fly is within the upper, lower, bottom and left bound, <c>false</c> otherwise.</returns>
	private bool CheckBounds()
	{
		return transform.position.x > leftBound && transform.position.x < rightBound && transform.position.y > 
				lowerBound && transform.position.y < upperBound;
	}
	/// <summary>
	/// This runs when the fly is "squished", or hit with the swatter. This plays the squishing animation,
	/// stops the fly from flying and calls other miscellaneous squish-related things.
	/// </summary>
	public void Squish()
	{
		// A fly can be hit more than once in one swing or in later swings; this guard counts each
		// fly once.
		if( squished )
			return;

		wingsSprite.gameObject.SetActive( false );
		bodySprite.SetSprite( "SwatterFlyDead" );
		isFlying = false;
		squished = true;
		
		// Plays the squishing sound.
		AudioController.instance.PlaySound( SoundEnum.Squish1 , null, 1f );
		
		// Calls the Add Hit Future in the FPSSwatterWeaponManager if the manager exists.
		if( flyManager != null ) {
			// Counts toward the swatter's streak only when a manager was set through SetManager.
			flyManager.AddHit();	
		}
		
		// Stops random state changes so a dead fly cannot start flying again.
		StopCoroutine( "ChangeDirections" );
		StartCoroutine( "FallSoon" );
	}
	
	/// <summary>
	/// Function that makes the fly fall after a certain amount of time, allowing Unity's physics system to take
	/// control of the fly, eventually making the fly slide off the screen.
	/// </summary>
	private IEnumerator FallSoon()
	{
		// The dead sprite stays in place for one second before physics takes over.
		yield return new WaitForSeconds( 1f );
		
		// Requires a Rigidbody on the fly; this fails if it is missing.
		Rigidbody rigidBody = GetComponent<Rigidbody>();
		rigidBody.useGravity = true;
		rigidBody.isKinematic = false;
	}
	
	/// <summary>
	/// Coroutine to make the fly change directions.
	/// </summary>
	private IEnumerator ChangeDirections()
	{	
		while( true ) {
			yield return new WaitForSeconds( 0.2f );
			
			// Makes the flies residence swap between between going right or left.
			if( Random.value > 0.6f )
				isTurning = !isTurning;
			
			// Makes the fly turn right or left.
			if( Random.value > 0.5f )
				turningRight = !turningRight;
			
			// Makes the flies stop flying once in a while, swapping with what it's currently doing.
			if( Random.value > 0.9f ) {
				isFlying = !isFlying;
				
				if( isFlying )
					StartCoroutine( "FlapWings" );
				else
					StopCoroutine( "FlapWings" );
			}
		}
	}

	/// <summary>
	/// Coroutine that makes the flies flap their wings infinitely.
	/// </summary>
	private IEnumerator FlapWings()
	{
		while( true ) {
			wingsSprite.SetSprite( "SwatterFlyWingsIn" );
			yield return new WaitForSeconds( 0.02f );
			wingsSprite.SetSprite( "SwatterFlyWingsOut" );
			yield return new WaitForSeconds( 0.02f );
		}
	}
	
	/// <summary>
	/// Method that references the fly to its manager and whether it's on the swat team bonus.
	/// </summary>
	/// <param name="weaponManager">Weapon Manager Reference.</param>
	/// <param name="swatTeamReady">Toggle that indicates whether the bonus is ready.</param>
	public void SetManager( FPSSwatterWeaponManager weaponManager, bool swatTeamReady )
	{
		flyManager = weaponManager;
		
		// Checks to see if the player has already reached the hits threshold. If so, there's a 1/2 chance any fly will be a swat team fly.
		if( swatTeamReady && Random.value < 0.5f ) {
			swatTeamFly = true;
			bodySprite.SetSprite( "SwatterFlySwatTeam" );
		}
	}
}

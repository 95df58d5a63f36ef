using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton camera controller that owns screen shake, a short rotate-and-zoom wobble, and timed
/// splatter effects placed in front of the view.
/// </summary>
public class MainCameraScript : Singleton<MainCameraScript>
{
	// Set the camera shake intensity & decay here.
	public bool isShaking {get; protected set;}					// Whether the camera is currently shaking.
	/// <summary>
	/// Subtracted from the intensity once per frame; shakeCamera describes 0 as unusable for it,
	/// and StopShake resets it to 1.
	/// </summary>
	protected float shakeDecay;							// Private variable to store the decay of the shake.
	protected float shakeIntensity;							// Private variable to store the intensity of the shake.
	/// <summary>
	/// Kept so each frame can undo last frame's offset before applying a new one, which keeps the
	/// camera from drifting away from its rest position.
	/// </summary>
	protected Vector3 currentShakeVector;						// Offset currently applied by the shake.

	protected Vector3 cameraPosition;					// Private variable to store the camera original position.
	protected float cameraZoom;							// Private variable to store the camera original zoom.
	
	private bool isWobblingCamera = false;
	void Update()
	{
		if(isShaking == true)
		{
			if (shakeIntensity>0)
			{
				// Move camera to original position to, at future start an intensity.
				transform.position -= currentShakeVector;
				
				// Lets calculate the initial shake vector.
				currentShakeVector = Random.insideUnitSphere*shakeIntensity; // Generate the random shake vector.
				// Only x and y are jittered; a z offset could move the camera past the splatters
				// drawn at z = -10.
				currentShakeVector.z = 0.0f; // We don't want any z movement what so ever.
				// Add the shake vector to the camera' position.
				transform.position += currentShakeVector;
				
				// Reduce the shake intensity while shaking.
				shakeIntensity -= shakeDecay;
			}
			else
			{
				// Runs on the first frame the intensity reaches zero or below. With intensity 1
				// and decay 0.02, that is about 50 frames of shaking.
				StopShake();
			}
		}
	}
	
	void Start()
	{
		StartCoroutine(SetUpCameraDefaults());
	}
	
	/// <summary>
	/// Waits two frames before reading the rest position and zoom, so whatever places the camera at
	/// startup gets to run first. A wobble started earlier would restore zero values.
	/// </summary>
	IEnumerator SetUpCameraDefaults()
	{
		// Waiting here just a few fun frames!
		yield return null;
		yield return null;
		
		// Now lets assume that the cameras position has been centered from the start.
		cameraPosition = transform.position;
		cameraZoom = gameObject.GetComponent<Camera>().orthographicSize;
	}
	
	// Parameter list: 
	// iShakeIntensity: In the range of vision a suitable value is between 0 and 10.
	// iShakeDecay: In the range of 0 to 1, but cant be 0. 0.02 is a suitable value.
	public void shakeCamera(float iShakeIntensity, float iShakeDecay)
	{
		// A fresh shake starts with no offset. A shake that is already running keeps its current
		// offset so the next frame can still undo it, and only the intensity and decay are
		// replaced.
		if (!isShaking)
		{
			currentShakeVector = Vector3.zero;
		}
		shakeIntensity = iShakeIntensity;
		shakeDecay = iShakeDecay;
		isShaking = true;
	}
	
	// Let's stop any shaking any time we want!
	public void StopShake()
	{
		isShaking = false;
		
		// Move to original position for possible future shakes
		transform.position -= currentShakeVector;
		currentShakeVector = Vector3.zero;
		
		// Prepare the next shake.
		shakeIntensity = 0.0f;
		shakeDecay = 1f;
	}
	
	/// <summary>
	/// Only one wobble runs at a time; further calls are ignored until StopCameraWobbles clears the
	/// flag.
	/// </summary>
	public void StartCameraWobbles(float dankness)
	{
		if(!isWobblingCamera)
		{
			isWobblingCamera = true;
			StartCoroutine(DoCameraWobbles(dankness, gameObject.GetComponent< Camera >()));
		}
	}
	
	/// <summary>
	/// Restores the rest pose recorded in SetUpCameraDefaults. This overwrites any shake offset in
	/// effect at the time.
	/// </summary>
	private void StopCameraWobbles()
	{
		transform.rotation = Quaternion.identity;
		transform.position = cameraPosition;
		gameObject.GetComponent<Camera>().orthographicSize = cameraZoom;
		isWobblingCamera = false;
	}
	
	IEnumerator DoCameraWobbles(float dankness, Camera mainCamera)
	{
		// Three passes with multipliers 0, 1 and 2. Pass 0 is level and at full zoom; later passes
		// tilt by up to 15 * dankness/75 * pass degrees and zoom in by 0.7 to 1 units per pass.
		float danknessModifier = dankness/75;
		int decColour = 0;
		while(decColour < 3)
		{
			// incColour is computed but never read.
			int incColour;
			if(decColour == 2)
			{
				incColour = 0;
			}
			else
			{
				incColour = decColour + 1;
			}

			transform.rotation = Quaternion.Euler(0, 0, decColour * danknessModifier * Random.Range(-15f, 15f));
			mainCamera.orthographicSize = cameraZoom - decColour * Random.Range(0.7f, 1f);
			
			// Holds each pass for 14 frames: i takes the values 17, 34, and so on up to 238.
			for(int i = 17; i < 255; i = i + 17)
			{
				yield return null;
			}
			
			decColour++;
		}
		
		StopCameraWobbles();
	}
	
	/// <summary>
	/// iRadius jitters the position by up to that amount on each axis. With iDelayTime above zero,
	/// fading starts only after the delay; otherwise it starts at once. The object is destroyed 0.1
	/// s after the fade time either way.
	/// </summary>
	public void AddSplatterOnScreen(GameObject iPrefab, float iFadeTime, float iDelayTime, Vector2 iPostion, float iRadius, bool iRndRotation = true)
	{
		Vector3 tmpPos = iPostion;
		
		// Add Some Random in button position
		if(iRadius != 0.0f)
		{
			tmpPos.x = tmpPos.x + UnityEngine.Random.Range(-iRadius, iRadius);
			tmpPos.y = tmpPos.y + UnityEngine.Random.Range(-iRadius, iRadius);
		}
		
		// Set Splatter in Front
		tmpPos.z = -10.0f;
		
		// Add Random Rotation
		Quaternion rotation = Quaternion.identity;
		if(iRndRotation)
		{
			rotation.eulerAngles = new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(0, 360));
		}
		
		// Create Splatter
		GameObject instantiatedSplatter = Instantiate(iPrefab, tmpPos, rotation) as GameObject;
		
		if(iDelayTime > 0)
		{
			StartCoroutine(FadeSoon(instantiatedSplatter, iFadeTime, iDelayTime));
		}
		else
		{
			FadeScript fader = instantiatedSplatter.GetComponent< FadeScript >();
			if(fader == null)
			{
				fader = instantiatedSplatter.AddComponent< FadeScript >();
			}
			fader.FadeObject(0.0f, iFadeTime);
			StartCoroutine(DestroySoon(instantiatedSplatter, iFadeTime));
		}
	}
	
	IEnumerator FadeSoon(GameObject iGameObject, float iFadeTime, float iDelayTime)
	{
		yield return new WaitForSeconds(iDelayTime);
		
		FadeScript fader = iGameObject.GetComponent< FadeScript >();
		if(fader == null)
		{
			fader = iGameObject.AddComponent< FadeScript >();
		}
		fader.FadeObject(0.0f, iFadeTime);
		
		StartCoroutine(DestroySoon(iGameObject, iFadeTime));
	}
	
	IEnumerator DestroySoon(GameObject iGameObject, float iFadeTime)
	{
		yield return new WaitForSeconds(iFadeTime+0.1f);
		// The splatter may already have been destroyed elsewhere, so it is checked before Destroy.
		if(iGameObject)
		{
			Destroy(iGameObject);
		}
	}
}

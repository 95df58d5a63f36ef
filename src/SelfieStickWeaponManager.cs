/*
 * Selfie-stick weapon that replaces a normal tap shot with a scripted smack. A coroutine swings
 * the stick to the touch point, fires one automatic shot from the muzzle, and sometimes takes a
 * "selfie" by enabling one camera for a frame and flashing a matching image. Cameras and images
 * are paired by index, so both arrays must have the same length. Images are unparented at Awake
 * and destroyed with this manager. While isSmacking is set, the base LateUpdate is skipped so it
 * does not fight the swing animation.
 */
using UnityEngine;
using System.Collections;

public class SelfieStickWeaponManager : FPSWeaponManager {
	
	private bool isSmacking;

	public tk2dSprite weaponSprite;
	public Camera[] selfieCams;
	public ParticleSystem smackPS1;
	public ParticleSystem smackPS2;
	public AudioClip cameraSound;

	public GameObject[] selfieImages;

	private int imageIndex;
	private Texture2D yeah;
	private bool isCancelable = true;

	private Vector3 startSmackPos = new Vector3(2.0f, -5f, 0f);

	protected override void Awake()
	{
		if(selfieCams.Length != selfieImages.Length)
		{
			Debug.LogError("Selfie Camera and Images length don't match up");
		}

		foreach(Camera cam in selfieCams)
		{
			cam.gameObject.SetActive(false);
		}

		foreach(GameObject go in selfieImages)
		{
			go.transform.parent = null;
			go.SetActive(false);
		}

		base.Awake();
	}

	protected override void OnDestroy()
	{
		foreach(GameObject go in selfieImages)
		{
			Destroy(go);
		}

		base.OnDestroy();
	}

	protected override void LateUpdate()
	{
		if(!isSmacking)
		{
			base.LateUpdate();
		}
	}

	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 touchPosition)
	{
		base.TouchAction(touchedObject, touchIndex, touchType, touchPosition);

		if (touchType == TouchType.Began) {
			GHTool.ScaleTo(weaponSprite.gameObject, Vector3.one*1.2f, 0.1f);
		}
	}

	protected override void FireWeapon(Vector3 targetPosition, bool isAutoFire)
	{
		// A tap starts a smack only when no swing is running and the cooldown is over. Any
		// auto-fire call, including the smack's own, is passed to the base as a normal shot.
		if(!isSmacking && isCancelable && coolDownTimer <= 0.0f && !isAutoFire)	
		{
			isSmacking = true;
			isCancelable = false;

			// Unity's string-named StopCoroutine only stops coroutines started by name, which is
			// why the start call uses the string too.
			StopCoroutine("AttackAtPosition");
			StartCoroutine("AttackAtPosition", targetPosition);
		}
		else if(isAutoFire)
		{
			base.FireWeapon(targetPosition, false);
		}
	}

	IEnumerator AttackAtPosition(Vector3 position)
	{
		// Wind-up takes 0.1 s to reach the raised pose. The strike then takes 0.05 s to a point
		// 2.5 units below the target while squashing the sprite.
		GHTool.MoveTo(gameObject, startSmackPos, 0.1f);
		GHTool.RotateTo(gameObject, Vector3.forward*80.0f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		
		GHTool.MoveTo(gameObject, position+(Vector3.down*2.5f), 0.05f);
		GHTool.RotateTo(gameObject, Vector3.zero, 0.05f);
		GHTool.ScaleTo(weaponSprite.gameObject, Vector3.one*0.9f, 0.05f);
		yield return new WaitForSeconds(0.05f);

		FireWeapon(muzzle.transform.position, true);
		smackPS1.Emit(5);
		// A picture is taken 40% of the time at level 0 and 20% at higher levels.
		if(Random.value < (weaponLevel > 0 ? 0.2f : 0.4f) )	
		{
			AudioController.instance.PlaySound(cameraSound, null, 1.0f);
			smackPS2.Emit(5);
			StartCoroutine(TakePicture());
		}

		GHTool.ScaleTo(weaponSprite.gameObject, Vector3.one, 0.1f);
		// FireWeapon still waits for isSmacking, so the next smack can start 0.2 s after this
		// point.
		isCancelable = true;
		yield return new WaitForSeconds(0.2f);

		isSmacking = false;
	}

	IEnumerator TakePicture()
	{
		// Waits three frames, then enables the camera for exactly one frame.
		yield return null;
		yield return null;
		yield return null;

		selfieCams[imageIndex].gameObject.SetActive(true);
		yield return null;
		selfieCams[imageIndex].gameObject.SetActive(false);

		StartCoroutine(ShowSelfieImage(imageIndex));

		// Cycles through the pairs; with 3 images the index goes 0, 1, 2, 0.
		imageIndex++;

		if(imageIndex >= selfieImages.Length)
		{
			imageIndex = 0;
		}
	}

	IEnumerator ShowSelfieImage(int index)
	{
		StopCoroutine(ShowSelfieImage(index));

		// Each image gets its own slice of a circle of radius 3; with 4 slices, image 1 gets an
		// angle between 90° and 180°. The x value is then pushed 4 units further out to the side
		// it is already on.
		float angle = 360.0f/(float)selfieImages.Length;
		Vector3 randomPos = Quaternion.Euler(Random.Range(index * angle, (index+1) * angle) * Vector3.forward) * (3.0f*Vector3.up);
		if(randomPos.x > 0)
		{
			randomPos.x += 4.0f;
		}
		else
		{
			randomPos.x -= 4.0f;
		}
		selfieImages[index].transform.position = new Vector3(randomPos.x, randomPos.y, selfieImages[index].transform.position.z);
		selfieImages[index].transform.rotation = Quaternion.Euler(Random.Range(-25.0f, 25.0f) * Vector3.forward);
		selfieImages[index].SetActive(true);

		// The image stays visible for 2 s, then is hidden.
		yield return new WaitForSeconds(2.0f);
		selfieImages[index].SetActive(false);
	}
}

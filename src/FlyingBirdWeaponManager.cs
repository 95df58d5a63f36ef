/*
 * Runs a slingshot-style bird. A press places the bird head at the touch and turns it, and a drag
 * rotates it and stretches the body and neck toward the finger. The release hides the bird off
 * screen and launches a weapon from where the head was. Start caches the rest pose and collider
 * sizes that the stretch relies on. touchingScreen keeps one touch in control from press to
 * release, and birdSwiped records whether a real stretch happened and is handed to the launched
 * weapon.
 */
using UnityEngine;

public class FlyingBirdWeaponManager : WeaponManager
{
	private Transform 				theTransform;
	
	public GameObject	birdHead;
	public GameObject	birdBody;
	public GameObject	birdNeck;
	
	protected bool 						touchingScreen;
	protected bool						birdSwiped;
	protected BossScript 				boss;
	
	protected float						headRadius;
	protected float						bodyLength;
	protected float						neckLength;
    private float                         MAX_MAGNITUDE = 5;

	protected Vector3 					bodyLocalPosition = Vector3.zero;
	protected Vector3 					neckLocalPosition = Vector3.zero;
	protected Vector3					neckLocalScale = Vector3.zero;

	protected virtual void Start ()
	{
		theTransform = this.gameObject.transform;

		boss = BossController.instance.GetLocalBoss();
		
		birdSwiped = false;

		if ((birdBody != null) && (birdNeck != null))
		{
			// These rest local values are restored on each new press, so a previous stretch does
			// not carry over.
			bodyLocalPosition = birdBody.transform.localPosition;
			neckLocalPosition = birdNeck.transform.localPosition;
			neckLocalScale = birdNeck.transform.localScale;
			
			SphereCollider headCollider = this.gameObject.GetComponent<SphereCollider>();
			CapsuleCollider neckCollider = birdNeck.GetComponent<CapsuleCollider>();
			CapsuleCollider bodyCollider = birdBody.GetComponent<CapsuleCollider>();
	
			if ((headCollider != null) && (bodyCollider != null) && (neckCollider != null))
			{
				headRadius = headCollider.radius;
				bodyLength = bodyCollider.height;
				neckLength = neckCollider.height;
			}
		}
			
		touchingScreen = false;
	}
	
	public override void TouchAction(TouchableObject iTouchedGO, int touchIndex, TouchType iTouchType, Vector3 position)
	{
		bool 		shouldFireWeapon = false;
		// Captured before the release branch moves the bird off screen, so the weapon spawns where
		// the head last was.
		Vector3		lastBirdHeadPosition = birdHead.transform.position;

        if (!boss)
        {
            boss = BossController.instance.GetLocalBoss();
        }
		
		if(iTouchType == TouchType.Began)
		{
			// A press while a touch is already active is ignored.
			if(touchingScreen == false)
			{
                birdSwiped = false;
				touchingScreen = true;
				
				Vector3		aimVector = Vector3.zero;
				
				if(boss != null)
				{
					// Points from the boss head toward the touch; with no boss it stays zero and
					// RotateBird leaves the rotation as it is.
					aimVector = (position - boss.head.transform.position).normalized;
				}
				
				Vector3 newPos = position;
				newPos.z = 0.1f;
				
				theTransform.position = newPos;

				if ((birdBody != null) && (birdNeck != null))
				{
					birdBody.transform.localPosition = bodyLocalPosition;
					birdNeck.transform.localPosition = neckLocalPosition;
					birdNeck.transform.localScale = neckLocalScale;
				}
				
				RotateBird(aimVector);
			}
		}
		else if(iTouchType == TouchType.Moved)
		{
			if(touchingScreen)
			{
				RotateAndStretchBird(theTransform.position, position);				
			}
		}
		else if(iTouchType == TouchType.Ended)
		{
			if(touchingScreen)
			{
				touchingScreen = false;
				shouldFireWeapon = true;
				
				theTransform.position = GHConst.POS_OFF_SCREEN;
			}
		}

		if(shouldFireWeapon)
		{
			Vector3 launchVector = base.transform.position - birdBody.transform.position;

            Quaternion  rotation = Quaternion.identity;
            if (autoAim)
            {
                rotation = Quaternion.LookRotation(launchVector, Vector3.back);
                rotation.x = 0;
                rotation.y = 0;
            }

			WeaponScript weapon = CreateWeapon(lastBirdHeadPosition, rotation);
			
			if(weapon == null)
				return;
			
			//ensure weapon gets launched at least a short distance

			if ( Vector2.Distance ( weapon.transform.position, position ) < 0.5f )
			{
				weapon.GetComponent<Rigidbody>().velocity = Vector3.zero;
				LaunchWeapon ( weapon, Vector3.up + Vector3.left * Random.Range ( -0.25f, 0.25f ), minimumLaunchForce, false );
			}
			else
			{
				LaunchWeapon(weapon, launchVector, minimumLaunchForce, false);
			}
		}
	}
	
	protected void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		Vector3 launchVector = Vector3.zero;

        launchVector = iLaunchVector;

        // Pass birdswiped data into  Weapon Script
        FlyingBirdWeaponScript flyingWpScript = iWeaponScript.gameObject.GetComponent<FlyingBirdWeaponScript>();
        if ( flyingWpScript != null )
        {
            flyingWpScript.birdSwiped = birdSwiped;
        }

        // decay = -ln(magnitude / 5) gives short pulls extra push. A magnitude of 5 adds nothing,
        // 2.5 adds about 0.69 * 400 = 277 along the direction, and pulls longer than 5 subtract.
        // Vectors of 0.01 or less skip the log, which grows without bound near zero.
        float decay = 0;
        if (launchVector.magnitude > 0.01f)
        {
            decay = -Mathf.Log(launchVector.magnitude/ MAX_MAGNITUDE);
        }
        

        Debug.Log("Decay: " + decay);
        // The total acceleration is direction * (launch force * magnitude + 400 * decay), e.g. a
        // force of 10 and a magnitude of 2.5 give about 25 + 277.
        iWeaponScript.GetComponent<Rigidbody>().AddForce ( launchVector.normalized * iLaunchForce * launchVector.magnitude + launchVector.normalized*400*decay, ForceMode.Acceleration );
		if (launchVector != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(launchVector, new Vector3(0, 0, -1));
			rotation.x = 0;
			rotation.y = 0;
			
			iWeaponScript.transform.rotation = rotation;
		}
		else
		{
			iWeaponScript.transform.rotation = base.transform.rotation;
		}
	}

	protected virtual void RotateBird(Vector3 aimVector)
	{
		if(aimVector != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(aimVector , new Vector3(0, 0, 1));
			rotation.x = 0;
			rotation.y = 0;
			
			this.gameObject.transform.rotation = rotation;
		}
	}
	
	/// <summary>
	/// Only pulls longer than the head radius plus half the body, and shorter than MAX_MAGNITUDE,
	/// move the body to the finger and the neck to the midpoint. Resetting their local x and z to
	/// the rest values keeps them sliding along the local y axis only.
	/// </summary>
	protected virtual void RotateAndStretchBird(Vector3 iBeganPos, Vector3 iEndedPos)
	{
		theTransform.position = iBeganPos;
		
		Vector3 swipeVector;
		
		iEndedPos.z = theTransform.position.z;
		
		swipeVector = iEndedPos - theTransform.position;
		
		if (swipeVector != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(swipeVector, new Vector3(0, 0, 1));
			rotation.x = 0;
			rotation.y = 0;
		
			this.gameObject.transform.rotation = rotation;
		}
		
		if((swipeVector.magnitude > (headRadius + bodyLength / 2.0f))&&(swipeVector.magnitude < MAX_MAGNITUDE))
		{	
			birdSwiped = true;
			birdBody.transform.position = iEndedPos;
			
			Vector3 newPos = birdBody.transform.localPosition;
			newPos.x = bodyLocalPosition.x;
			newPos.z = bodyLocalPosition.z;
			
			birdBody.transform.localPosition = newPos;
			
			birdNeck.transform.position = (iEndedPos + theTransform.position) / 2.0f;

			Vector3 newLocalPos = birdNeck.transform.localPosition;
			newLocalPos.x = neckLocalPosition.x;
			newLocalPos.z = neckLocalPosition.z;
			
			birdNeck.transform.localPosition = newLocalPos;
			// The neck's y scale grows with the pull, e.g. a pull of 2 with a neck height of 1
			// gives 3.
			birdNeck.transform.localScale = new Vector3(1.0f, swipeVector.magnitude * 1.5f / neckLength, 1.0f);
		}
	}
}

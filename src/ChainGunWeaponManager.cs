/*
 * Chain gun that spins up while firing. The auto-fire cooldown starts at slowSpeed and drops by
 * accel with each shot until it reaches fastSpeed. The value is written into coolDownAutoFire so
 * the base gun uses it. Selecting, reloading or starting a new touch resets it to slowSpeed. Each
 * shot also briefly hides the barrel sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainGunWeaponManager : GunWeaponManager
{
	public GameObject barrelSprite;
	
	/// <summary>
	/// Per-level shot intervals in seconds. At level 0 it takes 22 shots to go from 0.45 down to
	/// the clamped 0.06.
	/// </summary>
	public float[] slowSpeed = new float[]{0.45f,0.40f};
	public float[] fastSpeed = new float[]{0.06f,0.055f};
	public float accel = 0.018f;
	
	private float currentSpeed = 0f;
	
	public override void SelectWeapon()
	{	
		base.SelectWeapon();
		
		currentSpeed = slowSpeed[weaponLevel];
		coolDownAutoFire[weaponLevel] = currentSpeed;
	}
	
	protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
	{
		WeaponScript tranformSprite = base.FireGun(aimVector, isAutoFire);
		
		if(tranformSprite != null)
		{
			// The interval only shrinks, and is clamped so it never drops below fastSpeed.
			if(currentSpeed > fastSpeed[weaponLevel])
			{
				currentSpeed -= accel;
				if(currentSpeed < fastSpeed[weaponLevel])
				{
					currentSpeed = fastSpeed[weaponLevel];
				}
			}
			
			coolDownAutoFire[weaponLevel] = currentSpeed;
			
			StartCoroutine(AnimateBarrel(currentSpeed));
		}
		
		return tranformSprite;
	}
	
	private IEnumerator AnimateBarrel(float shotTime)
	{
		// The barrel is hidden for half the shot interval less 0.01 s; at 0.06 this is 0.02 s.
		shotTime -= 0.02f;
		barrelSprite.gameObject.SetActive(false);
		yield return new WaitForSeconds(shotTime /2f);
		barrelSprite.gameObject.SetActive(true);
	}
	
	public override void ReloadWeapon()
	{
		base.ReloadWeapon();
		currentSpeed = slowSpeed[weaponLevel];
		coolDownAutoFire[weaponLevel] = currentSpeed;
	}
	
	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		base.TouchAction(touchedObject, touchIndex, touchType, position);
		
		// The reset happens after the base has handled the touch, so every new touch starts firing
		// at the slow interval.
		if(touchType == TouchType.Began)
		{
			currentSpeed = slowSpeed[weaponLevel];
			coolDownAutoFire[weaponLevel] = currentSpeed;
		}
	}
}

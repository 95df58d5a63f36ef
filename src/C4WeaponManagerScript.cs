/*
 * Lets the player plant C4 bombs by tapping and detonate them together with an on-screen
 * controller button. Each tap that starts a touch creates a bomb, records it in a list, and
 * attaches it to a tapped body part or water balloon. The button runs a coroutine that lights
 * every recorded bomb, explodes them one by one, and then empties the list. The isExploding flag
 * blocks both new bombs and a second detonation while that runs. The controller stays visible
 * while the weapon is selected or bombs are waiting to be detonated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C4WeaponManagerScript : WeaponManager
{
	public GameObject c4Controller;
	public tk2dUIItem c4ControllerButton;
	
	public float controllerXOffset = -2f;
	
	/// <summary>
	/// Bombs placed since the last detonation, in placement order; entries may become null if a
	/// bomb object is destroyed before detonation.
	/// </summary>
	private List<C4BombWeaponScript> c4WeaponList;
	
	/// <summary>
	/// True for the whole detonation coroutine, including its waits, so the list cannot grow while
	/// it is being walked by index.
	/// </summary>
	private bool isExploding;
	private bool isSelected;
	
	protected override void Awake()
	{
		base.Awake();
		c4WeaponList = new List<C4BombWeaponScript>();
		
		c4ControllerButton.OnClick += C4ControllerButtonPressed;
		
		isExploding = false;
	}
	
	protected virtual void Start()
	{
		ShowController();
	}
	
	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if (touchType == TouchType.Began) // add a c4 bomb
		{
			// Placement needs the shared cooldown to have run out, and nothing may be detonating,
			// so the list stays stable during a detonation.
			if (coolDownTimer <= 0 && !isExploding) 
			{
				coolDownTimer = coolDownClick[weaponLevel];
				WeaponScript weapon = CreateWeapon(position, Quaternion.Euler(0,0,Random.Range(0,360)));
				if (weapon != null)
				{
					C4BombWeaponScript c4Weapon = weapon.GetComponent<C4BombWeaponScript>();
					if (c4Weapon != null)
					{
						c4WeaponList.Add(c4Weapon);
						
						if (touchedObject != null)
						{
							// Bombs on a body part are parented to it so they move with the boss,
							// and are drawn at half size.
							if (touchedObject.gameObject.tag == GHConst.TAG_BODY_PART)
							{
								c4Weapon.transform.SetParent(touchedObject.transform);
								c4Weapon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
							}
							else
							{
								WaterBalloonWeaponScript waterBalloonWeapon = touchedObject.GetComponentInParent<WaterBalloonWeaponScript>();
								if (waterBalloonWeapon != null)
								{
									// The balloon is told not to destroy itself on explosion so
									// the bomb parented to it is not lost; the bomb is centered on
									// it and pushed slightly toward the camera.
									waterBalloonWeapon.destroyOnExplosion = false;
									c4Weapon.transform.SetParent(touchedObject.transform);
									c4Weapon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
									c4Weapon.transform.localPosition = new Vector3(0f, 0f, -0.01f);
									
									c4Weapon.AttachedToBalloon();
								}
							}
						}
					}
					else
					{
						Destroy(weapon);
					}
				}
			}
		}
	}
	
	private void C4ControllerButtonPressed()
	{
		if (c4WeaponList.Count > 0 && !isExploding)
		{
			StartCoroutine(StartExplosionSequence());
		}
	}
	
	private IEnumerator StartExplosionSequence()
	{
		// If the weapon is deselected, the controller is hidden at the start of detonation; when
		// selected it stays visible.
		if (!isSelected)
		{
			HideController();
		}
		// The count is taken once; this is sound because placement is blocked while isExploding is
		// true.
		int numBombs = c4WeaponList.Count;
		isExploding = true;
		if (numBombs > 0)
		{
			// Every remaining bomb lights up first, before any of them explodes.
			for (int i = 0; i < numBombs; i++)
			{
				if (c4WeaponList[i] != null)
				{
					c4WeaponList[i].TurnOnC4Light();
				}
			}
			for (int i = 0; i < numBombs; i++)
			{
				if (c4WeaponList[i] != null && c4WeaponList[i].gameObject.activeSelf)
				{
					c4WeaponList[i].Explode();
					// With exactly two bombs, numBombs - 1 is 1, so both explode in the same
					// frame; with one bomb, or three or more, each explosion is followed by a
					// half-second wait.
					if (numBombs - 1 != 1)
					{
						yield return new WaitForSeconds(0.5f);
					}
				}
			}
			c4WeaponList.Clear();
		}
		isExploding = false;
	}
	
	private void ShowController()
	{
		var cameraHeight = Singleton<HUD>.instance.hudCamera.orthographicSize;
		var cameraWidth = Singleton<HUD>.instance.hudCamera.aspect * cameraHeight;
		
		// Places the controller relative to the HUD camera's bottom-right corner. With
		// orthographicSize 5 and aspect 1.6, the width is 8, so x is camera x + 8 - 2 - 2 = +4 and
		// y is camera y - 5, at depth 5.
		var controllerPosition = Singleton<HUD>.instance.hudCamera.transform.position + new Vector3(cameraWidth + controllerXOffset, -cameraHeight, 0f);
		controllerPosition.z = 5f;
		c4Controller.transform.position = controllerPosition + Vector3.left * 2f;
	}
	
	private void HideController()
	{
		c4Controller.transform.position = new Vector3(-50f, -50f, 0f);
	}
	
	public override void SelectWeapon()
	{
		isSelected = true;
		ShowController();
		base.SelectWeapon();
	}
	
	public override void DeselectWeapon()
	{
		isSelected = false;
		// The controller stays visible after deselection while bombs are waiting, so they can
		// still be detonated.
		if(c4WeaponList.Count <= 0)
		{
			HideController();
		}
		
		base.DeselectWeapon();
	}
	
	public override void ReselectWeapon()
	{
		isSelected = true;
		ShowController();
		base.ReselectWeapon();
	}
}

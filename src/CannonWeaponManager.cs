/*
 * Drives a cannon that rolls onto the screen on the first touch and rolls off when the weapon is
 * deselected. It fires a projectile along the aimed direction after a fuse delay. Start computes
 * ground-level in and out positions near the right screen edge. Each roll-in randomly picks a side
 * and mirrors the cannon for the left one. Touches aim the anchor and start firing under the
 * shared cooldown. Each shot triggers a recoil that Update animates until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CannonWeaponManager : WeaponManager
{
	public GameObject cannon;
	
	public GameObject cannonWheel;
	public GameObject cannonFuse;
	public GameObject cannonFuseSpark;
	public Transform cannonAnchor;
	public Transform muzzle;
	
	public AudioClip fuseSound;
	public AudioClip rollingSound;
	
	private Vector3 fuseUpPos;
	private Vector3 fuseDownPos;
	
	public float cannonPosInOffsetX = -2f;
	public float cannonPosOutOffsetX = 2f;
	
	public float cannonMoveTime = 2f;
	public float cannonWheelCircumference = 2f;
	public float cannonFireTime = 1f;
	
	public float fuseOffset = -1f;
	
	/// <summary>
	/// Per-level tables, indexed by weaponLevel, for how far the anchor kicks back and how long the
	/// whole recoil takes.
	/// </summary>
	public float[] recoilDist = new float[2];
	public float[] recoilTime = new float[2];
	
	/// <summary>
	/// Time the current recoil started, or -1 when no recoil is running; Update only animates while
	/// this is positive.
	/// </summary>
	protected float recoilStart = -1f;
	
	/// <summary>
	/// Aim direction in the cannon's unmirrored frame; its x is flipped when the cannon sits on the
	/// left side.
	/// </summary>
	private Vector3 aimVector;
	
	private bool cannonOnScreen;
	private bool cannonMoving;
	
	private bool leftSide;
	
	private Vector3 cannonInPosition;
	private Vector3 cannonOutPosition;
	
	protected Vector3 recoilDir;
	protected Vector3 recoilOrigin;
	
	protected virtual void Start()
	{
		var cameraHeight = Camera.main.orthographicSize;
		var cameraWidth = Camera.main.aspect * cameraHeight;
		
		StageScript currentStage = Singleton<StageController>.instance.currentStage;
		
		float cannonGroundHeight = -cameraHeight;
		if (currentStage != null)
		{
			BoxCollider bottomWall = currentStage.bottomWallGO.GetComponent<BoxCollider>();
			if (bottomWall != null)
			{
				// The ground is the top face of the stage's bottom wall collider; without a stage
				// or collider, it is the bottom of the camera view.
				cannonGroundHeight = bottomWall.transform.position.y + bottomWall.size.y / 2f;
			}
		}
		
		fuseUpPos = cannonFuse.transform.localPosition;
		fuseDownPos = fuseUpPos;
		fuseDownPos.y += fuseOffset;
		
		// With the default offsets, the cannon rests 2 units inside the right edge and starts and
		// ends 2 units outside it, at depth -5.
		cannonInPosition = new Vector3(cameraWidth + cannonPosInOffsetX, cannonGroundHeight, -5f);
		cannonOutPosition = new Vector3(cameraWidth + cannonPosOutOffsetX, cannonGroundHeight, -5f);
		
		// The cannon is unparented so its world position is independent of the manager; OnDestroy
		// destroys it explicitly for that reason.
		cannon.transform.parent = null;
		
		recoilOrigin = cannonAnchor.localPosition;
	}
	
	protected override void Update()
	{
		if (recoilStart > 0)
		{
			AnimateRecoil(-aimVector);
		}
		base.Update();
	}
	
	private IEnumerator MoveCanonIn()
	{
		AudioController.instance.PlaySound(rollingSound, null, 1f);
		
		Vector3 inPosition = cannonInPosition;
		Vector3 outPosition = cannonOutPosition;
		
		// With the defaults (circumference 2, in offset -2, out offset 2), this gives 2 / -4 * 360
		// = -180 degrees of wheel turn over the roll.
		float rotateAmount = cannonWheelCircumference / (cannonPosInOffsetX - cannonPosOutOffsetX) * 360f;
		// Half the time the cannon is mirrored to the left edge by a negative x scale and negated
		// x positions; leftSide records this for aiming and rolling out.
		if (Random.value < 0.5f)
		{
			cannon.transform.localScale = new Vector3(-1f, 1f, 1f);
			leftSide = true;
			inPosition.x *= -1f;
			outPosition.x *= -1f;
		}
		else
		{
			cannon.transform.localScale = new Vector3(1f, 1f,1f);
			leftSide = false;
		}
		
		cannonMoving = true;
		GHTool.Move(cannon, outPosition, inPosition, cannonMoveTime);
		GHTool.RotateBy(cannonWheel, new Vector3(0f, 0f, rotateAmount), cannonMoveTime);
		
		yield return new WaitForSeconds(cannonMoveTime);
		
		cannonMoving = false;
		cannonOnScreen = true;
	}
	
	private IEnumerator MoveCanonOut()
	{
		AudioController.instance.PlaySound(rollingSound, null, 1f);
		
		cannonMoving = true;
		Vector3 inPosition = cannonInPosition;
		Vector3 outPosition = cannonOutPosition;
		
		// Rolling out uses the opposite sign from rolling in, negated again on the left side.
		float rotateAmount = cannonWheelCircumference / (cannonPosOutOffsetX - cannonPosInOffsetX) * 360f;
		
		if (leftSide)
		{
			inPosition.x *= -1f;
			outPosition.x *= -1f;
			rotateAmount *= -1f;
		}
		
		GHTool.Move(cannon, inPosition, outPosition, cannonMoveTime);
		GHTool.RotateBy(cannonWheel, new Vector3(0f, 0f, rotateAmount), cannonMoveTime);
		
		yield return new WaitForSeconds(cannonMoveTime);
		
		cannonMoving = false;
		cannonOnScreen = false;
	}
	
	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		bool startFiring = false;
		bool isAutoFiring = false;
		
		// Touches do nothing while the cannon rolls; any touch while it is off-screen starts the
		// roll-in and fires nothing.
		if (!cannonMoving)
		{
			if (!cannonOnScreen)
			{
				StartCoroutine(MoveCanonIn());
			}
			else
			{
				if (touchType == TouchType.Began)
				{
					aimVector = (position - cannonAnchor.transform.position);
					aimVector.z = 0;
					// On the left side, x is flipped so aiming works in the unmirrored frame of
					// the scaled cannon.
					if (leftSide)
					{
						aimVector.x *= -1;
					}
					
					RotateLauncher(aimVector);
					
					if (canAutoFire && autoFireTimer <= 0f)
					{
						startFiring = true;
						isAutoFiring = true;
					}
				}
				else if (touchType == TouchType.Moved)
				{
					aimVector = (position - cannonAnchor.transform.position);
					aimVector.z = 0;
					if (leftSide)
					{
						aimVector.x *= -1;
					}
					
					RotateLauncher(aimVector);
					
					if (canAutoFire && autoFireTimer <= 0f)
					{
						startFiring = true;
						isAutoFiring = true;
					}
				}
				else if (touchType == TouchType.Ended)
				{
					if(canSingleFire)
					{
						startFiring = true;
					}
				}
			}
		}
		
		// Auto-fire from touch start or move uses the auto-fire cooldown; a single fire on release
		// uses the click cooldown.
		if (startFiring && coolDownTimer <= 0)
		{
			coolDownTimer = isAutoFiring ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
			StartCoroutine(StartFiring());
		}
	}
	
	protected virtual void RotateLauncher(Vector3 direction)
	{
		Quaternion rotation = Quaternion.LookRotation(direction, Vector3.back);
		// Only the z and w parts are kept, so the anchor turns only within the screen plane.
		rotation.x = 0f;
		rotation.y = 0f;
		cannonAnchor.transform.rotation = rotation;
	}
	
	protected virtual IEnumerator StartFiring()
	{
		cannonFuseSpark.SetActive(true);
		AudioController.instance.PlaySound(fuseSound, null, 1f);
		cannonFuse.transform.localPosition = fuseUpPos;
		GHTool.MoveTo(cannonFuse, fuseDownPos, cannonFireTime);
		// The projectile spawns after the fuse delay, using the aim at that moment, so aiming
		// during the fuse changes the shot.
		yield return new WaitForSeconds(cannonFireTime);
		cannonFuseSpark.SetActive(false);
		
		WeaponScript weapon = CreateWeapon(muzzle.transform.position, Quaternion.identity);
		
		if (weapon != null)
		{
			Vector3 launchVector = aimVector;
			if (leftSide)
			{
				// The mirror flip is undone so the launch force points in world space.
				launchVector.x *= -1;
			}
			
			Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
			if (weaponRigidbody != null)
			{
				Vector3 launchVectorForce = launchVector * launchForceMultiplier;
				weaponRigidbody.AddForce(launchVectorForce, ForceMode.VelocityChange);
			}
		}
		
		DoRecoil();
	}
	
	protected virtual void DoRecoil()
	{
		cannonAnchor.localPosition = recoilOrigin;
		recoilStart = Time.time;
	}
	
	protected virtual void AnimateRecoil(Vector3 direction)
	{
		Vector3 rotatedVector = Vector3.Cross(direction, Vector3.back);
		// The kick direction is the given direction bent by a fifth of its perpendicular,
		// normalized, then scaled by recoilDist for the level.
		recoilDir = (direction + 0.2f * rotatedVector).normalized;
		
		recoilDir *= recoilDist[weaponLevel];
		recoilDir.z = 0f;
		
		// The first 30% of recoilTime moves the anchor out and the remaining 70% moves it back.
		// With recoilTime 1, it is halfway out at 0.15 s and halfway back at 0.65 s.
		if (Time.time <= recoilStart + recoilTime[weaponLevel] * 0.3f)
		{
			cannonAnchor.localPosition = Vector3.Lerp(recoilOrigin, recoilOrigin + recoilDir, (Time.time - recoilStart) / (recoilTime[weaponLevel] * 0.3f));
		}
		else if (Time.time <= recoilStart + recoilTime[weaponLevel])
		{
			cannonAnchor.localPosition = Vector3.Lerp(recoilOrigin + recoilDir, recoilOrigin, (Time.time - (recoilStart + recoilTime[weaponLevel] * 0.3f)) / (recoilTime[weaponLevel] * 0.7f));
		}
		else if (Time.time > recoilStart + recoilTime[weaponLevel])
		{
			cannonAnchor.localPosition = recoilOrigin;
			recoilStart = -1f;
		}
	}
	
	public override void DeselectWeapon()
	{
		StartCoroutine(MoveCanonOut());
		base.DeselectWeapon();
	}
	
	protected override void OnDestroy()
	{
		Destroy(cannon);
		base.OnDestroy();
	}
}

/*
 * Drone that flies in from a random point near the top to where it was spawned, hovers, and fires
 * lasers while it turns toward the boss. Near the end of its life it flies back out. InitWeapon
 * sets the path and timers. Update moves it along the path and starts the laser loop on arrival.
 * FixedUpdate keeps turning it toward the boss, and FlyAway reverses the path and stops the
 * firing.
 */
using UnityEngine;
using System.Collections;

public class AttackDroneWeaponScript : WeaponScript
{
	public	float[] randomPositionRangeX = new float[] {-7.5f, 7.5f};
	public	float[] randomPositionRangeY = new float[] {6.5f, 7.5f};
	
	protected	bool	isMoving = true;
	public	float	moveSpeed = 1.0f;
	protected	float	startMoveTime;
	protected	Vector3 moveStart = Vector3.zero;
	protected	Vector3 moveTowards = Vector3.zero;
	
	private	Vector3	hoveringVelocityUp;
	private	Vector3	hoveringVelocityDown;
	
	public	float	hoveringMovementFrequency = 0.5f;
	public	float	hoveringVelocity = 0.15f;
	private	bool	hoveringUp = true;
	
	public	float	initialCooldown = 1.0f;
	public	float[]	shootCooldown = new float[]{1.5f, 1.0f};
	public	float[]	laserSpeed = new float[]{8, 13};
	
	public	GameObject	laser;
	public	Transform	laserEmitter;
	
	public	float[] 	rotateSpeed = new float[] {4, 8};
	
	private	BossScript	boss;
	
	//----------------------
	//Monobehaviour Methods
	//----------------------
	void	Start()
	{
		if (boss == null)
		{
			boss = BossController.instance.GetLocalBoss();
		}
	}
	
	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		
		Vector3 desiredPosition = transform.position;
		moveStart.x = Random.Range(randomPositionRangeX[0], randomPositionRangeX[1]);
		moveStart.y = Random.Range(randomPositionRangeY[0], randomPositionRangeY[1]);
		moveStart.z = weaponInFrontOfBoss ? -0.5f : 0.1f;
		// A tiny random z offset keeps overlapping drones from sharing exactly the same depth.
		moveStart.z += Random.Range(0.00001f, 0.001f);
		transform.position = moveStart;
		moveTowards = desiredPosition;
		moveTowards.z = moveStart.z;
		
		isMoving = true;
		startMoveTime = Time.time;
		
		CancelInvoke("ShootLaser");
		// Leaves 1/moveSpeed seconds, one full flight, to exit before autoDestroyTime; with
		// autoDestroyTime 10 and speed 1, FlyAway runs at 9 s.
		Invoke("FlyAway", autoDestroyTime-(1/moveSpeed));
		
		StartCoroutine(BlinkImage());
		
		hoveringVelocityUp = Vector3.up*hoveringVelocity;
		hoveringVelocityDown = Vector3.down*hoveringVelocity;
		// The hover flips every hoveringMovementFrequency seconds, but ChangeHoveringDirection
		// does nothing while the drone is flying.
		InvokeRepeating("ChangeHoveringDirection", 0, hoveringMovementFrequency);
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (isMoving)
		{
			// Progress is elapsed time times speed, so a flight lasts 1/moveSpeed seconds; at
			// speed 2, 0.25 s in gives 0.5.
			float progressPercent = (Time.time - startMoveTime)*moveSpeed/ 1; /*since total distance all the same, always 1. */
			if (progressPercent >= 1)
			{
				transform.position = moveTowards;
				
				// Firing starts only on arrival: the first shot comes after initialCooldown, then
				// one every shootCooldown for the level.
				InvokeRepeating("ShootLaser", initialCooldown, shootCooldown[weaponLevel]);
				
				isMoving = false;
			}
			else
			{
				// Vector3.Slerp treats positions as vectors from the origin, so the path curves
				// instead of running in a straight line.
				transform.position = Vector3.Slerp(moveStart, moveTowards, progressPercent);
			}
		}
	}
	protected void FixedUpdate()
	{
		if (boss == null)
		{
			boss = BossController.instance.GetClosestBoss(transform.position);
		}
		
		// Looks at the boss body with -z as up. Zeroing the quaternion's x and y keeps only its z
		// and w parts, so the drone turns within the screen plane.
		Quaternion newRotation = Quaternion.LookRotation(boss.body.transform.position - gameObject.transform.position, new Vector3(0, 0, -1));	
		newRotation.x = 0; 
		newRotation.y = 0; 
		gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, newRotation, Time.deltaTime*rotateSpeed[weaponLevel]);
	}
	
	//-------------
	//Class Methods
	//-------------
	private void ShootLaser()
	{
		GameObject laserObject = Instantiate(laser, laserEmitter.position, transform.rotation) as GameObject;
		WeaponScript weapon = laserObject.GetComponent<WeaponScript>();
		weapon.InitWeapon(weaponLevel);
		
		// The laser moves along the drone's local up axis at the speed for the level.
		laserObject.GetComponent<Rigidbody>().velocity = transform.up.normalized * laserSpeed[weaponLevel];
	}
	
	private void	ChangeHoveringDirection()
	{
		if (!isMoving)
		{
			hoveringUp = !hoveringUp;
			if (hoveringUp)
			{
				gameObject.GetComponent<Rigidbody>().velocity = hoveringVelocityUp;
			}
			else
			{
				gameObject.GetComponent<Rigidbody>().velocity = hoveringVelocityDown;
			}
		}	
	}
	
	private void	FlyAway()
	{
		// Swaps the ends so the same Update path carries the drone back to its random start point.
		Vector3 tempPosition = moveStart;
		moveStart = moveTowards;
		moveTowards = tempPosition;
		
		isMoving = true;
		startMoveTime = Time.time;
		
		CancelInvoke("ShootLaser");
	}
	
	private IEnumerator BlinkImage()
	{
		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();

		// Swaps between two frames every 0.3 s for as long as the coroutine runs.
		while (true)
		{
			sprite.SetSprite("AttackDrone");
			yield return new WaitForSeconds(0.3f);
			sprite.SetSprite("AttackDrone2");
			yield return new WaitForSeconds(0.3f);
		}
	}
}

/*
 * Moves a spawned bomb to its target height, then pushes it sideways on each physics step until it
 * hits something. Its smoke particle system is detached when it explodes and put back on the bomb
 * when it is reused. The smoke's parent, pose and loop setting are saved in Awake for that
 * purpose. Body-part collisions that are fast enough count toward the manager's hit objective
 * before the base collision handling runs.
 */
using UnityEngine;
using System.Collections;

public class AirStrikeWeaponScript : WeaponScript 
{
	public	float moveForce = 100;
	public	float moveTime = 0.5f;
	
	private bool isMoving = false;
	
	private Vector3 moveForceVector = Vector3.one;
	
	Rigidbody rocketRigidbody;
	
	protected override void Awake() 
	{
		base.Awake();
		rocketRigidbody = gameObject.GetComponent<Rigidbody>();
		
		if (smokePS != null)
		{
			// Saved once so each reuse in SetWeaponY can reattach the smoke that DoExplosion
			// detached.
			smokeParent = smokePS.transform.parent;
			smokeLocalPosition = smokePS.transform.localPosition;
			smokeLocalRotation = smokePS.transform.localRotation;
			smokeLoop = smokePS.loop;
		}
	}
	
    public IEnumerator SetWeaponY(float yValue, bool movingRight, bool americaSmoke)
    {
		// A pooled bomb gets back the smoke that its last explosion left behind.
		if (smokePS != null)
		{
			smokePS.transform.parent = smokeParent;
			smokePS.transform.localPosition = smokeLocalPosition;
			smokePS.transform.localRotation = smokeLocalRotation;
			smokePS.loop = smokeLoop;
			smokePS.Clear();
			smokePS.Play();
		}
		
		// The sign of x is flipped below for leftward flight, and FixedUpdate applies this vector
		// unchanged.
		moveForceVector = new Vector3(moveForce, 0, 0);
		
        Quaternion rocketRotation = Quaternion.identity;
		
		if (!movingRight)
		{	
			rocketRotation = Quaternion.Euler(0, 180f, 0);
			moveForceVector.x *= -1;
		}
		
		if (americaSmoke)
		{
			// Once the manager's objective is done, each bomb picks white, blue or red smoke with
			// roughly equal odds.
			float smokeColour = Random.value;
			
			if (smokeColour < 0.33f)
			{
				smokePS.startColor = whiteColor;
			}
			else if (smokeColour < 0.66f)
			{
				smokePS.startColor = blueColor;
			}
			else
			{
				smokePS.startColor = redColor;
			}
		}
		
		gameObject.transform.localRotation = rocketRotation;
        
		Vector3 newPos = transform.localPosition;
		newPos.y = yValue;
		
		GHTool.MoveTo(gameObject, newPos, moveTime);
		
		// Waits for the height move to finish before making the collider solid and starting the
		// push, so the bomb only collides once it is at its height.
		yield return new WaitForSeconds(moveTime);
		
		if (collider != null)
		{
			collider.isTrigger = false;
		}
		
		isMoving = true;
    }
    
    void FixedUpdate()
	{

		//move rocket forward until it hits an object
		
		if (isMoving)
		{
        	// Acceleration mode ignores the rigidbody's mass, so every bomb speeds up at the same
        	// rate.
        	rocketRigidbody.AddForce(moveForceVector, ForceMode.Acceleration);
		}
	}
	
	protected override void OnRecycle()
	{
		base.OnRecycle();
		
		// Reset for reuse: the bomb goes back to a trigger and stops, so the next SetWeaponY
		// starts it from rest.
		isMoving = false;
		
		collider.isTrigger = true;
		rocketRigidbody.velocity = Vector3.zero;
	}
	
	AirStrikeWeaponManager airStrikeManager;
	
	public void SetManager(AirStrikeWeaponManager airStrikeManager)
	{
		this.airStrikeManager = airStrikeManager;
	}
	
	protected override void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
        	// A hit counts only when its relative speed reaches the base threshold and a manager
        	// has been set.
        	if(collision.relativeVelocity.sqrMagnitude >= collisionBossVelocitySqr)
			{
				if (airStrikeManager != null)
				{
					airStrikeManager.CheckObjective();
				}
			}
		}
		
		base.OnCollisionEnter(collision);
	}
	
	public ParticleSystem smokePS;
	
	public Color whiteColor;
	public Color blueColor;
	public Color redColor;
	
	
	GameObject internalSmoke;
	
	private Transform smokeParent;
	private Vector3 smokeLocalPosition;
	private Quaternion smokeLocalRotation;
	private bool smokeLoop;
	
	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
	{
		if (smokePS != null)
		{
			// Unparented and set not to loop, so the smoke stays where the bomb exploded and runs
			// out there. SetWeaponY reattaches it on reuse.
			smokePS.transform.parent = null;
			smokePS.loop = false;
		}
		
		return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, iForceMode);
	}
	
}

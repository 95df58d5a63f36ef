using UnityEngine;

public class RCHomingPlaneWeaponScript : HomingWeaponScript
{
	Vector3 targetDir = Vector3.zero;

	float upperBound;
	float lowerBound;
	float leftBound;
	float rightBound;

	public ParticleSystem ps;

	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);

		leftBound = Singleton<StageController>.instance.currentStage.leftWallGO.transform.localPosition.x;
		rightBound = Singleton<StageController>.instance.currentStage.rightWallGO.transform.localPosition.x;
		// The top and bottom bounds are pulled in by 5 units so the plane turns back before it
		// reaches those walls.
		upperBound = Singleton<StageController>.instance.currentStage.topWallGO.transform.localPosition.y - 5;
		lowerBound = Singleton<StageController>.instance.currentStage.bottomWallGO.transform.localPosition.y + 5;

		// The heading is chosen again every 0.2 seconds rather than every frame; FixedUpdate only
		// steers toward it.
		InvokeRepeating ("SetNewDirections", 0.2f, 0.2f);
	}

	void CompleteObjective()
	{
	}

	protected override void Update()
	{
		base.Update ();

		if(lookRotation)
		{
		if(targetDir != Vector3.zero)
		{
			Quaternion newRotation = Quaternion.LookRotation(thisRigidbody.velocity, Vector3.back);	//cool, I actually finally get this. Forward is the object's Z direction, and UP is the object's Y direction. So a weapon flies on +Z and is rotated so the barrel points on +Y. Which means when the Shuriken rotates, it screws up whatever direction we think it's going.
			newRotation.x = 0;
			newRotation.y = 0;
			transform.rotation = newRotation;
		}
		}
		// The x scale flips when the nose points left so the sprite is never drawn upside down.
		transform.localScale = new Vector3(transform.up.x < 0 ? -1 : 1, 1,1);
	}

	protected override void FixedUpdate ()
	{
		// Turns the velocity toward targetDir at most maxSeekRotationSpeed radians per second; the
		// magnitude step is 0, so the speed stays the same.
		thisRigidbody.velocity = Vector3.RotateTowards (thisRigidbody.velocity, targetDir, maxSeekRotationSpeed * Time.deltaTime, 0);
	}

	void SetNewDirections()
	{
		if(currentBoss == null)
		{
			currentBoss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
			if(currentBoss == null)
			{
				// With no boss left the plane removes itself instead of flying with no target.
				DestroyWeapon();
				return;
			}
		}

		//if it doesnt have a heading, set it now
		if(thisRigidbody.velocity == Vector3.zero)
			thisRigidbody.velocity = Random.insideUnitCircle.normalized * maximumSpeed;

		//choose a new segment to move to
		if(targetDir == Vector3.zero || Vector2.Angle(thisRigidbody.velocity, targetDir) < 10)
		{
			if(homingEnabled)
			{
				targetDir = currentBoss.GetBodyPart(bodyPartToHomeTo).transform.position - this.gameObject.transform.position;

				//random angle +-45 degrees
				targetDir = Quaternion.Euler(0,0, Random.Range(-45f,45f)) * targetDir;

				targetDir = targetDir.normalized * maximumSpeed;
			}
			else
			{
				//if it doesnt have a heading, set it now
				if(thisRigidbody.velocity == Vector3.zero)
					thisRigidbody.velocity = Random.insideUnitCircle.normalized * maximumSpeed;
				
				//choose a new segment to move to
				if(targetDir == Vector3.zero || Vector2.Angle(thisRigidbody.velocity, targetDir) < 10)
					targetDir = (Quaternion.Euler(0,0, Random.Range(0f, 360f)) * Vector3.up).normalized * maximumSpeed;
			}
		}
			
		if(!CheckBounds())
		{
			// Out of bounds overrides any chosen target and steers back toward the world origin.
			targetDir = Vector3.zero - transform.position;	//if this would be a bad path, it will actually head back towards the center of the pool table. 
		}
	}

	public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
	{
		DraggableObject dragObject = GetComponent<DraggableObject>();
		// The trail is unparented and set to stop looping so its particles can finish after the
		// plane is gone.
		ps.transform.parent = null;
		ps.loop = false;
	
		// The objective only counts if the plane explodes while the player is dragging it.
		if(dragObject.isBeingDragged)
		Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objRCHomingPlane, 1);


		return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, iForceMode);
	}

	/// <summary>
	/// Checks the bounds.
	/// </summary>
	/// <returns><c>true</c> if in bounds, <c>false</c> if out.</returns>
	bool CheckBounds()
	{
		if(transform.position.x > leftBound &&
			transform.position.x < rightBound &&
			transform.position.y > lowerBound &&
			transform.position.y < upperBound)
		{
			return true;
		}
		else
			return false;
	}
}

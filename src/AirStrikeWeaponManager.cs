/*
 * Sends a fighter plane across the screen when a touch is released and the cooldown is spent, and
 * drops bombs along its path. The plane's position comes from the cooldown timer itself, so the
 * click cooldown is the whole flight time. Bombs drop at set fractions of the flight, and each is
 * sent to a different height above the floor. Each bomb reports boss hits back through
 * CheckObjective.
 */
using UnityEngine;
using Prime31;

public class AirStrikeWeaponManager : WeaponManager 
{
	//airstrike vars
	public	GameObject fighterPlane;
	public 	Transform[] bombPositions; 
	public 	int[] numBombs;
	
	Vector3 planePosition1, planePosition2;
	
	float nextDropPercent = 0.2f;
	
	public float attackDistance = 0.5f;
	public float startDropPercent = 0.2f;
	public float dropAdditionalPercent = 0.05f;
	
	float bombsDroppped = 0;
	float yDiff = 0.1f; //determines the amount that bombs vary in height
	float floorY = 0; //need to know floor y location for above reason
	
	float coolDownMultiplier = 1.0f;
	
	public AudioClip jetSound;
	
	bool planeFlying = false;
	bool planeAttacked = false;
	
	bool flyingRight = true;
	
	Vector3 fromPosition, toPosition;
	
	int bossHitCount = 0;
	int objectiveHitRequirement = 5;
	
	bool objectiveCompleted = false;
	
	protected override void Awake()
	{
		base.Awake();
		// Stored as a reciprocal so Update can turn the remaining timer into flight progress: with
		// a 2 s cooldown it is 0.5, so 1.5 s left gives 1 - 0.75 = 0.25.
		coolDownMultiplier = 1/coolDownClick[weaponLevel];
		
		float cameraHalfSize = Camera.main.orthographicSize;
		float horizontalHalfSize = Camera.main.aspect * cameraHalfSize;
		
		// The start and end points sit 4 units beyond the visible edges, so the plane enters and
		// leaves off screen.
		horizontalHalfSize += 4;
		
		float vertical = cameraHalfSize-1;
		
		if (GameModel.IsIPad())
		{
			vertical -= 1;
		}
		
		planePosition1 = new Vector3(-horizontalHalfSize, vertical, -0.5f);
		planePosition2 = new Vector3(horizontalHalfSize, vertical, -0.5f);
		
		if (StageController.instance.currentStage != null)
		{
			BoxCollider floorCollider = StageController.instance.currentStage.bottomWallGO.GetComponent<BoxCollider>();
			if (floorCollider != null)
			{
				// Top surface of the floor: the collider's centre y plus half its local height.
				floorY = floorCollider.transform.position.y+ floorCollider.size.y/2;
			}
		}
	}
	
	//send plane on single click
	public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
	{
		if (touchType == TouchType.Ended && coolDownTimer <= 0)
		{
			SendPlane();
			coolDownTimer = coolDownClick[weaponLevel];
		}
	}
	
	void SendPlane()
	{
		AudioController.instance.PlayWeaponSound(jetSound);
	
		planeFlying = true;
		planeAttacked = false;
		nextDropPercent = startDropPercent;
		
		bombsDroppped = 0;
		
		bossHitCount = 0;
		
		// Spacing between bomb heights. With floorY = -4 and 3 bombs, yDiff = 8/4 = 2, so the
		// bombs aim for -2, 0 and 2 through DropBomb.
		yDiff = -floorY*2/(numBombs[weaponLevel]+1);       
		
		if (Random.value < 0.5f)
		{
			//move plane from left to right
			fromPosition = planePosition1;
			toPosition = planePosition2;
			fighterPlane.transform.localScale = new Vector3(1, 1, 1);
			flyingRight = true;
		}
		else
		{
			fromPosition = planePosition2;
			toPosition = planePosition1;
			fighterPlane.transform.localScale = new Vector3(-1, 1, 1);
			flyingRight = false;
		}
	}
	
	protected override void Update()
	{
		base.Update();
	
		if (planeFlying)
		{
			// The timer counts down from the click cooldown, so factor rises from 0 to 1 over the
			// flight; with 0.3 s left of 1 s, factor is 0.7.
			float factor = 1 - coolDownTimer*coolDownMultiplier;
			
			fighterPlane.transform.position = Vector3.Lerp(fromPosition, toPosition, factor);
			
			if (coolDownTimer <= 0)
			{
				planeFlying = false;
			}
			
			// At most one bomb drops per frame. Drops start at startDropPercent and step by
			// dropAdditionalPercent until numBombs have fallen; for three bombs that is 0.2, 0.25
			// and 0.3.
			if (!planeAttacked && factor >= nextDropPercent)
			{
				//do attack!!!! O.o
				DropBomb();
				if (bombsDroppped < numBombs[weaponLevel])
				{
					nextDropPercent += dropAdditionalPercent;
				}
				else
				{
					planeAttacked = true;
				}
			}
		}
	}
	
	void DropBomb()
	{
		bombsDroppped ++;
		float yAchieve = floorY+yDiff*bombsDroppped;
	
		// Every bomb spawns at the first bomb position, and its script then moves it to yAchieve,
		// facing the flight direction.
		WeaponScript weapon = CreateWeapon(bombPositions[0].position, Quaternion.identity);
		AirStrikeWeaponScript ass = weapon.GetComponent<AirStrikeWeaponScript>();
		if (ass != null)
		{
			ass.SetManager(this);
			StartCoroutine(ass.SetWeaponY(yAchieve, flyingRight, objectiveCompleted));
		}
	}
	
	public void CheckObjective()
	{
		// Counts hits during the current flight, since SendPlane resets the count. The fifth hit
		// adds one objective progress and sets objectiveCompleted, which stays true and passes the
		// colour-smoke flag to later bombs.
		bossHitCount++;
		
		if (bossHitCount == objectiveHitRequirement)
		{
			bossHitCount = 0;
			objectiveCompleted = true;
			
			ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objAirStrikeHit, 1);
		}
	}
}

/*
 * Runs the boss body around the inside edge of the screen. EnterState pushes the body down and
 * fits a rectangle to the HUD camera, and UpdateState waits in the Dropping phase until the body
 * nears the bottom. It then freezes the body as kinematic, moves it along one edge at 16 units per
 * second, turns it 90 degrees at each corner and sometimes reverses mid-edge. LeaveState undoes
 * the freeze, rotation, depth change, dragging lock and healing started on entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunAroundScreenState : BossActionState
{
	const float moveSpeed = 16f;
	MoveDirection direction = MoveDirection.Right;
	MoveDirection nextDirection;


	/// <summary>
	/// EnterState overwrites these from the camera size on each entry.
	/// </summary>
	float top = 3.4f;
	float bottom = -3.2f;
	float left = -6.4f;
	float right = 6.4f;

	float startRot = 0f;

	Vector3 onZ = new Vector3(0, 0, 1);

	Vector3 totalRotation = Vector3.zero;

	RigidbodyConstraints oldConstraints;

	/// <summary>
	/// True means counter-clockwise laps: right along the bottom, up the right side, left along the
	/// top, then down the left side.
	/// </summary>
	bool moveRight = false;
	
	int changeDirectionCount;

	GameObject particleSystem = null;

	public RunAroundScreenState(
		BossScript ownerBossScript,
		BossActionMachine ownerBossMachine) : base(ownerBossScript, ownerBossMachine)
	{
		this.stateID = BossActionStateID.RunAroundScreen;

		startRot = 0;
		changeDirectionCount = 0;
	}

    public override void EnterState(BossActionStateID previousState, Dictionary<string, object> parameters)
    {
		float orthog = Singleton<GameController>.instance.hudCamera.orthographicSize;
		float nerthog = -orthog;
		// Half-width is half-height times aspect. For example, size 5 and aspect 1.5 give top 3.6,
		// bottom -3.5, right 6.1 and left -6.1.
		float orthografo = Singleton<GameController>.instance.hudCamera.orthographicSize * HUD.GetAspectRatio();
		float negrathog = -orthografo;
		top = orthog - 1.4f;
		bottom = nerthog + 1.5f;
		right = orthografo - 1.4f;
		left = negrathog + 1.4f;
		if (GameModel.IsIPad())
			top -= 1.1f;

		this.actionTime = 5f;
		changeDirectionCount = 0;

		startRot = 0f;

		this.direction = MoveDirection.Dropping;
		// Movement waits in Dropping, and nextDirection is replaced when the body lands.
		this.nextDirection = moveRight ? MoveDirection.Right : MoveDirection.Left;

		ownerBossScript.PlayExpression(BossExpression.Laugh, 20f, BossSound.LongLaugh, true);
		ownerBossScript.DisableDragging();
		ownerBossScript.body.AddForce(Vector3.down * 5000f, ForceMode.Force);
		ownerBossScript.MoveBossForwardZ();
		ownerBossScript.StartContinuousHeal();

		base.EnterState(previousState, parameters);
	}

	public override void UpdateState(float deltaTime)
    {
		base.UpdateState(deltaTime);

		if (direction == MoveDirection.Dropping)
		{
			// Landing is 0.3 above the bottom bound. Until then the update returns and the body
			// falls under physics.
			if(ownerBossScript.body.transform.position.y <= bottom + 0.3f)
            {
				Rigidbody bodyBody = ownerBossScript.body.GetComponent<Rigidbody>();
				bodyBody.useGravity = false;
				// Constraints are saved here, before freezing, so LeaveState can put them back.
				oldConstraints = bodyBody.constraints;
				bodyBody.constraints = RigidbodyConstraints.FreezeAll;
				bodyBody.isKinematic = true;
				totalRotation = Vector3.zero;
				// Landing on the left half (x at or below zero) starts a rightward,
				// counter-clockwise lap. Otherwise the lap goes leftward.
				if (ownerBossScript.body.transform.position.x <= 0f)
				{
					moveRight = true;
				}
				else
				{
					moveRight = false;
				}
				GHTool.RotateTo(ownerBossScript.body.gameObject, new Vector3(0, 0, 0), 0.05f);
				particleSystem = UnityEngine.Object.Instantiate<GameObject>((UnityEngine.Resources.Load("Prefabs/ParticleSystems/SmokePS") as GameObject));
				if (particleSystem != null)
				{
					particleSystem.transform.position = ownerBossScript.body.transform.position - Vector3.up * 1f;
					particleSystem.transform.parent = ownerBossScript.body.transform;
				}
				nextDirection = moveRight ? MoveDirection.Right : MoveDirection.Left;
				direction = nextDirection;
			}
            else
            {
				return;
            }
		}

		// About 3 percent of updates try a reversal. It is allowed only while the body is in the
		// middle half of the width or of the height, so not near a corner.
		if (Random.value < 0.03f)
		{
			if ((ownerBossScript.body.transform.position.x >= left / 2 && ownerBossScript.body.transform.position.x <= right / 2) ||
				(ownerBossScript.body.transform.position.y >= bottom / 2 && ownerBossScript.body.transform.position.y <= top / 2))
			{
				// Flipping moveRight together with the direction keeps nextDirection pointing at
				// the right corner turn for the new lap direction.
				moveRight = !moveRight;

				if (direction == MoveDirection.Right)
				{
					direction = MoveDirection.Left;
					nextDirection = moveRight ? MoveDirection.Down : MoveDirection.Up;
				}
				else if (direction == MoveDirection.Left)
				{
					direction = MoveDirection.Right;
					nextDirection = moveRight ? MoveDirection.Up : MoveDirection.Down;
				}
				else if (direction == MoveDirection.Up)
				{
					direction = MoveDirection.Down;
					nextDirection = moveRight ? MoveDirection.Right : MoveDirection.Left;
				}
				else if (direction == MoveDirection.Down)
				{
					direction = MoveDirection.Up;
					nextDirection = moveRight ? MoveDirection.Left : MoveDirection.Right;
				}
			}
		}
		
		// The body is kinematic here, so its position is written directly, scaled by frame time.
		if (direction == MoveDirection.Right)
		{
			ownerBossScript.body.transform.position += Vector3.right * moveSpeed * Time.deltaTime;
		}
		else if (direction == MoveDirection.Left)
		{
			ownerBossScript.body.transform.position += Vector3.left * moveSpeed * Time.deltaTime;
		}
		else if (direction == MoveDirection.Up)
		{
			ownerBossScript.body.transform.position += Vector3.up * moveSpeed * Time.deltaTime;
		}
		else if (direction == MoveDirection.Down)
		{
			ownerBossScript.body.transform.position += Vector3.down * moveSpeed * Time.deltaTime;
		}
		else if (direction == MoveDirection.Rotate)
		{
			// Turns at 400 degrees per second, with z rising when moveRight, so a 90-degree corner
			// takes about 0.225 seconds.
			if (moveRight)
			{
				totalRotation.z += (onZ * 400f * Time.deltaTime).z;
			}
			else
			{
				totalRotation.z -= (onZ * 400f * Time.deltaTime).z;
			}
			ownerBossScript.body.transform.localEulerAngles = totalRotation;
		}

		// Passing a bound while heading toward it clamps the body onto the bound, records the
		// start angle and begins a turn toward nextDirection.
		if (ownerBossScript.body.transform.position.x >= right && direction == MoveDirection.Right)
		{
			direction = MoveDirection.Rotate;
			nextDirection = moveRight ? MoveDirection.Up : MoveDirection.Down;
			startRot = ownerBossScript.body.transform.localEulerAngles.z;
			ownerBossScript.body.transform.position = new Vector3(right, ownerBossScript.body.transform.position.y, ownerBossScript.body.transform.position.z);
		}
		else if (ownerBossScript.body.transform.position.y >= top && direction == MoveDirection.Up)
		{
			direction = MoveDirection.Rotate;
			nextDirection = moveRight ? MoveDirection.Left : MoveDirection.Right;
			startRot = ownerBossScript.body.transform.localEulerAngles.z;
			ownerBossScript.body.transform.position = new Vector3(ownerBossScript.body.transform.position.x, top, ownerBossScript.body.transform.position.z);
		}
		else if (ownerBossScript.body.transform.position.x <= left && direction == MoveDirection.Left)
		{
			direction = MoveDirection.Rotate;
			nextDirection = moveRight ? MoveDirection.Down : MoveDirection.Up;
			startRot = ownerBossScript.body.transform.localEulerAngles.z;
			ownerBossScript.body.transform.position = new Vector3(left, ownerBossScript.body.transform.position.y, ownerBossScript.body.transform.position.z);
		}
		else if (ownerBossScript.body.transform.position.y <= bottom && direction == MoveDirection.Down)
		{
			direction = MoveDirection.Rotate;
			nextDirection = moveRight ? MoveDirection.Right : MoveDirection.Left;
			startRot = ownerBossScript.body.transform.localEulerAngles.z;
			ownerBossScript.body.transform.position = new Vector3(ownerBossScript.body.transform.position.x, bottom, ownerBossScript.body.transform.position.z);
		}
		else if (Mathf.Abs(ownerBossScript.body.transform.localEulerAngles.z - startRot) >= 90f &&
				 direction == MoveDirection.Rotate)
		{
			direction = this.nextDirection;
			if (moveRight)
			{
				totalRotation.z = startRot + 90f;
			}
			else
			{
				totalRotation.z = startRot - 90f;
			}
			ownerBossScript.body.transform.localEulerAngles = totalRotation;
			changeDirectionCount++;
		}
	}

	public override void LeaveState(BossActionStateID nextState)
    {
		// Reverses each change made on entry and on landing: depth, rotation, constraints,
		// physics, smoke, dragging and healing.
		ownerBossScript.MoveBossNormalZ();
		ownerBossScript.body.transform.localEulerAngles = Vector3.zero;
		Rigidbody body = ownerBossScript.body.GetComponent<Rigidbody>();
		body.constraints = oldConstraints;
		body.isKinematic = false;
		body.useGravity = true;
		if (particleSystem != null)
		{
			UnityEngine.Object.Destroy(particleSystem);
			particleSystem = null;
		}
		ownerBossScript.EnableDragging();
		ownerBossScript.StopContinuousHeal();
    }

	private enum MoveDirection
	{
		/// <summary>
		/// Dropping is the starting phase. Rotate is a corner turn between two edge moves.
		/// </summary>
		Up, Down, Left, Right, Rotate, Dropping
	}
}

/*
 * Drives a parasite weapon that either crawls along the bottom wall or burrows into the boss and
 * later bursts out to damage it. Collisions pick the path. Touching any wall sets isWalking and
 * starts the WalkAroundScreen loop. Touching a boss body part while not walking attaches the
 * parasite to the boss's body or head and schedules PopoutParasite, and a boss foot meeting a
 * walking parasite squishes it. isWalking, isOnGround and attachedPart are the shared state, and
 * OnRecycle returns all of them to the falling idle state.
 */
using UnityEngine;
using System.Collections;

public class ParasiteWeaponScript : WeaponScript
{
	public LWFSprite lwfSprite;

	private MeshRenderer lwfRenderer;
	private bool isWalking;
	private bool isOnGround;
	private Rigidbody rigidbody;
	private BodyPart attachedPart;

	/// <summary>
	/// Entry clips that PopoutParasite picks from at random; LWFAnimationComplete maps each one to
	/// its looping idle clip, so the names here must match the cases there.
	/// </summary>
	private string[] animations = new string[]{"Worm1Enter", "Worm2Enter", "Worm3Enter"};

	/// <summary>
	/// Local scale used when stepping right; mirroring x flips the sprite, while Vector3.one leaves
	/// it facing left.
	/// </summary>
	private Vector3 faceRight = new Vector3(-1,1,1);

	protected override void Awake()
	{
		base.Awake();

		rigidbody = GetComponent<Rigidbody>();

		lwfSprite.animationCompleteDelegate += LWFAnimationComplete;

		StartCoroutine("StartAnimation");
	}

	private IEnumerator StartAnimation()
	{
		// Waits one frame before playing the idle clip and looking up the child MeshRenderer;
		// until then lwfRenderer is null, and GetEatenByBoss logs and returns in that case.
		yield return null;
		lwfSprite.PlayAnimation("ParasiteIdle", LWFAnimationClipType.Loop);
		lwfRenderer = lwfSprite.GetComponentInChildren<MeshRenderer>();
	}

	protected override void OnRecycle()
	{
		lwfSprite.PlayAnimation("ParasiteIdle", LWFAnimationClipType.Loop);
		attachedPart = null;
		transform.parent = null;
		// Parks the recycled object 100 units left of the origin, with physics turned back on so
		// it falls when reused.
		transform.position = Vector3.left * 100;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = true;
		lwfSprite.transform.localEulerAngles = Vector3.forward * 90;
		isWalking = false;
		isOnGround = false;
		collider.enabled = true;
		if(lwfRenderer != null)
		{
			lwfRenderer.enabled = true;
		}
		transform.localScale = Vector3.one;
		// Both coroutines are started by their string names, which is what lets these string-based
		// calls stop them.
		StopCoroutine("WalkAroundScreen");
		StopCoroutine("PopoutParasite");
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			BodyPart bodyPart = collision.gameObject.GetComponent<BodyPart>();
			BossScript parentBoss = collision.gameObject.GetComponentInParent<BossScript>();
			if(parentBoss != null)
			{
				// Once walking, only a boss foot matters; other body parts neither eat nor hurt
				// the parasite.
				if(isWalking && (bodyPart == parentBoss.leftFoot || bodyPart == parentBoss.rightFoot))
				{
					GetSteppedOn();
				}
				else if(!isWalking)
				{
					GetEatenByBoss(parentBoss);
				}
			}
		}
		else if(collision.gameObject.tag == GHConst.TAG_WALL)
		{
			WallScript wallScript = collision.gameObject.GetComponent<WallScript>();
			if(wallScript.wallId == WallID.Bottom)
			{
				isOnGround = true;
			}

			// Only the first wall contact starts the walk loop; later contacts just update
			// isOnGround.
			if(!isWalking)
			{
				isWalking = true;
				StartCoroutine("WalkAroundScreen");
			}
		}
		else if(collision.relativeVelocity.sqrMagnitude >= collisionOtherVelocitySqr)
		{
			// Hits on anything other than walls and body parts count only when the squared
			// relative speed reaches the squared threshold.
			CollideOther(collision.collider, collision.contacts[0].point);
		}
	}

	protected virtual void OnCollisionExit(Collision collision)
	{
		// Leaving the bottom wall pauses stepping in WalkAroundScreen without ending the loop.
		if(collision.gameObject.tag.Equals(GHConst.TAG_WALL))
		{
			WallScript wallScript = collision.gameObject.GetComponent<WallScript>();
			if(wallScript.wallId == WallID.Bottom)
			{
				isOnGround = false;
			}
		}
	}

	private void GetEatenByBoss(BossScript boss)
	{
		if(boss == null)
		{
			Debug.LogError("Boss is NULL. Parasite weapon scrit");
			return;
		}
		
		if(collider == null)
		{
			Debug.LogError("collider is NULL. Parasite weapon scrit");
			return;
		}
		
		if(GetComponent<Rigidbody>() == null)
		{
			Debug.LogError("Rigidbody is NULL. Parasite weapon scrit");
			return;
		}
		
		if(boss.bossActionMachine == null)
		{
			Debug.LogError("boss.bossActionMachine is NULL. Parasite weapon scrit");
			return;
		}

		if(lwfRenderer == null)
		{
			Debug.LogError("boss.bossActionMachine is NULL. Parasite weapon scrit");
			return;
		}

		// A 50/50 roll chooses the target. Values from 0.5 up attach to the body within ±0.3 by
		// ±0.25 local units. Lower values attach to the head within ±0.75 on both axes, sitting
		// further forward in z.
		float randomValue = UnityEngine.Random.value;
		float xPos = 0;
		float yPos = 0;
		float zPos = 0;
		BodyPart bodyPartToAttach = null;
		if(randomValue >= 0.5)
		{
			xPos = UnityEngine.Random.Range(-.3f, .3f);
			yPos = UnityEngine.Random.Range(-.25f, .25f);
			zPos = -.15f;
			bodyPartToAttach = boss.body;
		}
		else if(randomValue < 0.5)
		{
			xPos = UnityEngine.Random.Range(-.75f, .75f);
			yPos = UnityEngine.Random.Range(-.75f, .75f);
			zPos = -0.20f;
			bodyPartToAttach = boss.head;
		}

		attachedPart = bodyPartToAttach;
		if(attachedPart == null)
		{
			Debug.LogError("attachedPart is NULL. Parasite weapon scrit");
			return;
		}
		// Hides the parasite and makes it kinematic so it rides along with the body part instead
		// of colliding or falling.
		collider.enabled = false;
		lwfRenderer.enabled = false;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		transform.position = bodyPartToAttach.gameObject.transform.position;
		transform.parent = bodyPartToAttach.gameObject.transform;
		// Setting the local position after parenting puts the random offset in the chosen part's
		// own space.
		transform.localPosition = new Vector3(xPos, yPos, zPos);
		transform.localEulerAngles = Vector3.forward * UnityEngine.Random.Range(0, 360);

		StartCoroutine("PopoutParasite");

		// The boss is put into its chew state while the parasite waits inside.
		boss.bossActionMachine.PlayState(BossActionStateID.Chew);
	}

	private void GetSteppedOn()
	{
		AudioController.instance.PlaySound(SoundEnum.Squish2);
		DoExplosion();
		Destroy(gameObject);
	}

	private IEnumerator PopoutParasite()
	{
		// Bursts out after 1 to 2 seconds, showing one of the three worm clips at random and
		// attacking the attached part from the parasite's current position.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
		lwfSprite.PlayAnimation(animations[UnityEngine.Random.Range(0, animations.Length)], LWFAnimationClipType.PlayOnce);
		lwfRenderer.enabled = true;
		AudioController.instance.PlaySound(SoundEnum.Squish2);
		AttackBoss(attachedPart, transform.position);
	}

	private void LWFAnimationComplete(string animationName)
	{
		if(animationName == "Worm1Enter")
		{
			lwfSprite.PlayAnimation("Worm1Idle", LWFAnimationClipType.Loop);
		}
		else if(animationName == "Worm2Enter")
		{
			lwfSprite.PlayAnimation("Worm2Idle", LWFAnimationClipType.Loop);
		}
		else if(animationName == "Worm3Enter")
		{
			lwfSprite.PlayAnimation("Worm3Idle", LWFAnimationClipType.Loop);
		}
	}

	/// <summary>
	/// Loops while isWalking. Every 1 to 3 seconds, if the parasite is on the ground and not being
	/// dragged, it turns upright, steps up to one unit, and plays the walk clip for the 0.2 s the
	/// move lasts.
	/// </summary>
	IEnumerator WalkAroundScreen()
	{
		while(isWalking)
		{
			if(!isBeingDragged && isOnGround)
			{
				if(transform.localEulerAngles.z != 0)
				{
					GHTool.RotateTo(gameObject, Vector3.zero, .1f);
					yield return new WaitForSeconds(.1f);
				}

				bool moveRight = UnityEngine.Random.value > 0.5f;

				// Outside x = -5..5 the direction is forced back toward the centre; for example,
				// at x = 6 it always steps left.
				if(transform.position.x < -5)
				{
					moveRight = true;
				}
				else if(transform.position.x > 5)
				{
					moveRight = false;
				}

				if(moveRight)
				{
					transform.localScale = faceRight;
					GHTool.MoveBy(gameObject, Vector3.right * UnityEngine.Random.value, .2f);
				}
				else
				{
					transform.localScale = Vector3.one;
					GHTool.MoveBy(gameObject, Vector3.left * UnityEngine.Random.value, .2f);
				}

				lwfSprite.PlayAnimation("ParasiteWalk", LWFAnimationClipType.Loop);
				yield return new WaitForSeconds(.2f);
				lwfSprite.PlayAnimation("ParasiteIdle", LWFAnimationClipType.Loop);
			}

			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
		}
	}
}

/*
 * A monkey that appears just off the top or a side of the screen, plays a throw animation, hurls
 * one projectile at the boss's head and then recycles itself. The manager calls GetSpawnPosition
 * and then InitPosition on the created weapon. After that, the LWF animation-complete callback
 * drives the rest, from start clip to end clip with the throw, then to recycling.
 */
using UnityEngine;
using System.Collections;

public class PoopMonkeyWeaponScript : WeaponScript {

	public float projectileLaunchForce = 20;
	public LWFSprite lwfSprite;
	public GameObject projectilePrefab;
	public Transform topThrowTransform;
	public Transform sideThrowTransform;

	public static float xPositionVariance = 4;
	public static float yPositionVariance = 2;
	/// <summary>
	/// Cached world coordinates of the top-right screen corner; -1 marks them unset, so they are
	/// recomputed on any call while either value is negative.
	/// </summary>
	private static float topOfScreen = -1;
	private static float sideOfScreen = -1;
	private bool isOnTop;
	private bool isOnLeft;

	private AudioSource idleSound;

	protected virtual void Start()
	{
		lwfSprite.animationCompleteDelegate += LWFAnimationCompleteHandler;
	}

	protected override void OnDestroy() {
		lwfSprite.animationCompleteDelegate -= LWFAnimationCompleteHandler;
	}

	public static Vector3 GetSpawnPosition(bool isOnTop)
	{
		if(topOfScreen < 0 || sideOfScreen < 0)
		{
			Vector3 pointOnScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			topOfScreen = pointOnScreen.y;
			sideOfScreen = pointOnScreen.x;
		}

		bool isOnRight = UnityEngine.Random.value > 0.5f;

		Vector3 spawnPos = Vector3.zero;
		if(isOnTop)
		{
			// Top spawns land 0.1 above the screen within ±4 in x; side spawns land 0.1 past the
			// left or right edge within ±2 in y, with the side chosen by its own coin flip.
			float xPos = UnityEngine.Random.Range(-xPositionVariance, xPositionVariance);
			spawnPos = new Vector3(xPos, topOfScreen + 0.1f, 0);
		}
		else
		{
			float yPos = UnityEngine.Random.Range(-yPositionVariance, yPositionVariance);
			spawnPos = new Vector3(isOnRight ? sideOfScreen + 0.1f: -sideOfScreen - 0.1f, yPos, 0);
		}
		return spawnPos;
	}

	public virtual void InitPosition(bool isOnTop)
	{
		this.isOnTop = isOnTop;
		// Monkeys left of x = 0 are mirrored to face inward.
		isOnLeft = transform.position.x < 0;
		if (isOnLeft)
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
		lwfSprite.gameObject.SetActive(false);
		StartCoroutine("DoFlingingAnimation");
	}

	private IEnumerator DoFlingingAnimation()
	{
		// The sprite stays hidden for a random 0.2 to 1 seconds before the throw clip starts.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 1));
		if(isOnTop)
		{
			lwfSprite.PlayAnimation("Throw1Start", LWFAnimationClipType.PlayOnce);
		}
		else
		{
			lwfSprite.PlayAnimation("Throw2Start", LWFAnimationClipType.PlayOnce);
		}
		lwfSprite.gameObject.SetActive(true);
		idleSound = AudioController.instance.PlaySound(SoundEnum.MonkeyIdle, gameObject);
	}

	private void LWFAnimationCompleteHandler(string completedAnimation)
	{
		if(completedAnimation.Equals("Throw2Start"))
		{
			lwfSprite.PlayAnimation("Throw2End", LWFAnimationClipType.PlayOnce);
			ThrowPoop();
		}
		else if(completedAnimation.Equals("Throw1Start"))
		{
			lwfSprite.PlayAnimation("Throw1End", LWFAnimationClipType.PlayOnce);
			ThrowPoop();
		}

		if(completedAnimation.Equals("Throw1End") || completedAnimation.Equals("Throw2End"))
		{
			// Holds the clip on frame 111, then recycles and tells the destroy delegate the weapon
			// is gone.
			lwfSprite.SetAnimationFrame(111);
			lwfSprite.Stop();
			this.GetComponent<RecycleObject>().Recycle(0);
			OnRecycle();
			if(destroyWeaponDelegate != null)
			{
				destroyWeaponDelegate(this);
			}
		}
	}

	private void ThrowPoop()
	{
		if(idleSound != null)
		{
			idleSound.Stop();
			// Destroy here removes only the AudioSource component.
			Destroy(idleSound);
		}
		
		Vector3 throwPos = isOnTop? topThrowTransform.position : sideThrowTransform.position;
		GameObject poopAmmo = Instantiate(projectilePrefab, throwPos, Quaternion.identity) as GameObject;
		poopAmmo.SetActive(true);
		if(poopAmmo != null)
		{
			WeaponScript poopWeapon = poopAmmo.GetComponent<WeaponScript>();
			poopWeapon.InitWeapon(weaponLevel);
			Rigidbody rb = poopAmmo.GetComponent<Rigidbody>();
			
			// With VelocityChange on a unit direction, the projectile gets a speed of exactly
			// projectileLaunchForce (20 by default) toward the head, whatever its mass.
			Vector3 dirVec = (Singleton<BossController>.instance.GetLocalBoss().head.transform.position - throwPos).normalized;
			rb.AddForce(dirVec * projectileLaunchForce, ForceMode.VelocityChange);

			AudioController.instance.PlaySound(SoundEnum.MonkeyScream, gameObject);		
		}
	}
}

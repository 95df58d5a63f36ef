/*
 * Holds a captured boss behind glass that must be broken to free it. ShowBoss copies the boss
 * sheet into the LWF texture and starts ShowBossEnum, which slides the glass and then the boss
 * into place before setting showBoss. That flag gates the bobbing, collision damage and tap
 * counting. Losing half its health or enough taps drops the glass into physics, and reaching zero
 * health calls DestroyGlass to release the boss and reset the container.
 */
using UnityEngine;
using System.Collections;

public class GlassContainerScript : MonoBehaviour {
	public GameObject bossGO;

	public BossLWFSprite lwf;

	public GameObject glassGO;
	public GameObject overlay;

	public bool flipped = false;

	public int maxHitPoints = 500;
	private int currentHitPoints = 0;

	public bool showBoss { get; private set; }

	public int totalCount = 5;
	private int currentCount = 0;

	private bool isOnWall = true;

	public float bossCycleTime = 1f;
	public float bossAmp = 0.3f;

	private float sinPos = 0f;

	private Rigidbody rig;
	private BoxCollider box;

	private Vector3 locBossOriginOut;
	private Vector3 locBossOriginIn;

	private Vector3 locGlassOriginOut;
	private Vector3 locGlassOriginIn;

	TouchableObject toucher;

	BossScript boss;

	private MeshRenderer lwfRenderer;

	private void Start() {
		showBoss = false;

		toucher = GetComponent<TouchableObject>();
		if (toucher) {
			toucher.touchEventDelegate += Touched;
		}

		locBossOriginOut = bossGO.transform.localPosition;
		locBossOriginIn = locBossOriginOut;
		// The inner positions are fixed local x values (0.2 for the boss, 5 for the glass) that
		// keep the starting y and z. When flipped, they become -0.2 and -5.
		locBossOriginIn.x = 0.2f;
		if (flipped) {
			locBossOriginIn.x *= -1;
		}

		locGlassOriginOut = transform.localPosition;
		locGlassOriginIn = locGlassOriginOut;
		locGlassOriginIn.x = 5f;
		if (flipped) {
			locGlassOriginIn.x *= -1;
		}

		currentHitPoints = maxHitPoints;

		rig = GetComponent<Rigidbody>();
		box = GetComponent<BoxCollider>();
		Invoke("DelayStart", 1f);
	}

	private void DelayStart() {
		if (lwf != null) {
			lwf.Initialize();
		}
	}

	private void Update() {
		if (showBoss) {
			sinPos += Time.deltaTime / bossCycleTime;
			if (sinPos > 1f) {
				sinPos -= 1f;
			}
			
			float sinVal = Mathf.Sin(Mathf.Deg2Rad * (sinPos * 360));
			
			Vector3 locPos = bossGO.transform.localPosition;
			// With the defaults, the boss x swings from -0.1 to 0.5 around the 0.2 offset, for
			// example 0.5 at a quarter cycle. When flipped, the centre moves to -0.2 but the sine
			// keeps its sign.
			locPos.x = bossAmp * sinVal;
			
			if (flipped) {
				locPos.x -= 0.2f;
			} else {
				locPos.x += 0.2f;
			}
			
			bossGO.transform.localPosition = locPos;
		}
	}
	
	public void OnCollisionEnter(Collision iCollision) {
		if (showBoss) {
			WeaponScript weapon = iCollision.collider.GetComponent<WeaponScript>();
			if (weapon != null) {
				// Damage is read from the weapon's damage array at its current level and truncated
				// to an int.
				currentHitPoints -= (int)weapon.damage[(int)weapon.weaponLevel];
				if (currentHitPoints <= 0) {
					DestroyGlass();
				} else {
					UpdateGlass();
				}
			}

			if (iCollision.collider.tag == GHConst.TAG_WALL) {
				if (iCollision.relativeVelocity.magnitude > 10f) {
					currentHitPoints -= 10;
					if (currentHitPoints <= 0) {
						DestroyGlass();
					} else {
						UpdateGlass();
					}
				}
			}
		}
	}
	
	public void ShowBoss(BossScript iBoss) {
		boss = iBoss;

		if (lwfRenderer == null) {
			lwfRenderer = lwf.GetComponentInChildren<MeshRenderer>();
		}

		// The generated sheet's pixels overwrite the existing LWF texture in place. SetPixels
		// needs the array to match that texture's size.
		Texture2D source = lwfRenderer.material.mainTexture as Texture2D;
		Texture2D finished = Singleton<BossController>.instance.CreateSheet(boss.currentBossInfo, BossSizeLWF.Small) as Texture2D;
		
		Color[] pixels = finished.GetPixels();
		
		source.SetPixels(pixels);
		source.Apply();

		StartCoroutine("ShowBossEnum");	
	}

	private IEnumerator ShowBossEnum() {
		if (box != null) {
			box.enabled = true;
		}

		GHTool.MoveTo(gameObject, locGlassOriginIn, 3f, 0f, EZAnimation.EASING_TYPE.QuadraticOut);
		yield return new WaitForSeconds(3f);

		GHTool.MoveTo(bossGO, locBossOriginIn, 1f, 0f, EZAnimation.EASING_TYPE.SinusoidalOut);
		yield return new WaitForSeconds(1f);
		
		showBoss = true;

		Vector3 newPos = transform.localPosition;
		// Negating local z after the slide-in moves the glass to the opposite depth. DestroyGlass
		// restores the original z when it resets to the out position.
		newPos.z *= -1f;
		transform.localPosition = newPos;
	}
	
	private void UpdateGlass() {
		float percent = (float)currentHitPoints / maxHitPoints;

		// For example, 200 of 500 HP gives 0.4, which drops the glass and shows Crack2. Hits that
		// leave zero or less health go to DestroyGlass instead of here.
		if (percent < 0.5f) {
			DropGlass();
		}

		if (percent > 0.9f) {
			GHTool.ChangeSprite(glassGO, "Stage18_Glass");
		} else if (percent > 0.6f) {
			GHTool.ChangeSprite(glassGO, "Stage18_Glass_Crack1");
		} else if (percent > 0.3f) {
			GHTool.ChangeSprite(glassGO, "Stage18_Glass_Crack2");
		} else if (percent > 0.0f) {
			GHTool.ChangeSprite(glassGO, "Stage18_Glass_Crack3");
		}
	}

	private void DropGlass() {
		if (rig != null) {
			rig.isKinematic = false;
		}

		isOnWall = false;

		overlay.SetActive(false);
	}

	private void DestroyGlass() {
		if (boss != null) {
			boss.Unpin(true);

			Vector3 locBoss = gameObject.transform.position;

			Singleton<BossController>.instance.ResetBoss(boss, locBoss);

			boss.gameObject.transform.position = locBoss;

			boss.ShowBoss();
		}

		boss = null;

		if (rig != null) {
			rig.isKinematic = true;
		}

		if (box != null) {
			box.enabled = true;
		}

		gameObject.transform.localPosition = locGlassOriginOut;
		gameObject.transform.localRotation = Quaternion.identity;
		
		bossGO.transform.localPosition = locBossOriginOut;

	
		// Health is refilled before UpdateGlass, so the percent is 1 and the intact sprite
		// returns.
		currentHitPoints = maxHitPoints;

		UpdateGlass();

		showBoss = false;

		isOnWall = true;
		
		overlay.SetActive(true);
	}

	public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition) {
		if (iTouchType == TouchType.Began) {
			if (isOnWall) {
				if (showBoss) {
					currentCount++;
					// Taps count only while the glass hangs on the wall with a boss inside, and
					// the totalCount-th tap drops it. The count carries over between captures
					// unless it reaches the limit.
					if (currentCount >= totalCount) {
						DropGlass();
						currentCount = 0;
					}
				}
			}
		}
	}
}

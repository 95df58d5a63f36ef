using UnityEngine;

/// <summary>
/// Light bulb that lights up (isPoweredUp) after enough hits on the boss and stays lit until
/// poweredUpTime runs out. A lit bulb kept in a rain cloud makes a rainbow (CloudWeaponScript).
/// </summary>
public class LightbulbWeaponScript : WeaponScript
{
	/// <summary>
	/// Hits on the boss needed to light up, per level.
	/// </summary>
	public int[] hitsToPowerUp = new int[] { 3, 2 };
	public float poweredUpTime = 8f;
	public GameObject poweredUpGlow;
	public AudioClip powerUpSound;

	public bool isPoweredUp { get; private set; }

	private int hitsLeft;
	private float poweredUpTimer;

	public override void InitWeapon(int weaponLevel)
	{
		base.InitWeapon(weaponLevel);
		SetPoweredUp(false);
	}

	protected override void Update()
	{
		base.Update();

		if (isPoweredUp)
		{
			poweredUpTimer -= Time.deltaTime;
			if (poweredUpTimer <= 0f)
			{
				SetPoweredUp(false);
			}
		}
	}

	protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
	{
		bool didAttack = base.AttackBoss(bodyPart, position);
		if (didAttack && !isPoweredUp)
		{
			hitsLeft--;
			if (hitsLeft <= 0)
			{
				SetPoweredUp(true);
				if (powerUpSound != null)
				{
					AudioController.instance.PlayWeaponSound(powerUpSound, transform.position);
				}
			}
		}
		return didAttack;
	}

	protected override void OnRecycle()
	{
		base.OnRecycle();
		SetPoweredUp(false);
	}

	private void SetPoweredUp(bool poweredUp)
	{
		isPoweredUp = poweredUp;
		poweredUpTimer = poweredUp ? poweredUpTime : 0f;
		if (!poweredUp)
		{
			hitsLeft = Mathf.Max(1, GetHitsToPowerUp());
		}
		if (poweredUpGlow != null)
		{
			poweredUpGlow.SetActive(poweredUp);
		}
	}

	private int GetHitsToPowerUp()
	{
		if (hitsToPowerUp == null || hitsToPowerUp.Length == 0)
		{
			return 1;
		}
		return hitsToPowerUp[GetLevelIndex(weaponLevel, hitsToPowerUp.Length)];
	}
}

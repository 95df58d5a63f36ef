/*
 * A firework projectile that tells its manager whether it climbed past the top of the view, and
 * colors its explosion from a palette. Update reports a crossing at most once per use, and
 * DestroyWeapon reports a miss when no crossing was seen. OnRecycle clears the flag so a pooled
 * firework starts fresh.
 */
using UnityEngine;

public class FireworksWeaponScript : WeaponScript
{
    public Color[]  fireworksColors;
    public int      baseColours;
    private float   screenHeight;
    private float   screenWidth;
    private bool    passedThreshold;
    private FireworksWeaponManagerScript fireworksManager;
    public ParticleSystem ps;

    private static int      LAYER_ONLYCOLLIDEBOSSWALL  = 11;
    private static int      LAYER_ONLYCOLLIDEBOSS      = 12;


    // Use this for initialization
    void Start()
    {
        screenHeight = Camera.main.orthographicSize;
        // Both values are half extents of the view; Update compares them to world coordinates, so
        // they match the screen edges when the camera is centered on the origin.
        screenWidth = Camera.main.aspect * screenHeight;
    }

	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();

        if (passedThreshold == false && passedThreshold == false )
        {
            // The flag is set on the first frame above the top edge even when no report follows.
            // Only a rocket inside the horizontal range and still rising adds to the streak; a
            // crossing elsewhere neither adds to nor clears it.
            if (transform.position.y > screenHeight)
            {
                passedThreshold = true;

                if (transform.position.x < screenWidth && transform.position.x > -screenWidth)
                {
                    if (GetComponent<Rigidbody>().velocity.y > 0)
                    {
                        if (fireworksManager != null)
                        {
                            fireworksManager.SetPassedCeiling(true);
                        }
                    }
                }
            }
        }

    }

    public override void DestroyWeapon()
    {
        // A firework destroyed without ever crossing breaks the manager's streak.
        if (passedThreshold == false && fireworksManager != null)
        {
            fireworksManager.SetPassedCeiling(false);
        }
        base.DestroyWeapon();
    }

    public void SetManager(FireworksWeaponManagerScript manager)
    {
        fireworksManager = manager;
    }

	public override void InitWeapon (int weaponLevel)
	{
		base.InitWeapon (weaponLevel);

		
	}

    

    private void SetCollideWall( )
    {
        gameObject.layer = LAYER_ONLYCOLLIDEBOSSWALL;
    }

	protected override void OnRecycle() 
	{
		base.OnRecycle ();
		// Restores the layer and the crossing flag for reuse from the pool.
		gameObject.layer = LAYER_ONLYCOLLIDEBOSS;
        passedThreshold = false;
	}
	

    /// <summary>
    /// Does the explosion.
    /// </summary>
    /// <returns>The explosion.</returns>
    /// <param name="iExplosionPrefab">I explosion prefab.</param>
    /// <param name="iForce">I force.</param>
    /// <param name="iTorque">I torque.</param>
    /// <param name="iRadius">I radius.</param>
    /// <param name="iUpwardMult">I upward mult.</param>
    /// <param name="iPosition">I position.</param>
    /// <param name="damagesBoss">If set to <c>true</c> damages boss.</param>
    /// <param name="iForceMode">I force mode.</param>
    public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
    {
        int limitedColours;
        // The trail is detached and stops looping, so it can finish after the rocket is gone.
        ps.loop = false;
        ps.transform.parent = null;

        limitedColours = fireworksColors.Length;

        // At level 0 only the first baseColours entries are used; Random.Range with ints excludes
        // its upper bound, so 8 colours with baseColours 3 pick indices 0 to 2.
        if(weaponLevel == 0 && baseColours < limitedColours)  // during the tutorial restrict the colours
        { // must satisfy both 
            limitedColours = baseColours;   //   normally the base colours will be the entire palette
        }

        Color randomColor1 = fireworksColors[Random.Range(0, limitedColours)];
        Color randomColor2 = fireworksColors[Random.Range(0, limitedColours)];

        GameObject    explosionObj = base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, iForceMode);

        if (explosionObj != null)
        {
            ParticleSystem[] particles= explosionObj.GetComponentsInChildren<ParticleSystem>();
            if(particles != null)
            {
                for(int i=0; i<particles.Length; i++)
                {
                    if(particles[i] != null)
                    {
                        // The second particle system found gets the first colour, and every other
                        // one gets the second.
                        if(i==1)
                        {
                            particles[i].startColor = randomColor1;
                        }
                        else
                        {
                            particles[i].startColor = randomColor2;
                        }
                    }
                }
            }
        }

        return explosionObj;

    }
}

/*
 * Fires at the boss closest to the weapon on a fixed timer. InitWeapon picks that boss and faces
 * it, or destroys the weapon if there is none. Update counts a timer down from startDelay, then
 * fires every damageCooldown seconds. Each shot plays the muzzle effects and sound and adds
 * kickback torque. The shot damages the boss only when its body lies within damageConeAngle of the
 * muzzle's aim.
 */
using UnityEngine;

public class ToySoldierWeaponScript : WeaponScript
{
    public float damageConeAngle = 60f;
    public float damageCooldown = 0.5f;
    public float bulletForce = 1000f;
    public float kickback = 1000f;
    public float startDelay = 2f;
	public Transform muzzleTransform;
	public ParticleSystem muzzleFirePS;
    public AudioClip fireSound;

    BossScript targetBoss;
    float damageTimer;
    Rigidbody rigidbody;
    Vector3 lookVector;
    Vector3 targetVector;

    protected override void Awake()
    {
        base.Awake();

        // The first shot waits startDelay seconds; after that Update reloads the timer with
        // damageCooldown.
        damageTimer = startDelay;
    }

    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);

        rigidbody = GetComponent<Rigidbody>();

        targetBoss = BossController.instance.GetClosestBoss(transform.position);
        
        if (targetBoss != null)
        {
            // A boss head at a lower x means it is to the left, so the weapon turns 180 degrees
            // about Y to face it.
            if (targetBoss.head.transform.position.x < transform.position.x)
            {
                transform.rotation = Quaternion.Euler(0, 180f, 0);
            }
        }
        else
        {
            DestroyWeapon();
        }
    }

    protected override void Update()
    {
        base.Update();

        damageTimer -= Time.deltaTime;
        if (damageTimer <= 0)
        {
            damageTimer = damageCooldown;
			muzzleFirePS.Play();
            AudioController.instance.PlayWeaponSound(fireSound, muzzleTransform.position, 1f);

			lookVector = muzzleTransform.forward;
			// Zeroing z on both vectors measures the angle in the XY plane only. For example, with
			// a 60 degree cone, a body 45 degrees off aim is hit and one 70 degrees off is missed.
			lookVector.z = 0;
            targetVector = targetBoss.body.transform.position - muzzleTransform.position;
            targetVector.z = 0;

            if (Vector3.Angle(lookVector, targetVector) <= damageConeAngle)
            {
                BodyPart randomPart = targetBoss.RandomBodyPart;

                AttackBoss(randomPart, randomPart.transform.position);
                // The bullet hole lands up to 0.5 units off the part's position, both left-right
                // and up-down.
                randomPart.AddBulletHole(randomPart.transform.position + (Vector3.left * Random.Range(-0.5f, 0.5f)) +
                                                (Vector3.up * Random.Range(-0.5f, 0.5f)));
                randomPart.rigidbody.AddForce(lookVector.normalized * bulletForce);
            }

            // Kickback is applied on every shot, whether it hits or misses.
            rigidbody.AddTorque( transform.forward * kickback );
        }
    }
}

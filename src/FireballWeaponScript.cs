/*
 * Drives a bouncing fireball that starts with a random burst of velocity and keeps a left or right
 * heading that the side walls set. Top and bottom walls push it down or up, and boss body parts
 * take damage until its hit allowance runs out. Every collision ends with a sideways impulse in
 * the current heading.
 */
using UnityEngine;

public class FireballWeaponScript : WeaponScript
{
    private Rigidbody rigidBody;
    private bool thrown = false;
    private bool moveRight = true;
	public int canAttackBossXTimes = 0;
	private Vector3 negateX = new Vector3(0,1,1);

    // Use this for initialization
    void Start ( )
    {
        rigidBody = this.GetComponent<Rigidbody> ( );
        rigidBody.velocity = UnityEngine.Random.insideUnitCircle * 20;
        // insideUnitCircle gives up to 20 units in x and y; about three times in four an extra 30
        // upward is added.
        rigidBody.velocity += UnityEngine.Random.value > 0.25f ? Vector3.up * 30 : Vector3.zero;
    }

    public override void InitWeapon (int weaponLevel)
    {
        base.InitWeapon (weaponLevel);

        moveRight = Random.value > 0.5f;
    }

	public ParticleSystem ps;
	public void Throw()
    {
        thrown = true;
    }

    void OnCollisionEnter ( Collision collision )
	{
		Collider other = collision.collider;

        if ( other.tag.Equals ( GHConst.TAG_WALL ) )
        {
            WallScript wallScript = other.GetComponent<WallScript> ( );

           
            if ( wallScript.wallId == WallID.Bottom || wallScript.wallId == WallID.Top )
            {
                BounceFireball ( wallScript.wallId );
            }
            else if ( wallScript.wallId == WallID.Left )
            {
                if (!moveRight)
                {
                    moveRight = true;
                }
            }
            else if ( wallScript.wallId == WallID.Right )
            {
                if (moveRight)
                {
                    moveRight = false;
                }
            }
            
        }

        if ( other.tag.Equals ( GHConst.TAG_BODY_PART ) )
		{
      
			BounceFireball(WallID.Bottom);
			// A boss hit always bounces upward and reverses the heading; the weapon is destroyed
			// when the counter reaches exactly zero, e.g. a value of 3 ends it on the third hit.
			moveRight = !moveRight;

            AttackBoss ( other.GetComponent<BodyPart> ( ), transform.position);
			canAttackBossXTimes--;

			if (canAttackBossXTimes==0)
			{
				DestroyWeapon();
			}
        }

        rigidBody.AddForce(moveRight ? Vector3.right * 5 : Vector3.left * 5, ForceMode.Impulse);
    }

    public override void DestroyWeapon()
    {
		// Detaching the particle system and stopping its loop lets the trail fade on its own 3
		// second timer after the fireball is gone.
		ps.transform.parent = null;
		ps.loop = false;
		ps.GetComponent<destroyThisTimed>().destroyTime = 3;
        base.DestroyWeapon();

    }


    private void BounceFireball ( WallID wallID )
    {
		
        // A bottom wall pushes up with 450 to 500; any other wall pushes down with 250.
        rigidBody.AddForce ( wallID == WallID.Bottom ? Vector3.up * Random.Range(450f,500f): Vector3.down * 250 , ForceMode.Force);
        
		this.transform.position += Vector3.right * Time.deltaTime*5 * (moveRight? 1:-1);

    }
}

/*
 * Moves a laser shot down at a fixed speed with a random sideways drift and a random colour. On
 * its first trigger contact it damages the boss if it hit a body part, spawns an explosion in its
 * colour and destroys itself.
 */
using System;
using UnityEngine;

public class LaserScript : MonoBehaviour
{

	Vector3 movement = new Vector3(0f, -17f, 0f);
	Vector3 position = new Vector3(0f, 0f, 0f);
	Color laserColour = Color.white;

	bool move = true;

	public GameObject explosionPS;

	// Use this for initialization
	void Start()
	{
		position = transform.position;
		// z is zeroed here, so the first Update snaps the shot onto the z = 0 plane.
		position.z = 0;

        laserColour = new Color(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f));;
        // y stays at -17 and x falls between -13 and 7, so every shot falls, and more of them lean
        // left than right.
        movement.x = UnityEngine.Random.Range(-13f, 7f);

		LineRenderer laser = GetComponent<LineRenderer>();
		// The line's second point is the unit direction of travel, so the drawn beam points along
		// its motion.
		laser.SetPosition(1, movement.normalized);
        laser.SetColors(laserColour, laserColour);
	}

	// Update is called once per frame
	void Update()
	{
		if(move)
		{
			position += (movement * Time.deltaTime);
			transform.position = position;
		}
	}

	void OnTriggerEnter( Collider collision )
	{
		if(collision.CompareTag(GHConst.TAG_BODY_PART) && move)
    	{
            BodyPart bodyPart = collision.gameObject.GetComponent<BodyPart>();
            // A body-part collider without a BodyPart component still ends the shot but deals no
            // damage.
            if( bodyPart != null )
                bodyPart.bossScript.AttackBoss(15.0f, 0.0f, WoundID.Burn, WeaponID.StageWeapon, bodyPart, BossActionStateID.Ouch);
    	}
    	else if(collision.CompareTag(GHConst.TAG_WALL) && move)
    	{
    	}

        // Any trigger contact, not only body parts or walls, reaches this point and ends the shot.
        GameObject expPS = Instantiate( explosionPS, transform.position, Quaternion.identity ) as GameObject;
        if( expPS != null )
            expPS.GetComponent<ParticleSystem>().startColor = laserColour;

		Destroy(this.gameObject);
	}
}

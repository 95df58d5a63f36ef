/*
 * A projectile that points along its velocity every frame and becomes more likely to explode with
 * each surviving bounce. The chance starts at 0.4 and rises by explodeChance per surviving hit,
 * and OnRecycle resets it.
 */
using UnityEngine;

public class GDaddyWeaponScript : GunWeaponScript {
    private Rigidbody rigidBody;
    public float explode = 0.4f;
    public float explodeChance = 0.25f;

	protected override void Awake () {
        rigidBody = GetComponent<Rigidbody>();
        base.Awake();

	}
    protected override void OnRecycle()
    {
        explode = 0.4f;
        base.OnRecycle();
    }

	protected override void Update () {
        Quaternion rotation = Quaternion.LookRotation(rigidBody.velocity, Vector3.back);
        // Zeroing x and y keeps only a turn about z, with Vector3.back as the up hint.
        rotation.x = 0;
        rotation.y = 0;
        this.transform.rotation= rotation;
		
        base.Update();
 	}
    protected override void OnCollisionEnter(Collision collision)
    {
        // With the defaults the odds run 0.4, 0.65, 0.9 and then at least 1. A hit that survives
        // shows the wall effect whatever it struck.
        if (Random.value < explode)
        {
            DoExplosion();
        }
        else
        {
            explode += explodeChance;
            Instantiate(explosionPSOnWallPrefab[0], collision.contacts[0].point, Quaternion.identity);
            AudioController.instance.PlaySound(collideWallSounds, collision.contacts[0].point);
        }
    }

  
}

/*
 * A disc that bounces at a fixed speed for its level, reflecting off each contact with a random
 * angle spread, and always faces along its velocity.
 */
using UnityEngine;
public class GlowingDiscWeaponScript : WeaponScript {
    public float[] discSpeed;
    public float reflectAngleVariance = 20;
    public tk2dSprite sprite;
    public TrailRenderer trail;
    Rigidbody thisRigidbody;
    Vector3 velocity;
	
    protected override void Awake(){
        base.Awake();
        thisRigidbody = GetComponent<Rigidbody>();
    }
    protected override void Update()
    {
        base.Update();
        Quaternion rotation = Quaternion.LookRotation(thisRigidbody.velocity, Vector3.back);
        rotation.x = 0;
        rotation.y = 0;
        this.transform.rotation = rotation;
    }

    public override GameObject DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition, bool damagesBoss, ForceMode iForceMode)
    {
        // The passed prefab is ignored in favour of the level's boss explosion prefab, and the
        // force mode is always ForceMode.Force.
        iExplosionPrefab = explosionPSOnBossPrefab[weaponLevel];
        return base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition, damagesBoss, ForceMode.Force);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        // The negated relative velocity is the incoming direction, reflected about the contact
        // normal. For example, moving (1,-1) into a floor with normal (0,1) gives (1,1), which is
        // normalized and scaled to discSpeed.
        velocity = Vector3.Reflect(collision.relativeVelocity*-1, collision.contacts[0].normal).normalized*discSpeed[weaponLevel];
        // Adds a random turn about z within ±reflectAngleVariance degrees (±20 by default).
        velocity = Quaternion.Euler(0, 0, Random.Range(-reflectAngleVariance, reflectAngleVariance))*velocity; 
        base.OnCollisionEnter(collision);
        // Applied after the base handling so the disc leaves the contact with the computed
        // velocity.
        thisRigidbody.velocity = velocity;
    }
    // Reapplying the velocity so it is stable.
    void OnCollisionExit()
    {
        thisRigidbody.velocity = velocity;
    }
}

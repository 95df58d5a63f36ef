/*
 * Arrow that, two seconds after hitting a boss or a wall, explodes with ten times the base
 * explosion force and then destroys itself.
 */
using UnityEngine;

public class Crossbow2WeaponScript : ProjectileWeaponScript {
    public GameObject boomPS;
    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position) {
        bool hasAttacked = base.AttackBoss(bodyPart, position);
        // Each hit queues its own Boom through Invoke.
        Invoke("Boom", 2f);
        return hasAttacked;
    }

    protected override bool CollideWall(Collider wall, Vector3 position) {
        bool hitWall = base.CollideWall(wall, position);
        Invoke("Boom", 2f);
        return hitWall;
    }

    void Boom() {
        DoExplosion(boomPS, explosionForce * 10f, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, true, explosionForceMode);
        DestroyWeapon();
    }
}

/*
 * A throwing star that spins a full turn every 0.25 s from initialisation until it hits the boss
 * or a wall, at which point the tween is cancelled.
 */
using UnityEngine;

public class NinjaStarWeaponScript : ProjectileWeaponScript 
{
    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon (weaponLevel);

        LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 360, .25f).setLoopClamp();
    }

    protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
    {
        var retVal = base.AttackBoss (bodyPart, position);
        // The tween is cancelled whatever base returns.
        LeanTween.cancel(gameObject);
        
        return retVal;
    }

    protected override bool CollideWall (Collider wall, Vector3 position)
    {
        var retVal = base.CollideWall (wall, position);
        LeanTween.cancel(gameObject);
        
        return retVal;
    }
}

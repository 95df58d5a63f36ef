/*
 * Slides the fuse to local y -0.6 over explosionTime, so it reaches its burnt position as the
 * grenade timer fires.
 */
using UnityEngine;

public class FuseBombWeaponScript : GrenadeWeaponScript {
    public GameObject fuse;
    private readonly float fuseBurntY = -0.6f;
    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);
        LeanTween.moveLocalY(fuse, fuseBurntY, explosionTime);
    }
}

/*
 * Each popped shell starts a loader animation with a cycle sound, then the base gun manager
 * handles the shot.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GDaddyWeaponManager : GunWeaponManager {
    public tk2dSprite loaderSprite;
    public AudioClip cycleSound;

    public override GameObject PopBulletShell()
    {
        // The cycle runs for half the level's auto-fire cooldown, in two halves. For example, a
        // cooldown of 0.4 gives 0.2, so the sound and the first flip come at 0.1 s and the second
        // flip comes 0.1 s later.
        StartCoroutine(AnimateBullets(coolDownAutoFire[weaponLevel]/2));
        return base.PopBulletShell();
    }

    private IEnumerator AnimateBullets(float shotTime)
    {
        yield return new WaitForSeconds(shotTime/2);
        if (cycleSound != null)
        {
            AudioController.instance.PlaySound(cycleSound, transform.position, 1);
        }
        loaderSprite.scale = new Vector3(-1, 1, 1);
        yield return new WaitForSeconds(shotTime/2);
        loaderSprite.scale = new Vector3(-1, -1, 1);
    }
}

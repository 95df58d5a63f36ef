/*
 * Animates the minigun's bullet belt. Each shot swaps between two belt objects for half the
 * level's auto-fire cooldown. Reload hides both belts until the reload sound shows the first one
 * again.
 */
using UnityEngine;
using System.Collections;

public class MinigunWeaponManager : ChainGunWeaponManager
{    
    public GameObject bullets1;
    public GameObject bullets2;

    public override GameObject PopBulletShell ()
    {
        if(ammoLeft > 0)
        {
            // Runs only when ammo remains, so an empty gun keeps its belt still.
            StartCoroutine(AnimateBullets(coolDownAutoFire[weaponLevel] / 2f));
        }

        return base.PopBulletShell ();
    }

    IEnumerator AnimateBullets(float shotTime)
    {
        bullets1.SetActive(false);            
        bullets2.SetActive(true);
        yield return new WaitForSeconds(shotTime);
        bullets1.SetActive(true);            
        bullets2.SetActive(false);            
    }

    public override void ReloadWeapon ()
    {
        bullets1.SetActive(false);
        bullets2.SetActive(false);

        base.ReloadWeapon ();
    }

    protected override void PlayReloadSound ()
    {
        bullets1.SetActive(true);
        bullets2.SetActive(false);

        base.PlayReloadSound ();
    }
}

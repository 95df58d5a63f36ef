/*
 * A P90 whose two magazine sprites are clipped to show the remaining rounds. Each shot shrinks one
 * of them, and reload shows both full.
 */
using UnityEngine;

public class P90WeaponManager : GunWeaponManager
{
    public tk2dClippedSprite magUpper;
    public tk2dClippedSprite magLower;
    public int bulletCountUpper;
    public int bulletCountLower;

    protected override void Awake ()
    {
        // Both levels get the combined capacity, set before base.Awake runs.
        ammoCount = new int[]{ bulletCountLower + bulletCountUpper, bulletCountLower + bulletCountUpper };
        base.Awake ();
    }

    public override GameObject PopBulletShell ()
    {
        int bulletsShotThisMag = ammoLeft;
        // Even ammo counts update the lower sprite and odd counts the upper one, each using half
        // the count. For example, 10 rounds left with 20 lower rounds clips the lower sprite to
        // 5/20 = 0.25 width.
        if(bulletsShotThisMag % 2 == 0)
        {
            bulletsShotThisMag /= 2;
            var clipPercent = (float)bulletsShotThisMag / (float)bulletCountLower;
            magLower.ClipRect = new Rect(0, 0, clipPercent, 1);
        }
        else
        {
            bulletsShotThisMag /= 2;
            var clipPercent = (float)bulletsShotThisMag / (float)bulletCountUpper;
            magUpper.ClipRect = new Rect(0, 0, clipPercent, 1);
        }

        return base.PopBulletShell ();
    }

    protected override void PlayReloadSound ()
    {
        base.PlayReloadSound ();
        // Both sprites return to full width after reload.
        magLower.ClipRect = new Rect(0, 0, 1, 1);
        magUpper.ClipRect = new Rect(0, 0, 1, 1);
    }
}

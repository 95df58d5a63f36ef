/*
 * Animates the nail gun by alternating two frame objects on each successful shot.
 */
using UnityEngine;

public class NailGunWeaponManager : GunWeaponManager
{

    public GameObject frame1;
    public GameObject frame2;

    public override void SelectWeapon ()
    {
        base.SelectWeapon ();
        
        frame1.SetActive(true);
        frame2.SetActive(false);
    }
	
    protected override WeaponScript FireGun (Vector3 aimVector, bool isAutoFire)
    {
        WeaponScript result = base.FireGun (aimVector, isAutoFire);
        if(result != null)
        {
            frame1.SetActive(!frame1.activeSelf);
            // Reads frame1 after it has flipped, so exactly one frame shows and the two swap on
            // each shot.
            frame2.SetActive(!frame1.activeSelf);
        }
        else
        {
            // Hides both frames when no shot results.
            frame1.SetActive(false);
            frame2.SetActive(false);
        }
        
        return result;
    }
}

/*
 * Fires from two guns, choosing the left or right muzzle and shell-eject points before delegating
 * the shot to the base FPS gun. The choice made in FireWeapon is stored and then read by
 * FireWeaponAnimation, which plays a recoil coroutine on the gun that fired.
 */
using UnityEngine;
using System.Collections;

public class DuelShotWeaponManager : FPSGunWeaponManager
{
    public Transform muzzleTransformRight;
    public Transform bulletShellPopTransformRight;
	
    public Transform muzzleTransformLeft;
    public Transform bulletShellPopTransformLeft;
    
    public GameObject leftGun;
    public GameObject rightGun;

    private bool lastFiredLeft = false;
    public float horizontalMax = 5;

    protected override void FireWeapon (Vector3 targetPosition, bool isAutoFire)
    {
        bool setLeft = false;
        // Targets right of horizontalMax use the left gun and targets left of -horizontalMax the
        // right gun; between them the guns alternate. With horizontalMax 5, x = 7 picks left, x =
        // -7 right, x = 2 the gun not used last time.
        if(targetPosition.x > horizontalMax)
        {
            setLeft = true;
        }
        else if(targetPosition.x < -horizontalMax)
        {
            setLeft = false;
        }
        else
        {
            setLeft = !lastFiredLeft;
        }
        
        if(setLeft)
        {
            muzzleTransform = muzzleTransformLeft;
            muzzle = muzzleTransformLeft;
            bulletShellPopTransform = bulletShellPopTransformLeft;
        }
        else
        {
            muzzleTransform = muzzleTransformRight;
            muzzle = muzzleTransformRight;
            bulletShellPopTransform = bulletShellPopTransformRight;
        }
        // FireWeaponAnimation reads this to recoil the same gun that was just chosen.
        lastFiredLeft = setLeft;
        
        base.FireWeapon(targetPosition, isAutoFire);
    }
    
    protected override void FireWeaponAnimation()
    {
        if(lastFiredLeft)
        {
            StartCoroutine(RecoilGun(leftGun, 20));
        }
        else
        {
            StartCoroutine(RecoilGun(rightGun, -20));
        }
    }
    
    private IEnumerator RecoilGun(GameObject gun, float maxAngle)
    {
        // Recoil fits inside the auto-fire cooldown: a 0.4 s cooldown gives (0.4 - 0.1)/3 = 0.1.
        float recoilTime = (coolDownAutoFire[weaponLevel] - 0.1f) / 3;
        float recoilTimer = 0;
        Vector3 startPos = gun.transform.localPosition;
        while(recoilTimer < recoilTime)
        {
            gun.transform.localRotation = Quaternion.Euler(recoilTimer / recoilTime * maxAngle * Vector3.forward);
            gun.transform.localPosition = startPos + (recoilTimer / recoilTime * 0.5f * Vector3.up);
            // The timer climbs five times faster than it falls, so with recoilTime 0.1 the kick
            // takes about 0.02 s and the return about 0.1 s, reaching maxAngle and 0.5 units up at
            // the peak.
            recoilTimer += (5 * Time.deltaTime);
            yield return null;
        }
        gun.transform.localRotation = Quaternion.Euler(maxAngle * Vector3.forward);
        while(recoilTimer > 0)
        {
            gun.transform.localRotation = Quaternion.Euler(recoilTimer / recoilTime * maxAngle * Vector3.forward);
            gun.transform.localPosition = startPos + (recoilTimer / recoilTime * 0.5f * Vector3.up);
            recoilTimer -= Time.deltaTime;
            yield return null;
        }
        // Restores the exact rest pose, since the stepped loops can stop short of zero.
        gun.transform.localRotation = Quaternion.identity;
        gun.transform.localPosition = startPos;
    }
}

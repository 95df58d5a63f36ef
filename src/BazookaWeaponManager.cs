/*
 * A bazooka whose visible loaded round appears shortly before each shot is due. The round shows
 * once showBulletTimer, counted down in Update, has reached zero while the touch moves. Firing
 * hides it and restarts the timer, and ending the touch hides it.
 */
using UnityEngine;

public class BazookaWeaponManager : GunWeaponManager
{
    public GameObject bazookaBullet;
    public float bulletAppearTime;
    public Transform smokePSPosition;
    public GameObject smokePS;
    private float showBulletTimer;

    public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
    {
        base.TouchAction(touchedObject, touchIndex, touchType, position);

        if (touchType == TouchType.Began)
        {
            autoFireTimer = coolDownInitialAutoFire;
            // The round shows bulletAppearTime before the first auto shot: with a 1.0 s initial
            // delay and a 0.3 s appear time, it shows after 0.7 s.
            showBulletTimer = coolDownInitialAutoFire - bulletAppearTime;
        }
        else if (touchType == TouchType.Moved)
        {
            if (showBulletTimer <= 0)
            {
                bazookaBullet.SetActive(true);
            }
        }
        else if (touchType == TouchType.Ended)
        {
            bazookaBullet.SetActive(false);
        }
    }

    protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
    {
        bazookaBullet.SetActive(false);
        // Later rounds appear the same lead time before the next auto-fire cooldown ends.
        showBulletTimer = coolDownAutoFire[weaponLevel] - bulletAppearTime;
        if (smokePS != null)
        {
            Vector3 psPosition = smokePSPosition.position;
            psPosition.z = -1;
            // The smoke rotation is built from the aim direction with world back as up, and only
            // its z and w components are kept.
            Quaternion smokeRot = Quaternion.LookRotation(aimVector, Vector3.back);
            smokeRot.x = 0;
            smokeRot.y = 0;
            GameObject ps = Singleton<StageController>.instance.CreateManagedPS(smokePS, psPosition, smokeRot);
        }
        return base.FireGun(aimVector, isAutoFire);
    }

    protected override void Update()
    {
        base.Update();
        if (showBulletTimer > 0)
        {
            showBulletTimer -= Time.deltaTime;
        }
    }
}

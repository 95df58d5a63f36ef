/*
 * A beam gun that keeps one beam object at its muzzle and pulses it on each shot. FireGun creates
 * the beam the first time it is needed, parents it to the muzzle and links it back to this
 * manager. Every shot while ammo remains shows the beam particles, opens the beam's hit window and
 * spends one round. Running dry starts a reload, which hides the beam particles. Ending the touch
 * also hides them, stops the reload sound and destroys the beam, so the next touch builds a new
 * one. Update fades the charge sprites in as the fire delay or the reload runs down.
 */
using UnityEngine;

public class BeamGunWeaponManager : GunWeaponManager
{
    public tk2dSprite chargeLines;
    public tk2dSprite chargeBall;
    public GameObject beamGunPS;
    public GameObject gunTip1;
    public GameObject gunTip2;
    private float tipmoveTime;
    private float tipmoveTimer;
    private BeamGunWeaponScript beamWeapon;
    private AudioSource reloadSound;

    protected override void Update()
    {
        base.Update();
        if (autoFireTimer > 0)
        {
            // Alpha rises from 0 to 1 as the timer runs down: 0.25 s left of a 1.0 s delay gives
            // 0.75.
            float chargePerc = 1f - (autoFireTimer / coolDownInitialAutoFire);
            chargeLines.color = new Color(1, 1, 1, chargePerc);
            chargeBall.color = new Color(1, 1, 1, chargePerc);
            autoFireTimer -= Time.deltaTime;
        }
        else if (ammoReloadTimer > 0)
        {
            float chargePerc = 1f - (ammoReloadTimer / reloadTime[weaponLevel]);
            chargeLines.color = new Color(1, 1, 1, chargePerc);
            chargeBall.color = new Color(1, 1, 1, chargePerc);
        }
        if (beamGunPS.activeSelf)
        {
            // While the beam shows, the two gun tip images swap every tipmoveTime seconds.
            // Subtracting keeps the leftover time, so swaps stay evenly spaced.
            tipmoveTimer += Time.deltaTime;
            if (tipmoveTimer > tipmoveTime)
            {
                tipmoveTimer -= tipmoveTime;
                if (gunTip1.activeSelf)
                {
                    gunTip1.SetActive(false);
                    gunTip2.SetActive(true);
                }
                else
                {
                    gunTip1.SetActive(true);
                    gunTip2.SetActive(false);
                }
            }
        }
    }

    public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
    {
        base.TouchAction(touchedObject, touchIndex, touchType, position);
        if (touchType == TouchType.Began)
        {
            // The handle is kept so the sound can be stopped when the touch ends.
            reloadSound = AudioController.instance.PlaySound(clipReloadSound, transform.position);
        }
        else if (touchType == TouchType.Ended)
        {
            beamGunPS.SetActive(false);
            if (reloadSound != null)
            {
                reloadSound.Stop();
            }
            if (beamWeapon != null)
            {
                Destroy(beamWeapon.gameObject);
            }
        }
    }

    protected override void PlayReloadSound()
    {
        reloadSound = AudioController.instance.PlaySound(clipReloadSound, transform.position);
    }

    protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
    {
        // True when a beam object is available for this shot, whether made now or kept from
        // earlier.
        bool beamExisted = false;
        if (beamWeapon == null)
        {
            Vector3 pos = muzzleTransform.position;
            pos.z = -0.5f;
            WeaponScript weaponScript = CreateWeapon(pos, transform.rotation);
            if (weaponScript != null)
            {
                // Parenting to the muzzle keeps the beam at the gun as it moves and turns.
                weaponScript.transform.parent = muzzleTransform;
                weaponScript.transform.localScale = Vector3.one;
                beamWeapon = weaponScript.GetComponent<BeamGunWeaponScript>();
                if (beamWeapon != null)
                {
                    beamExisted = true;
                    beamWeapon.SetManager(this);
                }
            }
        }
        else
        {
            beamExisted = true;
        }
        if (beamExisted)
        {
            if (ammoLeft > 0)
            {
                beamGunPS.SetActive(true);
                beamWeapon.FireBeamGun();
                ammoLeft--;
            }
            // A reload starts only once ammo is gone and no reload is already counting down.
            if (ammoLeft <= 0 && ammoReloadTimer <= 0)
            {
                ReloadWeapon();
            }
        }
        // Null if the beam could not be created.
        return beamWeapon;
    }

    public override void ReloadWeapon()
    {
        base.ReloadWeapon();
        beamGunPS.SetActive(false);
    }
}

/*
 * A gun placed where the player touches, aimed at the nearest boss, and fired by holding (auto
 * fire) or by releasing (single fire). When the last round fires while the finger is still down,
 * there is a chance of a charge shot instead: a coroutine builds up particles and a rising sound,
 * then launches a separate prefab if the touch is still held. lastTouchedPosition links the two
 * paths. TouchAction updates it and resets it to 999 on release, and DoChargeShot reads it both to
 * aim and to check that the finger is still down. Every path that spends the last round starts a
 * reload.
 */
using System.Collections;
using UnityEngine;

public class BitGunWeaponManager : GunWeaponManager
{
    public GameObject chargeShotPrefab;
    public GameObject muzzleFlash;
    public AudioSource chargingSound;
    public ParticleSystem charging1;
    public ParticleSystem charging2;
    /// <summary>
    /// 999 on every axis marks that no touch is held.
    /// </summary>
    private Vector3 lastTouchedPosition = 999f * Vector3.one;

    protected override void Awake()
    {
        base.Awake();
        muzzleFlash.SetActive(false);
    }

    public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position)
    {
        bool fired = false;
        bool isAutoFire = false;
        if (touchType == TouchType.Began)
        {
            Vector3 newPos = position;
            newPos.z = 0;
            Vector3 forward = Vector3.zero;
            BossScript closestBossScript = Singleton<BossController>.instance.GetClosestBoss(newPos);
            if (closestBossScript != null)
            {
                // Direction from the touch to the nearest boss head, flattened. With no boss, it
                // stays zero and the gun sits on the touch point.
                forward = (closestBossScript.head.transform.position - newPos).normalized;
                forward.z = 0;
            }
            newPos.z = weaponInFrontOfBoss ? -0.5f : 0.1f;
            transform.position = newPos + forward * touchDistanceOffset;
            RotateLauncher(forward);
            if (closestBossScript != null)
            {
                // flipScale is 1 when the boss head is right of the gun and -1 otherwise. The gun,
                // both charging effects and the charging sound object are mirrored to match.
                flipScale = closestBossScript.head.transform.position.x > transform.position.x ? 1 : -1;
                Vector3 localScale = transform.localScale;
                localScale.x = flipScale * Mathf.Abs(localScale.x);
                transform.localScale = localScale;
                charging1.transform.localPosition = new Vector3(-flipScale * Mathf.Abs(charging1.transform.localPosition.x), charging1.transform.localPosition.y, charging1.transform.localPosition.z);
                charging2.transform.localPosition = new Vector3(-flipScale * Mathf.Abs(charging2.transform.localPosition.x), charging2.transform.localPosition.y, charging2.transform.localPosition.z);
                chargingSound.gameObject.transform.localScale = new Vector3(flipScale, 1, 1);
            }
            autoFireTimer = coolDownInitialAutoFire;
            recoilOrigin = transform.position;
            lastTouchedPosition = position;
        }
        else if (touchType == TouchType.Moved)
        {
            Vector3 pos = position;
            pos.z = recoilOrigin.z;
            // The gun turns to point from the finger toward the point where it was placed.
            Vector3 dir = recoilOrigin - pos;
            dir.z = 0;
            RotateLauncher(dir);
            if (recoilStart > 0)
            {
                AnimateRecoil(-dir);
            }
            if (shellCoverStart > 0)
            {
                AnimateShellCover();
            }
            if (canAutoFire && autoFireTimer <= 0)
            {
                fired = true;
                isAutoFire = true;
            }
        }
        else if (touchType == TouchType.Ended)
        {
            if (canSingleFire)
            {
                fired = true;
            }
        }

        if (fired && coolDownTimer <= 0)
        {
            // A charge needs the finger held, so a tap's last round is an ordinary shot.
            if (ammoLeft == 1 && touchType != TouchType.Ended && Random.value < (weaponLevel > 0 ? 0.5f : 0.25f))
            {
                StartCoroutine(DoChargeShot());
            }
            else
            {
                coolDownTimer = isAutoFire ? coolDownAutoFire[weaponLevel] : coolDownClick[weaponLevel];
                // Shots go from the touch point through the gun, away from the finger.
                Vector3 fireDir = transform.position - position;
                fireDir.z = 0;
                fireDir = fireDir.normalized;
                FireGun(fireDir, isAutoFire);
            }
        }
        lastTouchedPosition = position;
        if (touchType == TouchType.Ended)
        {
            // Releasing parks the gun off screen and clears the recoil and shell cover animations.
            // The 999 reset tells a running charge shot not to fire.
            transform.position = GHConst.POS_OFF_SCREEN;
            recoilStart = -1.0f;
            shellCoverStart = -1.0f;
            lastTouchedPosition = 999f * Vector3.one;
        }
    }

    private IEnumerator DoChargeShot()
    {
        float singleChargeTime = 0.15f;
        int charges = 5;
        // Blocks other firing for the charge plus one auto-fire cooldown: 5 × 0.15 = 0.75 s plus
        // coolDownAutoFire[weaponLevel].
        coolDownTimer = charges * singleChargeTime + coolDownAutoFire[weaponLevel];
        charging1.Play();
        charging2.Play();
        for (int i = 0; i < charges; i++)
        {
            // Pitch steps through 1.0, 1.1, 1.2, 1.3 and 1.4 across the five charges.
            chargingSound.pitch = 1 + i * 0.1f;
            chargingSound.Play();
            charging1.Emit(5);
            charging2.Emit(5);
            yield return new WaitForSeconds(singleChargeTime);
        }
        charging1.Stop();
        charging2.Stop();

        // An x below 500 means a touch position was stored after the charge, not the 999 release
        // marker.
        if (lastTouchedPosition.x < 500f)
        {
            Vector3 launchPosition = muzzleTransform.position;
            launchPosition.z = 0.1f;
            WeaponScript weapon = null;
            // Created directly, not through CreateWeapon, so no muzzle flash plays for the charge
            // shot.
            GameObject weaponGO = Instantiate(chargeShotPrefab, launchPosition, transform.rotation) as GameObject;
            weapon = weaponGO.GetComponent<WeaponScript>();
            weapon.InitWeapon(weaponLevel);
            Vector3 aimVector = transform.position - lastTouchedPosition;
            aimVector.z = 0;
            aimVector = aimVector.normalized;
            if (weapon != null)
            {
                Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
                if (weaponRigidbody != null)
                {
                    // Spread is a random angle within ±accuracyOffset[weaponLevel] degrees, and
                    // the same angle turns both the launch vector and the projectile.
                    float randomRotation = UnityEngine.Random.Range(-accuracyOffset[weaponLevel], accuracyOffset[weaponLevel]);
                    Vector3 launchVector = Quaternion.Euler(0f, 0f, randomRotation) * aimVector;
                    weaponRigidbody.transform.Rotate(0f, 0f, randomRotation);
                    weaponRigidbody.AddForce(minimumLaunchForce * launchForceMultiplier * launchVector, ForceMode.VelocityChange);
                }
                DoRecoil();
            }
        }
        // The round is spent even when the finger was released and nothing fired.
        ammoLeft--;
        if (ammoLeft <= 0 && ammoReloadTimer <= 0)
        {
            ReloadWeapon();
        }
    }

    public override WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation)
    {
        // Every weapon made through CreateWeapon shows the muzzle flash for 0.05 s.
        StartCoroutine(FlashMuzzle());
        return base.CreateWeapon(spawnPos, rotation);
    }

    private IEnumerator FlashMuzzle()
    {
        muzzleFlash.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        muzzleFlash.SetActive(false);
    }
}

/*
 * Crossbow gun manager that shows one arrow model per shot left. Each successful shot hides the
 * last visible arrow, and reloading shows them all again. Reload is a coroutine that leaves a copy
 * of the clip to fall away under physics and auto-destroy, then returns the real clip.
 * CreateWeapon follows the pooled creation path, but a newly instantiated arrow is the exploding
 * prefab with a per-level chance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrossbowWeaponManager : GunWeaponManager {

    public GameObject explodingArrow;

    public GameObject[] arrows;
    private int currentArrow;

    public  float[] boomArrowChance;

    // Use this for initialization
    void Start() {
        // Counts the visible arrow models; it starts full.
        currentArrow = arrows.Length;
    }

    public override void ReloadWeapon() {
        // The reload timer starts at once; the clip animation runs only when a clip exists.
        ammoReloadTimer = reloadTime[weaponLevel];
        if (ammoClip != null) {
            StartCoroutine("ReloadAnimation");
        }
    }

    protected IEnumerator ReloadAnimation() {
        // The copy stands in for the clip while the real clip is moved off screen.
        GameObject oldClip = Instantiate(ammoClip);
        Transform clipT = ammoClip.transform;
        Transform oldClipT = oldClip.transform;
        Vector3 originalPos = clipT.localPosition;
        oldClipT.parent = transform;
        oldClipT.localScale = clipT.localScale;
        oldClipT.localPosition = clipT.localPosition;
        oldClipT.rotation = clipT.rotation;
        clipT.position = GHConst.POS_OFF_SCREEN;

        // Example: with a 2 s reload, the copy drops after 0.2 s and the real clip returns 1 s
        // after that.
        yield return new WaitForSeconds(reloadTime[weaponLevel] * 0.1f);

        Rigidbody oldClipRigidbody = oldClip.AddComponent<Rigidbody>();
        // Locking x/y rotation and z position keeps the falling clip in the play plane, turning
        // only around z.
        oldClipRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
        oldClipRigidbody.mass = 2;
        oldClipRigidbody.AddRelativeForce(Vector3.down * clipEjectForce * flipScale, ForceMode.VelocityChange);
        oldClipRigidbody.GetComponent<BoxCollider>().isTrigger = false;
        // Unparenting stops the dropped clip from following the weapon.
        oldClipT.parent = null;

        for (int i = 0; i < arrows.Length; i++) {
            arrows[i].SetActive(true);
        }
        // Arrows are refilled when the old clip drops, at 10% of the reload time.
        currentArrow = arrows.Length;

        AutoDestroyObject script = oldClip.AddComponent<AutoDestroyObject>();
        script.destroyTime = clipDestroyTime;
        Singleton<WeaponController>.instance.RegisterWeapon(oldClip);

        AudioController.instance.PlaySound(clipEjectSound, transform.position);
        // The real clip comes back at 60% of the reload time overall.
        yield return new WaitForSeconds(reloadTime[weaponLevel] * 0.5f);

        clipT.localPosition = originalPos;
        AudioController.instance.PlaySound(clipReloadSound, transform.position);
    }

    protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire) {
        WeaponScript firedWeapon = base.FireGun(aimVector, isAutoFire);
        // Hides an arrow only when the base actually fired and an arrow is still showing.
        if (firedWeapon != null && currentArrow > 0) {
            arrows[currentArrow - 1].SetActive(false);
            currentArrow -= 1;
        }
        return firedWeapon;
    }

    public override WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation) {
        // A negative maximum means no limit. At the limit, creation is either refused or the
        // oldest active weapon is destroyed.
        if (maximumCount[weaponLevel] >= 0 && allActiveWeapons.Count >= maximumCount[weaponLevel]) {
            if (maxCountPreventsCreation) {
                // we cannot create the weapon. bail
                return null;
            } else {
                if (allActiveWeapons[0] != null) {
                    allActiveWeapons[0].DestroyWeapon();
                }
            }
        }

        GameObject weapon = null;
        WeaponScript script = null;
        // Pooled objects are reused as they are, so a recycled arrow keeps whichever prefab it was
        // made from.
        if (recycleQueue.Count > 0) {
            RecycleObject queueObject = recycleQueue.Dequeue();
            if (queueObject != null) {
                weapon = queueObject.Get(spawnPos, rotation);
            }
        }

        // there are no objects in the pool--so we instantiate a new one
        if (weapon == null) {
            // Example: a chance of 0.25 makes roughly one in four newly built arrows explode.
            if (Random.value < boomArrowChance[weaponLevel]) {
                weapon = Instantiate(explodingArrow, spawnPos, rotation) as GameObject;
            } else {
                weapon = Instantiate(weaponPrefab, spawnPos, rotation) as GameObject;
            }

            if (weapon != null) {
                RecycleObject recycleObject = weapon.GetComponent<RecycleObject>();
                if (recycleObject != null) {
                    // Giving the pool handler lets the arrow return to the recycle queue later.
                    recycleObject.Init(RecycleObjectsHandler);
                }
            } else {
                Debug.LogError("Unable to instantiate <" + weaponPrefab + ">");
            }
        }

        if (weapon != null) {
            script = weapon.GetComponent<WeaponScript>();
            if (script != null) {
                script.InitWeapon(weaponLevel);
                script.ApplyCustomization(currentCustomization);
                // Tracked weapons report their destruction back to WeaponDestroyHandler. Null is
                // returned when no weapon could be built.
                script.destroyWeaponDelegate += WeaponDestroyHandler;
                allActiveWeapons.Add(script);
                Singleton<WeaponController>.instance.RegisterWeapon(weapon);
            } else {
                Debug.LogError("Unable to find WeaponScript in <" + weapon + ">");
            }
        }

        return script;
    }
}

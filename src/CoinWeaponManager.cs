/*
 * Before handing a touch to the base WeaponManager, sets canSingleFire according to whether any
 * boss from BossController is alive. When none is alive, it also spawns the prefab's first
 * explosion effect at the touch point.
 */
using UnityEngine;

public class CoinWeaponManager : WeaponManager {
    public override void TouchAction(TouchableObject touchedObject, int touchIndex, TouchType touchType, Vector3 position) {
        canSingleFire = false;
        BossScript[] allBosses = Singleton<BossController>.instance.GetAllBosses();
        // A null array, or one holding only null or dead bosses, leaves canSingleFire false.
        if (allBosses != null) {
            for (int i = 0; i < allBosses.Length; i++) {
                if (allBosses[i] != null && !allBosses[i].bossDead) {
                    canSingleFire = true;
                }
            }
        }
        if (!canSingleFire) {
            if (weaponPrefab.GetComponent<WeaponScript>().explosionPSOnBossPrefab[0] != null) {
                Instantiate(weaponPrefab.GetComponent<WeaponScript>().explosionPSOnBossPrefab[0], position, Quaternion.identity);
            }
        }
        base.TouchAction(touchedObject, touchIndex, touchType, position);
    }
}

/*
 * On touch start, hides trails 0 and 1, shows the trail for the current level, then runs the base
 * touch handling.
 */
using UnityEngine;

public class DaggerWeaponScript : HeldWeaponScript {
    public GameObject[] trails;
    protected override void OnTouchBegan(TouchableObject touchedObject, int touchIndex, Vector3 position) {
        trails[0].SetActive(false);
        trails[1].SetActive(false);
        trails[weaponLevel].SetActive(true);
        base.OnTouchBegan(touchedObject, touchIndex, position);
    }   
}

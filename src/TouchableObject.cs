/*
 * Hands each touch received by TouchAction to an assignable delegate; subclasses can override
 * TouchAction instead.
 */
using UnityEngine;

public class TouchableObject : MonoBehaviour {
	public TouchEventDelegate touchEventDelegate;
    public bool forceWeaponAction = false;

	public virtual void TouchAction(int touchIndex, TouchType touchType, Vector3 position){
		if (touchEventDelegate != null) {
			touchEventDelegate(touchIndex, touchType, position);
		}
	}
}

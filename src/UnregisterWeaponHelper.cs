/*
 * Removes this game object from the WeaponController singleton both when a RecycleObject on it
 * fires its callback and when it is destroyed.
 */
using UnityEngine;

public class UnregisterWeaponHelper : MonoBehaviour 
{
    protected void Awake()
    {
        RecycleObject recycle = GetComponent<RecycleObject>(); 
        // Without a RecycleObject, only destruction unregisters.
        if (recycle != null) 
        { 
            recycle.callback += RecycleHandler; 
        }
    }

    protected void RecycleHandler(RecycleObject recycleObj)
    {
        Singleton<WeaponController>.instance.UnregisterWeapon(gameObject);
    }

	protected void OnDestroy()
    {
        Singleton<WeaponController>.instance.UnregisterWeapon(gameObject);
    }
}

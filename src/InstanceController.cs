/*
 * Acts as a type-keyed registry for scene components. The lazily resolved instance is the
 * InstanceController on the active object named Controllers, which also records the Models object.
 * GetInstance looks in a cache, then on those two objects, then on an object named after the type,
 * and caches any hit. RegisterInstance stores an object directly.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using GAMEVALUE;

public class InstanceController : MonoBehaviour
{
	private GameObject ControllersGO;
	private GameObject ModelsGO;

	public static bool applicationIsQuitting = false;
	
	private static InstanceController sharedInstance = null;
	private static InstanceController instance
    {
        get
        {
            // Once quitting has started no new search is made, so lookups during shutdown get only
            // what was already cached.
            if(sharedInstance != null || applicationIsQuitting)
                return sharedInstance;
            else
            {
                //First we try to find controller object. Object have to be active to have a component. Otherwise we get null from Find function
                GameObject controller = GameObject.Find("Controllers");
                GameObject model = GameObject.Find("Models");
				if(controller != null)
                {
					sharedInstance = controller.GetComponent<InstanceController>();
					sharedInstance.ControllersGO = controller;
					sharedInstance.ModelsGO = model;
                }
                return sharedInstance;
            }
        }
    }

	private Dictionary<System.Type, object> allInstances = new Dictionary<System.Type, object>();

	public static object GetInstance(System.Type instanceType)
	{
		object newInstance = null;

		if (instance.allInstances.ContainsKey(instanceType)) {
			newInstance = instance.allInstances [instanceType];
		}

		if (newInstance != null) {
			return newInstance;
		}

		if (newInstance == null && instance.ControllersGO != null) 
		{
			newInstance = instance.ControllersGO.GetComponent(instanceType);
		}
		if (newInstance == null && instance.ModelsGO != null) 
		{
			newInstance = instance.ModelsGO.GetComponent(instanceType);
		}

		if (newInstance == null) 
		{
			// Give it a chance to find it anywhere. 
			var go = GameObject.Find (instanceType.ToString ());
			if (go != null) {
				newInstance = go.GetComponent (instanceType);
			}

		}
	
		// Misses are not cached, so a type that is not found is searched for again on every call.
		if  (newInstance != null) {
			instance.allInstances [instanceType] = newInstance;
		}

		return newInstance;

	}

	public static void RegisterInstance(object instance)
	{
		if (instance != null) 
		{
			// Entries are keyed by runtime type, so a later registration of the same type replaces
			// the earlier one, and a subclass is not found under its base type.
			InstanceController.instance.allInstances [instance.GetType ()] = instance; 
		}
	}

	void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}

using UnityEngine;

/// <summary>
/// A component that the game reaches as T.instance: looked up through InstanceController (Controllers,
/// then Models, then an object named after the type), and registered there when it wakes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance
	{
		get { return (T)InstanceController.GetInstance(typeof(T)); }
	}

	protected virtual void Awake()
	{
		InstanceController.RegisterInstance(this);
	}
}

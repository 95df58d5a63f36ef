using UnityEngine;

/// <summary>
/// The hidden object GHTool runs its tweens on, so a tween goes on when the object that started
/// it stops its own coroutines.
/// </summary>
public class GHTweenRunner : MonoBehaviour
{
}

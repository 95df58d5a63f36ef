/*
 * Holds a wheel cart upright while the wheel turns slowly: Update resets its world rotation
 * whenever it is not fast. GoFast sets a fixed local tilt of cartRotation plus 180 degrees, so the
 * cart turns with the wheel.
 */
using UnityEngine;

public class Stage20FerrisWheelCart : MonoBehaviour
{
    public float cartRotation;
    private Quaternion defaultRotation;
    private Quaternion fastRotation;
    public bool isGoingFast = true;

    void Start()
    {
        defaultRotation = Quaternion.identity;
        fastRotation = Quaternion.Euler(0f, 0f, cartRotation + 180f);
        // Start calls GoSlow, so the initial true value of isGoingFast never takes effect.
        GoSlow();
    }

    void Update()
    {
        if (!isGoingFast)
        {
            transform.rotation = defaultRotation;
        }
    }

    public void GoFast()
    {
        isGoingFast = true;
        transform.localRotation = fastRotation;
    }

    public void GoSlow()
    {
        isGoingFast = false;
    }
}

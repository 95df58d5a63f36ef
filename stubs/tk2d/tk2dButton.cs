// Stand-in for 2D Toolkit's legacy tk2dButton. The toolkit finds a press by a raycast from
// viewCamera, which hits nothing in Unity's stand-in, so ButtonPressedEvent is never raised.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonPressedEvent
    {
        add { }
        remove { }
    }
}

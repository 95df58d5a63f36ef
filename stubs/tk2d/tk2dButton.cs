// Stand-in for 2D Toolkit's legacy tk2dButton. The toolkit finds a press by a raycast from
// viewCamera, which hits nothing in Unity's stand-in; a press comes through SimulateClick (the
// stand-in's own way in, not a toolkit member), which raises ButtonPressedEvent.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonPressedEvent;

    // A touch that went down and up on the button.
    public void SimulateClick()
    {
        if (ButtonPressedEvent != null) ButtonPressedEvent(this);
    }
}

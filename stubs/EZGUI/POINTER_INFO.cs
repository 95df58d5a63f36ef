// Stand-in for EZ GUI's POINTER_INFO (what a pointer did over a control, handed to input delegates)
// and the EZInputDelegate that receives it.
public struct POINTER_INFO
{
    // NO_CHANGE is what an empty POINTER_INFO holds.
    public enum INPUT_EVENT
    {
        NO_CHANGE,
        PRESS,
        RELEASE,
        TAP,
        MOVE_OFF,
        RELEASE_OFF
    }

    public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

// Stand-in for EZ GUI's controls: AutoSpriteControlBase and UIButton. Nothing is drawn. EZ GUI's
// UI manager finds the control under a pointer with a raycast, which hits nothing in Unity's
// stand-in; input comes through OnInput (EZ GUI's own way in for a control), which hands the
// POINTER_INFO to the input delegates code added, in the order they were added.
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour
{
    EZInputDelegate inputDelegate;

    public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

    public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }

    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (inputDelegate != null) inputDelegate(ref ptr);
    }
}

public class UIButton : AutoSpriteControlBase
{
}

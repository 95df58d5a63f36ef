// Stand-in for EZ GUI's controls: AutoSpriteControlBase and UIButton. Nothing is drawn. EZ GUI's
// UI manager finds the control under a pointer with a raycast, which hits nothing in Unity's
// stand-in, so no input delegate code adds is ever called.
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour
{
    public void AddInputDelegate(EZInputDelegate del) { }

    public void RemoveInputDelegate(EZInputDelegate del) { }
}

public class UIButton : AutoSpriteControlBase
{
}

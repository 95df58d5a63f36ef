// Stand-in for 2D Toolkit's tk2dUIItem, a touchable UI item. The toolkit's UI manager finds the item
// under a touch with a raycast, which hits nothing in Unity's stand-in; a click comes through
// SimulateClick (as in the toolkit), which raises OnClick.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    // A touch that went down and up on the item.
    public void SimulateClick()
    {
        if (OnClick != null) OnClick();
    }
}

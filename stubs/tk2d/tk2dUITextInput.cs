// Stand-in for 2D Toolkit's tk2dUITextInput, a text field. There is no keyboard: it keeps the text
// code sets and gives it back.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
    string text = "";

    public string Text
    {
        get { return text; }
        set { text = value; }
    }
}

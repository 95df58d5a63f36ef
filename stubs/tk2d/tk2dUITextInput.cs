// Stand-in for 2D Toolkit's tk2dUITextInput, a text field. There is no keyboard: it keeps the text
// code sets and gives it back.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
    public string Text { get; set; } = "";
}

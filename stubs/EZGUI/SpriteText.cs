// Stand-in for EZ GUI's SpriteText. Nothing is drawn: it keeps its colour and maximum width.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public Color Color { get; set; } = Color.white;

    // Zero: no limit.
    public float maxWidth { get; set; }

    public bool maxWidthInPixels { get; set; }
}

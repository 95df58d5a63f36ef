// Stand-in for EZ GUI's SpriteText. Nothing is drawn: it keeps its colour and maximum width.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    Color color = Color.white;
    float maxWidthField;
    bool maxWidthInPixelsField;

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }

    // Zero: no limit.
    public float maxWidth
    {
        get { return maxWidthField; }
        set { maxWidthField = value; }
    }

    public bool maxWidthInPixels
    {
        get { return maxWidthInPixelsField; }
        set { maxWidthInPixelsField = value; }
    }
}

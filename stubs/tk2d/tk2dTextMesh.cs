// Stand-in for 2D Toolkit's text: tk2dTextMesh, its data class tk2dTextMeshData, the font data
// tk2dFontData and the interface tk2dRuntime.ISpriteCollectionForceBuild. Nothing is drawn: a text
// mesh keeps its text, colour, scale, anchor, font and layout settings and gives them back.
// There are no glyph metrics (fonts are art that is not shipped): every character is a cell one unit
// wide and one line high before the text's scale, so wordWrapWidth counts characters. Inline styling
// is kept as set; no text that is laid out here holds colour codes.
using System;
using System.Text;
using UnityEngine;

namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
    }
}

[Serializable]
public class tk2dTextMeshData
{
}

public class tk2dFontData : MonoBehaviour
{
}

public class tk2dTextMesh : MonoBehaviour, tk2dRuntime.ISpriteCollectionForceBuild
{
    // TextAnchor.LowerLeft, the toolkit's default; Unity numbers anchors row by row from the upper left.
    const TextAnchor DefaultAnchor = (TextAnchor)6;

    public string text { get; set; } = "";

    public Color color { get; set; } = Color.white;

    public Vector3 scale { get; set; } = Vector3.one;

    public TextAnchor anchor { get; set; } = DefaultAnchor;

    public tk2dFontData font { get; set; }

    public bool inlineStyling { get; set; }

    // Zero: no wrapping.
    public int wordWrapWidth { get; set; }

    // The toolkit builds the mesh here; nothing is drawn, so what was set is already in place.
    public void Commit()
    {
    }

    // The text as it would be laid out: a line that would pass wordWrapWidth is broken at its last
    // space, or inside the word when it has none.
    public string FormatText(string unformattedString)
    {
        if (unformattedString == null) return "";
        if (wordWrapWidth <= 0) return unformattedString;
        var result = new StringBuilder();
        int lineStart = 0;
        int lastSpace = -1;
        foreach (char c in unformattedString)
        {
            if (c != '\n' && result.Length - lineStart >= wordWrapWidth)
            {
                if (c == ' ')
                {
                    result.Append('\n');
                    lineStart = result.Length;
                    lastSpace = -1;
                    continue;
                }
                if (lastSpace >= 0) result[lastSpace] = '\n';
                else result.Append('\n');
                lineStart = lastSpace >= 0 ? lastSpace + 1 : result.Length;
                lastSpace = -1;
            }
            result.Append(c);
            if (c == '\n')
            {
                lineStart = result.Length;
                lastSpace = -1;
            }
            else if (c == ' ') lastSpace = result.Length - 1;
        }
        return result.ToString();
    }

    // The box the string would take in the text's own space, placed by the anchor around the origin.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = FormatText(str).Split('\n');
        int columns = 0;
        foreach (string line in lines) columns = Math.Max(columns, line.Length);
        float width = columns * Math.Abs(scale.x);
        float height = lines.Length * Math.Abs(scale.y);
        int a = (int)anchor;
        float minX = -width * (a % 3) / 2f;
        float minY = -height * (2 - a / 3) / 2f;
        return new Bounds(new Vector3(minX + width / 2f, minY + height / 2f, 0f), new Vector3(width, height, 0f));
    }
}

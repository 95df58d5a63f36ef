// Stand-in for 2D Toolkit's sprites: tk2dSprite, tk2dSlicedSprite (keeps its dimensions) and
// tk2dClippedSprite (keeps its clip rectangle). Nothing is drawn.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    // Fractions of the sprite; the whole sprite shows until code sets it.
    public Rect ClipRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

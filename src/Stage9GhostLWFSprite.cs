/*
 * Empty LWFSprite subclass; Stage9GhostPainting uses this type for its ghost.
 */
using UnityEngine;

public class Stage9GhostLWFSprite : LWFSprite
{
}

// Stand-in for 2D Toolkit's tk2dBaseSprite, the base of its sprites. Nothing is drawn: a sprite keeps
// its collection, sprite id, colour and scale and gives them back. A collection's list of sprites is
// scene data that is not written, so sprite names get ids in the order they are first met, one
// numbering for every sprite: the same name always gives the same id.
using System.Collections.Generic;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    static readonly List<string> spriteNames = new List<string>();

    public tk2dSpriteCollectionData Collection { get; set; }

    public int spriteId { get; set; }

    public Color color { get; set; } = Color.white;

    public Vector3 scale { get; set; } = Vector3.one;

    // The sprite is flipped when its scale is negative along x.
    public bool FlipX
    {
        get { return scale.x < 0f; }
        set
        {
            Vector3 s = scale;
            s.x = value ? -System.Math.Abs(s.x) : System.Math.Abs(s.x);
            scale = s;
        }
    }

    // No name gives -1, as a name a collection lacks does in the toolkit.
    public int GetSpriteIdByName(string name)
    {
        if (string.IsNullOrEmpty(name)) return -1;
        int id = spriteNames.IndexOf(name);
        if (id < 0)
        {
            spriteNames.Add(name);
            id = spriteNames.Count - 1;
        }
        return id;
    }

    public bool SetSprite(string spriteName)
    {
        int id = GetSpriteIdByName(spriteName);
        if (id < 0)
        {
            Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
            return false;
        }
        spriteId = id;
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        Collection = newCollection;
        return SetSprite(spriteName);
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }
}

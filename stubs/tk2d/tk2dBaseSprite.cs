// Stand-in for 2D Toolkit's tk2dBaseSprite, the base of its sprites. Nothing is drawn: a sprite keeps
// its collection, sprite id, colour and scale and gives them back. A collection's list of sprites is
// scene data that is not written, so sprite names get ids in the order they are first met, one
// numbering for every sprite: the same name always gives the same id.
using System.Collections.Generic;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    static readonly List<string> spriteNames = new List<string>();

    tk2dSpriteCollectionData collection;
    int spriteIdField;
    Color colorField = Color.white;
    Vector3 scaleField = Vector3.one;

    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
        set { collection = value; }
    }

    public int spriteId
    {
        get { return spriteIdField; }
        set { spriteIdField = value; }
    }

    public Color color
    {
        get { return colorField; }
        set { colorField = value; }
    }

    public Vector3 scale
    {
        get { return scaleField; }
        set { scaleField = value; }
    }

    // The sprite is flipped when its scale is negative along x.
    public bool FlipX
    {
        get { return scaleField.x < 0f; }
        set { scaleField.x = value ? -System.Math.Abs(scaleField.x) : System.Math.Abs(scaleField.x); }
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
        spriteIdField = id;
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        collection = newCollection;
        return SetSprite(spriteName);
    }

    public void SetSprite(int newSpriteId)
    {
        spriteIdField = newSpriteId;
    }
}

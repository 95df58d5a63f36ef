// Stand-in for 2D Toolkit's tk2dSpriteCollectionData, a sprite collection on its prefab. It keeps the
// materials of its atlas; a collection is built with at least one, so it starts with one blank
// material whose texture code may set.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public Material[] materials = { new Material() };
}

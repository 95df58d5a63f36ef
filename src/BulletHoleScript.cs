using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletHoleScript : MonoBehaviour
{
    // Variables
    public tk2dSprite mySprite;

    // This class is used to setup blood decals
    [Serializable]
    public class BulletHoleBloodColorPair
    {
        public BloodID bloodID;
        public Color[] holeColors = new Color[]
		{
			Color.white
		};
    }

    // Serialized array
    public List<BulletHoleBloodColorPair> pairs;

    // Use this for initialization
    private void Start()
    {
        // Finding the matching blood color
        BulletHoleBloodColorPair matchingPair = null;
        foreach (BulletHoleBloodColorPair pair in pairs)
        {
            // The first pair matching the player's blood option wins, so a later pair with a
            // repeated bloodID is ignored.
            if (pair.bloodID == Singleton<GameModel>.instance.optionBloodID)
            {
                matchingPair = pair;
                break;
            }
        }

        // If none, destroy self (it technically shouldn't happen but you gotta have catch-alls)
        if (matchingPair == null)
        {
            // With no matching pair the decal removes itself, so a blood option without a color
            // pair shows no bullet hole.
            Destroy(gameObject);
            return;
        }

        // Changing sprite color
        mySprite.color = matchingPair.holeColors[UnityEngine.Random.Range(0, matchingPair.holeColors.Length)];

        // Randomize scale (1 = full size, but randomizing a bit for better variety)
        mySprite.scale = UnityEngine.Random.Range(0.6f, 1.0f) * Vector3.one;
    }
}

/*
 * Picks a random splash sprite at start, named spriteNameBase plus 0, 1 or 2.
 */
using UnityEngine;

public class PaintballSplashScript : MonoBehaviour 
{
    public string spriteNameBase = "PaintballSplash";
    private int SPLASHES_COUNT = 3;

    private void Start()
    {
        tk2dSprite tack = GetComponent<tk2dSprite>();
        tack.SetSprite(spriteNameBase + Random.Range(0, SPLASHES_COUNT));
    }

}

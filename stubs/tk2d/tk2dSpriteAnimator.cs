// Stand-in for 2D Toolkit's tk2dSpriteAnimator. Nothing is drawn: Play keeps the name of the clip
// it was asked to play.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    string clipName;

    public void Play(string name)
    {
        clipName = name;
    }
}

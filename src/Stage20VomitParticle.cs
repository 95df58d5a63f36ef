/*
 * Forwards particle hits on boss body parts to the vomit script, and plays an impact sound on
 * every particle collision, whether or not it hits a body part.
 */
using UnityEngine;

public class Stage20VomitParticle : MonoBehaviour
{
    public Stage20VomitScript vomitScript;

    private void OnParticleCollision(GameObject other)
    {
        if (other.tag == GHConst.TAG_BODY_PART)
        {
            if (vomitScript != null)
            {
                vomitScript.VomitOnBoss(other);
            }
        }
        AudioController.instance.PlaySound(SoundEnum.Impact15, null, 1f);
    }
}

/*
 * Sets up a boss head display when it starts. The face sprite loops the DeadLoop animation and the
 * skin sprite plays Head. A fixed appearance record is then built and passed to a coroutine, which
 * waits 0.25 seconds and ends without reading it.
 */
using UnityEngine;

public class BossHalfHeadScript : MonoBehaviour
{
    public BossLWFSprite faceLWFSprite;
    public BossLWFSprite skinLWFSprite;

    private void Awake()
    {

    }

    private void Start()
    {
        faceLWFSprite.PlayAnimation(BossAnimations.DeadLoop);
        skinLWFSprite.PlayAnimation(BossAnimations.Head);

        BossInfo tBossInfo = new BossInfo(BossID.None, SkinID.White, ClothingID.JoeOffice, ShoeID.JoeOffice, BeardID.JoeOffice, EyeID.JoeOffice, HairID.JoeOffice, NoseID.None, FaceBlemishID.None, HatID.None, GlassesID.None, MouthID.JoeOffice, BossVoiceID.Default);
        StartCoroutine(LoadAllBossCustomization(tBossInfo));
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {

    }

    public System.Collections.IEnumerator LoadAllBossCustomization(BossInfo bossInfo)
    {
        yield return new WaitForSeconds(0.25f);
    }
}

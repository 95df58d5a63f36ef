/*
 * Wraps an LWF animation sprite so that its string clip names come out as BossAnimations values.
 * Start and complete callbacks from the base are passed on as typed events. When no clip is
 * queued, the sprite falls back to looping NormalLoop. Each public Set*Sheet method starts a
 * coroutine that polls for up to 0.5 seconds for a child MeshRenderer. The sheet is then applied
 * to that renderer's main texture, either by BossController or by copying in the pixels of a newly
 * created sheet.
 */
using System;
using System.Collections;
using UnityEngine;

public class BossLWFSprite : LWFSprite
{
    /// <summary>
    /// Passed to BossController when loading map and custom sheets. SetSheet always builds its
    /// sheet at Normal size and does not use this.
    /// </summary>
    public BossSizeLWF size = BossSizeLWF.Normal;
    public new BossAnimations defaultAnimation
    {
        get
        {
            return GetEnum(base.defaultAnimation);
        }
    }
    public new BossAnimations currentAnimation
    {
        get
        {
            return GetEnum(base.currentAnimation);
        }
    }

    public Action<BossAnimations> animationStartDelegate;
    public Action<BossAnimations> animationCompleteDelegate;

    /// <summary>
    /// Enum.Parse throws on a name that is not a BossAnimations member, and it is case-sensitive.
    /// Every clip name the base reports, and every name built in SetBossExpression, must therefore
    /// match a member exactly.
    /// </summary>
    protected BossAnimations GetEnum(string animString)
    {
        object obj = Enum.Parse(typeof(BossAnimations), animString);
        if (obj != null)
        {
            return (BossAnimations)(int)obj;
        }

        return BossAnimations.None;
    }

    /// <summary>
    /// The handlers are hooked after base.Awake so that callbacks from the base reach the typed
    /// delegates. The sprite then starts looping NormalLoop.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        base.animationStartDelegate += AnimationStartHandler;
        base.animationCompleteDelegate += AnimationCompleteHandler;

        SetDefaultAnimation(BossAnimations.NormalLoop);
        PlayAnimation(defaultAnimation, LWFAnimationClipType.Loop);
    }

    protected void AnimationStartHandler(string animationEnum)
    {
        if (animationStartDelegate != null)
        {
            animationStartDelegate(GetEnum(animationEnum));
        }
    }

    protected void AnimationCompleteHandler(string animationEnum)
    {
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(GetEnum(animationEnum));
        }

        // Once a clip finishes and nothing is queued, the sprite returns to the default loop. So a
        // PlayOnce clip with nothing after it goes back to NormalLoop.
        if (animationQueue.Count == 0)
        {
            PlayAnimation(defaultAnimation, LWFAnimationClipType.Loop);
        }
    }

    /// <summary>
    /// For an expression E, plays "EStart" once and queues "ELoop" to loop after it. Both names
    /// must exist in BossAnimations.
    /// </summary>
    public void SetBossExpression(BossExpression bossExpression)
    {
        string start = bossExpression.ToString() + "Start";
        string loop = bossExpression.ToString() + "Loop";

        PlayAnimation(GetEnum(start), LWFAnimationClipType.PlayOnce);
        QueueAnimation(GetEnum(loop), LWFAnimationClipType.Loop);
    }

    public void SetSetBossSheet(BossID iBoss)
    {
        StartCoroutine(SetSetBossSheetSoon(iBoss));
    }

    private IEnumerator SetSetBossSheetSoon(BossID iBoss)
    {
        // Checks once per frame for up to half a second. If the renderer has still not appeared,
        // the sheet is never applied; the error is logged only in test mode.
        float expireTime = Time.time + 0.5f;

        while (gameObject.GetComponentInChildren<MeshRenderer>() == null)
        {
            if (Time.time >= expireTime)
            {
                if (GameModel.isTestMode)
                {
                    Debug.LogError("Could not get the Mesh Renderer for Map Boss");
                }
                yield break;
            }

            yield return null;
        }

        SetSetSheet(iBoss);
    }

    private void SetSetSheet(BossID iBoss)
    {
        Texture2D bossTexture;
        // The "as" cast gives null when the main texture is not a Texture2D.
        bossTexture = gameObject.GetComponentInChildren<MeshRenderer>().material.mainTexture as Texture2D;
        Singleton<BossController>.instance.LoadLWFSheet(iBoss, size, bossTexture);
    }

    /// <summary>
    /// Hides the renderer for one frame, puts the LWF shader on its shared material, and then shows
    /// it again. The shader change reaches every renderer that shares that material.
    /// </summary>
    private IEnumerator WaitAndFreshShader()
    {
        Renderer mr = gameObject.GetComponentInChildren<Renderer>();
        mr.enabled = false;
        yield return null;
        mr.sharedMaterial.shader = GameModel.GetLWFShader();
        mr.enabled = true;
    }

    public void SetCustomBossSheet(int iMap)
    {
        StartCoroutine(SetCustomBossSheetSoon(iMap));
    }

    private IEnumerator SetCustomBossSheetSoon(int iMap)
    {
        float expireTime = Time.time + 0.5f;

        while (gameObject.GetComponentInChildren<MeshRenderer>() == null)
        {
            if (Time.time >= expireTime)
            {
                if (GameModel.isTestMode)
                {
                    Debug.LogError("Could not get the Mesh Render for the Map Custom Boss");
                }
                yield break;
            }

            yield return null;
        }

        SetCustomSheet(iMap);
    }

    private void SetCustomSheet(int iMap)
    {
        Texture2D bossTexture;
        bossTexture = gameObject.GetComponentInChildren<MeshRenderer>().material.mainTexture as Texture2D;
        Singleton<BossController>.instance.LoadCustomLWFSheet(iMap, size, bossTexture);
    }

    public void SetBossSheet(BossInfo iBossInfo)
    {
        StartCoroutine(SetBossSheetSoon(iBossInfo));
    }

    private IEnumerator SetBossSheetSoon(BossInfo iBossInfo)
    {
        float expireTime = Time.time + 0.5f;

        while (gameObject.GetComponentInChildren<MeshRenderer>() == null)
        {
            if (Time.time >= expireTime)
            {
                if (GameModel.isTestMode)
                {
                    Debug.LogError("Could not get the Mesh Render for the Boss Info Boss");
                }
                yield break;
            }

            yield return null;
        }

        SetSheet(iBossInfo);
    }

    private void SetSheet(BossInfo iBossInfo)
    {
        Texture2D bossTexture;
        bossTexture = gameObject.GetComponentInChildren<MeshRenderer>().material.mainTexture as Texture2D;

        // Always builds a Normal-size sheet and copies all of its pixels into the renderer's
        // texture, so both textures must have the same dimensions. Apply then uploads the changed
        // pixels to the GPU.
        Texture2D tSheet = (Texture2D)Singleton<BossController>.instance.CreateSheet(iBossInfo, BossSizeLWF.Normal);

        Color32[] tColors = tSheet.GetPixels32();

        bossTexture.SetPixels32(tColors);
        bossTexture.Apply();
    }
}

/*
 * Shows a crown boss waiting at a map bus stop while CrownBossModel reports one available, with a
 * countdown beneath it. Below the unlock level the object switches itself off in Awake. Otherwise
 * UpdateBusStop polls every 0.1 seconds and spawns or removes the boss only when availability
 * changes, and the button opens the crown boss panel.
 */
using System;
using UnityEngine;
using System.Collections;

public class CrownBossBusStop : MonoBehaviour
{
    public tk2dUIItem button;
    public tk2dTextMesh timerText;

    /// <summary>
    /// Availability seen at the last poll; compared on each poll so that appear and disappear each
    /// run once per change.
    /// </summary>
    private bool bossHere = false;
    private BossLWFSprite crownBoss;

    private void Awake()
    {
        // If player level is less than requirement, turn crown boss bus stop off
        if((int)Singleton<PlayerModel>.instance.level < GHConst.LEVEL_UNLOCK_CROWN_BOSS)
        {
            gameObject.SetActive(false);
            return;
        }

        // Hook up listeners
        button.OnClick += HandleButton;

        // Update boss waiting at bus stop
        InvokeRepeating("UpdateBusStop", 0f, 0.1f);

    }

    private void OnDestroy()
    {
        button.OnClick -= HandleButton;
    }

    private void HandleButton()
    {
        Singleton<PanelModel>.instance.CreateCrownBossPanel();
    }

    private void UpdateBusStop()
    {
        if (Singleton<CrownBossModel>.instance.IsCrownBossAvailable())
        {
            if(!bossHere)
            {
                MakeBossAppear();
            }
            bossHere = true;

            // Setup timer text
            timerText.color = Color.green;
            // TimeSpan.Hours is only the hours part, so a span of a day or more shows without its
            // days; the text is green while the boss is here and red while waiting.
            TimeSpan timeLeft = Singleton<CrownBossModel>.instance.GetCurrentTimeSpan();
            timerText.text = timeLeft.Hours.ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
        }
        else
        {
            if(bossHere)
            {
                MakeBossDissappear();
            }
            bossHere = false;

            // Setup timer text
            timerText.color = Color.red;
            TimeSpan timeLeft = Singleton<CrownBossModel>.instance.GetCurrentTimeSpan();
            timerText.text = timeLeft.Hours.ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
        }
    }

    private void MakeBossAppear()
    {
        // Load LWF Boss Prefab
        GameObject crownBossLWFPrefab = Resources.Load("Prefabs/Maps/MapCrownBossLWF") as GameObject;
        // Spawned below and left of the stop, then parented to it so it moves with the stop; the
        // poof appears a little lower.
        GameObject crownBossGameObject = Instantiate(crownBossLWFPrefab, transform.position + new Vector3(-0.4f, -0.8f, -1f), Quaternion.identity) as GameObject;

        // Load Poof Particles
        GameObject crownBossPoofAppearPrefab = Resources.Load("Prefabs/Maps/MapCrownBossAppearPS") as GameObject;
        Instantiate(crownBossPoofAppearPrefab, transform.position + new Vector3(-0.4f, -1.5f, -1f), Quaternion.identity);

        // Make boss sprite child of bus stop
        crownBossGameObject.transform.parent = this.transform;

        crownBoss = crownBossGameObject.GetComponent<BossLWFSprite>();
        crownBoss.Initialize();
        StartCoroutine(FixLWF());
    }

    /// <summary>
    /// Waits one frame after Initialize, then applies the current boss customization and plays the
    /// wave start before the looping wave.
    /// </summary>
    IEnumerator FixLWF()
    {
        yield return null;
        crownBoss.SetBossSheet(Singleton<CrownBossModel>.instance.GetCurrentBossCustomization());
        crownBoss.PlayAnimation("TownWaveStart", LWFAnimationClipType.PlayOnce, 0);
        crownBoss.QueueAnimation("TownWaveLoop", LWFAnimationClipType.Loop, 0);
    }

    /// <summary>
    /// Does nothing when no boss was spawned; otherwise plays the disappear poof and destroys the
    /// boss object.
    /// </summary>
    private void MakeBossDissappear()
    {
        if (crownBoss != null)
        {
            // Load Poof Particles
            GameObject crownBossPoofDisappearPrefab = Resources.Load("Prefabs/Maps/MapCrownBossDisappearPS") as GameObject;
            Instantiate(crownBossPoofDisappearPrefab, transform.position + new Vector3(-0.4f, -1.5f, -1f), Quaternion.identity);

            // Destroy crown boss gameobject
            Destroy(crownBoss.gameObject);
        }
    }
}

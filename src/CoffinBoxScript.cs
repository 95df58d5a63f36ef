/*
 * Runs a timed coffin trap that turns a dragged boss into a skeleton and later back.
 * CanOpen(false) closes the door and draws a random wait. Update counts that wait down and,
 * outside a battle sequence, calls CanOpen(true) once to enable the door collider and start
 * shaking. A touch opens the door and arms the hold collider. A dragged boss body part held in the
 * trigger for holdTime seconds starts PlayChangeAnim, which swaps the local boss for a skeleton,
 * closes the box again and schedules the swap back after skeletonTime.
 */
using UnityEngine;
using System.Collections;

public class CoffinBoxScript : MonoBehaviour
{
    private TouchableObject toucher;
    public GameObject doorOpen;
    public GameObject doorClose;
    public BoxCollider doorCollider;
    public BoxCollider holdCollider;

    private float holdTime = 1f;

    public float minTimeBetween;
    public float maxTimeBetween;
    private float currentTimeBetween;    

    public float skeletonTime;
    private float currentHoldTimer;
    /// <summary>
    /// True while the box is closed and waiting. CanOpen(true) clears it, so Update opens the box
    /// only once per cycle.
    /// </summary>
    private bool firstCanOpen = true;

    private BossScript boss;

    void Start()
    {
        toucher = GetComponent<TouchableObject>();
        if (toucher)
        {
            toucher.touchEventDelegate += Touched;
        }

        CanOpen(false);
    }

    void Update()
    {
        // If the wait ends during a battle sequence, the box stays closed and retries each frame
        // until the sequence is over.
        if (currentTimeBetween > 0f)
        {
            currentTimeBetween -= Time.deltaTime;
        }
        else
        {
            if (firstCanOpen)
            {
                if (!Singleton<BossBattleController>.instance.isDoingBattleSequence)
                {
                    CanOpen(true);
                }
            }
        }
    }

    void Destroy()
    {
        if (toucher)
        {
            toucher.touchEventDelegate -= Touched;
        }

        StopCoroutine("Shake");
        StopCoroutine("PlayChangeAnim");
        StopCoroutine("PlayChangeBackAnim");
    }

    public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
    {
        if (iTouchType == TouchType.BEGAN)
        {
            // Only a closed door reacts, so repeated touches do nothing until CanOpen resets the
            // box. Opening stops the shake and resets the tilt it left behind.
            if (doorClose.activeSelf)
            {
                doorCollider.enabled = false;
                holdCollider.enabled = true;
                doorOpen.SetActive(true);
                doorClose.SetActive(false);

                StopCoroutine("Shake");
                transform.rotation = Quaternion.identity;
            }
        }
    }

    public void CanOpen(bool iCanOpen)
    {
        firstCanOpen = !iCanOpen;

        doorCollider.enabled = iCanOpen;
        doorOpen.SetActive(false);
        doorClose.SetActive(true);

        holdCollider.enabled = false;

        if (!iCanOpen)
        {
            currentTimeBetween = Random.Range(minTimeBetween, maxTimeBetween);
            StopCoroutine("Shake");
        }
        else
        {
            StartCoroutine("Shake");
        }
    }

    public void OnTriggerEnter(Collider iCollider)
    {
        if (iCollider.CompareTag(GHConst.TAG_BODY_PART))
        {
            // Any body-part entry overwrites the cached boss, but only a boss that is being
            // dragged starts the one-second hold timer.
            boss = iCollider.GetComponentInParent<BossScript>();

            if (boss != null)
            {
                if (boss.isBeingDragged)
                {
                    currentHoldTimer = holdTime;                    
                }
            }
        }
    }

    public void OnTriggerStay(Collider iCollider)
    {
        if (currentHoldTimer > 0f)
        {
            if (iCollider.CompareTag(GHConst.TAG_BODY_PART))
            {
                // Each body-part collider staying in the trigger subtracts its own step, so
                // several parts inside at once empty the timer faster than one part does.
                currentHoldTimer -= Time.deltaTime;

                if (currentHoldTimer <= 0f)
                {
                    if (boss != null)
                    {
                        holdCollider.enabled = false;

                        StartCoroutine("PlayChangeAnim");
                    }
                }
            }
        }
    }

    private IEnumerator Shake()
    {
        // Starts from identity so only z tilts, alternating between +0.7 and -0.7 degrees every
        // 0.15 seconds until it is stopped by name.
        Quaternion rot = Quaternion.identity;
        Vector3 newRot = rot.eulerAngles;

        while (true)
        {
            newRot.z = 0.7f;
            rot.eulerAngles = newRot;

            transform.rotation = rot;
            yield return new WaitForSeconds(0.15f);

            newRot.z = -0.7f;
            rot.eulerAngles = newRot;

            transform.rotation = rot;
            yield return new WaitForSeconds(0.15f);
        }
    }

    private IEnumerator PlayChangeAnim()
    {
        doorOpen.SetActive(false);
        doorClose.SetActive(true);

        // This local boss comes from BossController, not from the trigger. Its owner, HP and last
        // kill time are read before RemoveBoss so the skeleton can inherit them.
        BossScript boss = Singleton<BossController>.instance.GetLocalBoss();
        string id = boss.ownerPlayerID;
        float hp = boss.currentHP;
        float lkt = boss.lastKillTime;

        Singleton<BossController>.instance.RemoveBoss(boss);

        StartCoroutine("Shake");

        yield return new WaitForSeconds(3f);

        StopCoroutine("Shake");
        transform.rotation = Quaternion.identity;

        doorOpen.SetActive(true);
        doorClose.SetActive(false);

        Singleton<BossController>.instance.SpawnSkeletonBoss(boss.currentBossInfo, id, transform.position, hp, lkt);

        yield return new WaitForSeconds(1f);

        // Closing again restarts the random wait, and the change-back timer runs alongside it.
        CanOpen(false);

        StartCoroutine("PlayChangeBackAnim");
    }

    private IEnumerator PlayChangeBackAnim()
    {
        yield return new WaitForSeconds(skeletonTime);

        ChangeBossBacktoNormal();
    }

    private void ChangeBossBacktoNormal()
    {
        // The swap back happens only if the local boss still carries the Skeleton tag, and the
        // normal boss spawns at the world origin rather than at the box.
        if (Singleton<BossController>.instance.GetLocalBoss().tag == "Skeleton")
        {
            BossScript boss = Singleton<BossController>.instance.GetLocalBoss();
            string id = boss.ownerPlayerID;
            float hp = boss.currentHP;
            float lkt = boss.lastKillTime;

            Singleton<BossController>.instance.SpawnBoss(boss.currentBossInfo, id, Vector3.zero, hp, lkt);
        }
    }
}

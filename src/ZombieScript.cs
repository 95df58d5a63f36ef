/*
 * Raises a zombie with three hands on a timer and lets it attack body parts that touch it while it
 * is up. ZombieLifeCycle waits stayDownTime, plays the rise, marks the zombie up a second later
 * and lowers it after stayUpTime in all. OnTriggerEnter starts ZombieAttackCycle, whose
 * isAttacking flag delays the descent through GoDownSoon.
 */
using UnityEngine;
using System.Collections;

public class ZombieScript : MonoBehaviour
{
    public LWFSprite zombieLWF;
    /// <summary>
    /// ComeUp and GoDown index hands 0 to 2, so at least three are needed.
    /// </summary>
    public LWFSprite[] handsLWF;

    private bool isUp;
    private bool isAttacking;

    public float stayUpTime = 10f;
    public float stayDownTime = 20f;

    void Start()
    {
        zombieLWF.SetAnimationFrame(0);

        for (int t_i = 0; t_i < handsLWF.Length; ++t_i)
        {
            LWFSprite lwf = handsLWF[t_i];
            lwf.SetAnimationFrame(0);
        }

        StartCoroutine("ZombieLifeCycle");
    }

    void Destroy()
    {
        StopCoroutine("ZombieLifeCycle");
        StopCoroutine("ZombieAttackCycle");
        StopCoroutine("GoDownSoon");
    }

    void OnTriggerEnter(Collider iCollider)
    {
        if (iCollider.tag == "BodyPart")
        {
            if (!isAttacking)
            {
                if (isUp)
                {
                    StartCoroutine("ZombieAttackCycle");
                }
            }
        }        
    }

    private IEnumerator ZombieLifeCycle()
    {
        while (true)
        {
            yield return new WaitForSeconds(stayDownTime);

            ComeUp();

            yield return new WaitForSeconds(1f);

            // isUp is set only after the one-second rise, so touches during the rise start no
            // attack.
            isUp = true;

            // With stayUpTime 10 this waits 9 seconds, giving 10 seconds up from the moment the
            // rise begins.
            yield return new WaitForSeconds(stayUpTime - 1f);

            if (!isAttacking)
            {
                GoDown();
            }
            else
            {
                // The loop does not wait for GoDownSoon and starts its next stayDownTime at once.
                StartCoroutine("GoDownSoon");
            }
        }
    }

    private IEnumerator ZombieAttackCycle()
    {
        isAttacking = true;

        Attack();

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);
        // Each attack keeps isAttacking set for 1.5 seconds, which blocks new attacks until it
        // clears.
        isAttacking = false;
    }

    private IEnumerator GoDownSoon()
    {
        // Checks every 0.5 seconds. isUp stays true meanwhile, so new attacks can keep postponing
        // the descent.
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            if (!isAttacking)
            {
                GoDown();
                break;
            }
        }
    }

    private void ComeUp()
    {
        zombieLWF.PlayAnimation("Start", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[0].PlayAnimation("Start1", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[1].PlayAnimation("Start2", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[2].PlayAnimation("Start3", LWFAnimationClipType.PlayOnce, 0);

        zombieLWF.QueueAnimation("Idle", LWFAnimationClipType.Loop, 0);
        handsLWF[0].QueueAnimation("Loop1", LWFAnimationClipType.Loop, 0);
        handsLWF[1].QueueAnimation("Loop2", LWFAnimationClipType.Loop, 0);
        handsLWF[2].QueueAnimation("Loop3", LWFAnimationClipType.Loop, 0);
    }

    private void GoDown()
    {
        isUp = false;
        zombieLWF.PlayAnimation("End", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[0].PlayAnimation("End1", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[1].PlayAnimation("End2", LWFAnimationClipType.PlayOnce, 0);
        handsLWF[2].PlayAnimation("End3", LWFAnimationClipType.PlayOnce, 0);
    }

    private void Attack()
    {
        zombieLWF.PlayAnimation("Attack", LWFAnimationClipType.PlayOnce, 0);
        zombieLWF.QueueAnimation("Idle", LWFAnimationClipType.Loop, 0);
    }
}

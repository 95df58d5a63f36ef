/*
 * Runs a UFO that drops in from above and patrols side to side with a sine bob. When
 * autoDestroyTimer runs out it rises away and destroys itself. Attacks form a chain: WaitAndAttack
 * waits, then starts a laser or tractor attack. Each attack enables the trigger collider for a
 * fixed window, then starts WaitAndAttack again. OnTriggerEnter decides what a contact does from
 * the doingLaserAttack and doingTractorAttack flags. The shared destroying flag stops new attacks
 * and cuts the movement and tractor loops short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOWeaponScript : WeaponScript
{
    public List<ParticleSystem> laserLoopPS;
    public ParticleSystem laserShot;
    public AudioClip laserShotSound;
    
    public List<ParticleSystem> tractorLoopPS;
    public Transform tractorBossHeadPosition;
    public AudioClip zapSound;

    public ParticleSystem pukePS;
    public AudioClip pukeSound;

    /// <summary>
    /// MoveSideways reads hoverHeight every frame, so MoveOut can lift the UFO just by raising it
    /// while the patrol keeps running.
    /// </summary>
    float hoverHeight = 3.5f;
    float horizontalBound = 7f;
    float sineVariance = 1f;
    float sineSpeed = 1.35f;
    float horizontalSpeed = 2f;
    /// <summary>
    /// Starts at autoDestroyTime minus 10 seconds; for example, 30 seconds gives 20 seconds before
    /// MoveOut begins.
    /// </summary>
    float autoDestroyTimer;
    float laserCoolDown = 0.25f;
    float laserCoolDownTimer;

    bool destroying = false;
    bool doingLaserAttack = false;
    bool doingTractorAttack = false;
    /// <summary>
    /// Only one boss can be held at a time; DoBossTractorAttack clears this flag when it lets go.
    /// </summary>
    bool tractorCapturedBoss = false;
    /// <summary>
    /// Blocks a second flu from being eaten until 2 seconds after the puke effect.
    /// </summary>
    bool eatingFlu = false;

    void Start()
    {
        // Starts at twice the hover height, for example y 7 against 3.5, so MoveIn lowers it by
        // one hover height.
        transform.position = new Vector3(transform.position.x, hoverHeight * 2, transform.position.z);
        autoDestroyTimer = autoDestroyTime - 10f;

        StartCoroutine(MoveIn());
        StartCoroutine(WaitAndAttack());
        // The collider serves only as the attack trigger, so it stays off outside attack windows.
        collider.enabled = false;
    }

    void Update()
    {
        if (!destroying)
        {
            // Both timers stop ticking once destroying is set.
            autoDestroyTimer -= Time.deltaTime;
            if (autoDestroyTimer <= 0f)
            {
                destroying = true;
                StartCoroutine(MoveOut());
            }

            // This goes negative between hits; any value at or below zero lets the next laser hit
            // through.
            laserCoolDownTimer -= Time.deltaTime;
        }
    }

    IEnumerator WaitAndAttack()
    {
        yield return new WaitForSeconds(Random.Range(5, 10f));
        // If the leave sequence began during the wait, no attack starts and the chain ends here.
        if (!destroying)
        {
            // At level 0 only the laser is used; at higher levels each attack is a coin flip.
            if (weaponLevel < 1)
            {
                StartCoroutine(DoLaserAttack());
            }
            else
            {
                if (Random.value < 0.5f)
                {
                    StartCoroutine(DoTractorAttack());
                }
                else
                {
                    StartCoroutine(DoLaserAttack());
                }
            }
        }        
    }

    IEnumerator DoLaserAttack()
    {
        foreach (ParticleSystem ps in laserLoopPS)
        {
            ps.Play();
        }

        // The loop effects warm up for 1 second before hits are possible, then the window stays
        // open for 12.5 seconds.
        yield return new WaitForSeconds(1f);

        collider.enabled = true;
        doingLaserAttack = true;

        yield return new WaitForSeconds(12.5f);

        collider.enabled = false;
        doingLaserAttack = false;

        foreach (ParticleSystem ps in laserLoopPS)
        {
            ps.Stop();
        }

        // The next attack is always scheduled, and WaitAndAttack itself checks destroying.
        StartCoroutine(WaitAndAttack());
    }

    IEnumerator DoTractorAttack()
    {
        foreach (ParticleSystem ps in tractorLoopPS)
        {
            ps.Play();
        }

        // The tractor warms up for 1.8 seconds and stays open for 7.5 seconds.
        yield return new WaitForSeconds(1.8f);

        collider.enabled = true;
        doingTractorAttack = true;

        yield return new WaitForSeconds(7.5f);

        // DoBossTractorAttack also clears these when a capture ends, so the window can close
        // early.
        collider.enabled = false;
        doingTractorAttack = false;

        foreach (ParticleSystem ps in tractorLoopPS)
        {
            ps.Stop();
        }

        StartCoroutine(WaitAndAttack());
    }

    void OnTriggerEnter(Collider iCollider)
    {
        if (doingLaserAttack)
        {
            // The cooldown allows at most one laser hit per 0.25 seconds, even when several parts
            // enter at once.
            if (laserCoolDownTimer <= 0 &&
                iCollider.tag == "BodyPart")
            {
                AttackBoss(iCollider.gameObject.GetComponent<BodyPart>(), iCollider.gameObject.transform.position);
                AudioController.instance.PlaySound(laserShotSound, transform.position, 1f);

                laserShot.Emit(Random.Range(5, 8));
                laserCoolDownTimer = laserCoolDown;
            }
        }
        else if (doingTractorAttack)
        {
            // The first body part to enter captures its whole boss, and later parts are ignored
            // until release.
            if (!tractorCapturedBoss &&
                iCollider.tag == "BodyPart")
            {
                tractorCapturedBoss = true;

                BossScript bossScript = iCollider.gameObject.GetComponent<BodyPart>().bossScript;
                StartCoroutine(DoBossTractorAttack(bossScript.head, bossScript));
            }
            else if (!eatingFlu &&
                     iCollider.tag == "Flu")
            {
                HomingWeaponScript homingScript = iCollider.GetComponent<HomingWeaponScript>();
                // Switching off the flu's collider and homing script stops it acting on its own
                // while it is pulled in.
                homingScript.gameObject.GetComponent<Collider>().enabled = false;
                homingScript.enabled = false;

                StartCoroutine(EatFlu(homingScript.gameObject));                
            }
        }
    }

    /// <summary>
    /// Pulls the flu to the holding point over 0.5 seconds, destroys it, then plays the puke
    /// effect. eatingFlu stays set for 2 more seconds.
    /// </summary>
    IEnumerator EatFlu(GameObject fluGO)
    {
        eatingFlu = true;

        float tractTime = 0.5f;
        float tractTimer = 0f;
        Vector3 startPos = fluGO.transform.position;

        // If destroying is set, the pull ends early and the flu is destroyed wherever it is.
        while (!destroying &&
               tractTimer < tractTime)
        {
            float percent = tractTimer / tractTime;
            // The offset is recomputed each frame, so a moving holding point is followed; at
            // percent 0.5 the flu sits halfway.
            Vector3 diff = tractorBossHeadPosition.position - startPos;

            fluGO.transform.position = startPos + (percent * diff);

            tractTimer += Time.deltaTime;

            yield return null;
        }

        Destroy(fluGO);
        ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objWarOfTheWorlds, 1);
        pukePS.Play();
        AudioController.instance.PlaySound(pukeSound, gameObject, 1f);

        yield return new WaitForSeconds(2f);
        
        eatingFlu = false;
    }

    /// <summary>
    /// Disables dragging and makes the head kinematic. It then pulls the head to the holding point
    /// over 0.5 seconds and holds it for four more 0.5 second stages. The boss takes an Electrocute
    /// hit after the first hold stage and another after the third. Each stage is skipped once
    /// destroying is set.
    /// </summary>
    IEnumerator DoBossTractorAttack(BodyPartHead bossHead, BossScript capturedBoss)
    {
        capturedBoss.DisableDragging();
        bossHead.ToggleRigidBodyKinematic(true);

        float tractTime = 0.5f;
        float tractTimer = 0f;
        Vector3 startPos = bossHead.transform.position;
        // Matching z to the head keeps the pull to x and y only.
        tractorBossHeadPosition.position = new Vector3(tractorBossHeadPosition.position.x,
                                                        tractorBossHeadPosition.position.y,
                                                        bossHead.transform.position.z);
        
        while (!destroying &&
               tractTimer < tractTime)
        {
            float percent = tractTimer / tractTime;
            Vector3 diff = tractorBossHeadPosition.position - startPos;

            bossHead.transform.position = startPos + (percent * diff);

            tractTimer += Time.deltaTime;

            yield return null;
        }

        if (!destroying)
        {
            tractTime = 0.5f;
            tractTimer = 0f;
            while (!destroying &&
                   tractTimer < tractTime)
            {
                bossHead.transform.position = tractorBossHeadPosition.position;

                tractTimer += Time.deltaTime;

                yield return null;
            }
        }

        if (!destroying)
        {
            AudioController.instance.PlaySound(zapSound, null, 1f);
            // Damage and coins come from the per-level arrays, indexed by the current weaponLevel.
            capturedBoss.AttackBoss(damage[weaponLevel],
                                    coinsPerHit[weaponLevel],
                                    woundID,
                                    weaponID,
                                    bossHead,
                                    BossActionStateID.Electrocute);

            tractTime = 0.5f;
            tractTimer = 0f;
            while (!destroying &&
                   tractTimer < tractTime)
            {
                bossHead.transform.position = tractorBossHeadPosition.position;

                tractTimer += Time.deltaTime;

                yield return null;
            }
        }

        if (!destroying)
        {
            tractTime = 0.5f;
            tractTimer = 0f;
            while (!destroying &&
                   tractTimer < tractTime)
            {
                bossHead.transform.position = tractorBossHeadPosition.position;

                tractTimer += Time.deltaTime;

                yield return null;
            }
        }

        if (!destroying)
        {
            capturedBoss.AttackBoss(damage[weaponLevel],
                                    coinsPerHit[weaponLevel],
                                    woundID,
                                    weaponID,
                                    bossHead,
                                    BossActionStateID.Electrocute);
            AudioController.instance.PlaySound(zapSound, null, 1f);

            tractTime = 0.5f;
            tractTimer = 0f;
            while (!destroying &&
                   tractTimer < tractTime)
            {
                bossHead.transform.position = tractorBossHeadPosition.position;

                tractTimer += Time.deltaTime;

                yield return null;
            }
        }

        // The release always runs, even after an early exit, so dragging and physics come back to
        // the boss.
        collider.enabled = false;
        doingTractorAttack = false;

        foreach (ParticleSystem ps in tractorLoopPS)
        {
            ps.Stop();
        }

        capturedBoss.EnableDragging();
        bossHead.ToggleRigidBodyKinematic(false);
        tractorCapturedBoss = false;
    }

    /// <summary>
    /// Raises hoverHeight linearly from h to 3h over 6 seconds, for example 3.5 to 10.5, then
    /// destroys the weapon.
    /// </summary>
    IEnumerator MoveOut()
    {
        float moveTime = 6f;
        float moveTimer = 0f;
        float origHeight = hoverHeight;

        while (moveTimer < moveTime)
        {
            float percent = moveTimer / moveTime;
            hoverHeight = origHeight + (percent * 2 * origHeight);

            moveTimer += Time.deltaTime;

            yield return null;
        }
        
        DestroyWeapon();
    }

    /// <summary>
    /// Lerps y down to hoverHeight over 1 second. It then snaps to the end, since the last frame's
    /// percent is below 1, and starts the patrol.
    /// </summary>
    IEnumerator MoveIn()
    {
        Vector3 startPosition = transform.position;
        Vector3 endPosition = startPosition;
        endPosition.y = hoverHeight;
        Vector3 difference = endPosition - startPosition;
        float moveTime = 1f;
        float moveTimer = 0f;

        while (moveTimer < moveTime)
        {
            float percent = moveTimer / moveTime;
            transform.position = startPosition + (percent * difference);

            moveTimer += Time.deltaTime;

            yield return null;
        }

        transform.position = endPosition;

        // A sine phase of PI gives sin 0, so the bob starts at hoverHeight without a jump. A UFO
        // right of x 0 heads left first.
        StartCoroutine(MoveSideways(Mathf.PI, transform.position.x > 0f));
    }

    IEnumerator MoveSideways(float sineTimerStart, bool moveLeft)
    {
        float sineTimer = sineTimerStart;
        Vector3 newPosition;

        // The loop runs until the UFO passes the bound of ±7 units in its direction of travel.
        while (moveLeft ? (transform.position.x > -horizontalBound) : (transform.position.x < horizontalBound))
        {
            sineTimer += sineSpeed * Time.deltaTime;

            newPosition = transform.position;
            // The UFO moves horizontalSpeed units per second, 2 by default.
            newPosition.x += (moveLeft ? -1 : 1) * Time.deltaTime * horizontalSpeed;
            // change to y through sine
            newPosition.y = hoverHeight + (Mathf.Sin(sineTimer) * sineVariance);

            transform.position = newPosition;

            yield return null;
        }

        // The turn restarts this routine reversed and passes sineTimer, so the bob stays
        // continuous.
        StartCoroutine(MoveSideways(sineTimer, !moveLeft));
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A poster that tears when the boss head hits it fast enough, holds the head with a joint, and
/// releases it once the joint breaks.
/// </summary>
public class RipMoviePosterScript : MonoBehaviour
{
    public GameObject[] posters;
    public GameObject[] postersRipFront;
    public GameObject jungleHeadPrefab;
    public GameObject jungleBodyPrefab;
    public GameObject posterRip;
    private int selectedPoster = 0;

    private bool isBossInPoster = false;

    public float forceToBreakJoint = 0.0f;

    public float torqueToBreakJoint = 0.0f;

    public float minSqrMag = 10.0f;

    private float hitCoolDownTime = 10.0f;

    protected FixedJoint bossJoint;

    private float hitCoolDownTimer = 0.0f;

    private BossScript posterBoss;

    void Start()
    {
        // Listen to when the boss is destroyed so we can release the back
        Singleton<GameController>.instance.BossKilledDelegate += BossKilled;

        SetUpPoster();
    }

    void Update()
    {
        if (!isBossInPoster && (hitCoolDownTimer > 0.0f))
        {
            // The cooldown only counts down while no boss is held.
            hitCoolDownTimer -= Time.deltaTime;
        }

    }

    void SetUpPoster()
    {
        // Bounded by the shorter array, so the index is valid for both posters and rip fronts.
        selectedPoster = UnityEngine.Random.Range(0, Mathf.Min(posters.Length, postersRipFront.Length));

        posters[selectedPoster].SetActive(true);
    }

    void RipPoster()
    {
        postersRipFront[selectedPoster].SetActive(true);
        posterRip.SetActive(true);

        Vector3 ripPosition = postersRipFront[selectedPoster].transform.position;
        // Brings the rip front to z -0.5 in world space, in front of the held boss.
        ripPosition.z = -0.50f;
        postersRipFront[selectedPoster].transform.position = ripPosition;
    }
    
    void MoveRipBack()
    {
        // Need to take away the relative position of the rip to the poster.
        Vector3 ripPosition = postersRipFront[selectedPoster].transform.localPosition;
        ripPosition.z = -0.50f;
        // Only the -0.01 value takes effect; it moves the rip behind again in local space once the
        // boss is released.
        ripPosition.z = (-0.01f);
        postersRipFront[selectedPoster].transform.localPosition = ripPosition;
    }

    void FixPoster()
    {
        postersRipFront[selectedPoster].SetActive(false);
        posterRip.SetActive(false);
    }

    //
    // Ripping Moving Poster logic
    //
    protected void OnTriggerEnter(Collider iCollider) 
    {
        // Matches on the object name "head"; ignored while a boss is already held or the cooldown
        // is running.
        if (iCollider.gameObject.name == "head" && (!isBossInPoster))
        {
            if (hitCoolDownTimer <= 0.0f)
            {
                // Get the boss (and make sure it is a boss)
                posterBoss = Singleton<BossController>.instance.GetClosestBoss(iCollider.gameObject.transform.position);
                if (posterBoss == null)
                {
                    return;
                }
                Rigidbody posterBossRigidBody = iCollider.gameObject.GetComponent<Rigidbody>();
                // Check if the boss is moving fast enough
                if ((posterBossRigidBody.velocity.sqrMagnitude > minSqrMag) && (!posterBoss.bossDead))
                {
                    AttachBossToPoster();
                }
            }
        }
    }

    // Freeze the boss to the back of the poster
    protected void AttachBossToPoster()
    {
        // Reset the hit cool down timer
        hitCoolDownTimer = hitCoolDownTime;

        // Rotate the boss so its up faces the posters back
        Quaternion newQuat = Quaternion.Euler(0, 0, -90.0f);
        posterBoss.head.transform.rotation = newQuat;

        // Move boss towards poster
        Vector3 newPos = new Vector3(6.87f, -0.98f, posterBoss.head.transform.position.z);
        // Fixed world coordinates, so the poster's position in the scene must match them.
        posterBoss.head.transform.position = newPos;

        // Make the head's collider a trigger
        posterBoss.head.GetComponent<Collider>().isTrigger = true;

        // Attach the boss to the back of the poster 
        Rigidbody bossRigidBody = posterBoss.head.GetComponent<Rigidbody>();
        bossJoint = gameObject.AddComponent<FixedJoint>();
        bossJoint.connectedBody = bossRigidBody;

        isBossInPoster = true;

        RipPoster();

        // A new FixedJoint has no break limits; they are set after one second so the hold lasts at
        // least that long.
        StartCoroutine(DelayDestroyJoint(1.0f));
    }

    // Detects when Boss dies in the ripped posters
    private void BossKilled(BossID bossID)
    {
        if(isBossInPoster && bossJoint != null)
        {
            if(posterBoss == null || posterBoss.bossDead
            )
            {
                // A break force of 0 makes the joint snap on the next physics step and release a
                // dead boss.
                bossJoint.breakForce = 0.0f;
                bossJoint.breakForce = 0.0f;
            }
        }
    }

    // The boss breaks out of the back of the poster, restore the boss
    void OnJointBreak(float breakForce)
    {
        isBossInPoster = false;

        // Release the boss!
        if(posterBoss != null)
        {
            posterBoss.head.GetComponent<Collider>().isTrigger = false;

            // Poster index 1 gives a costume; every other poster freezes the head with three wound
            // spreads.
            if(selectedPoster == 1)
            {
                // Dress the boss up
				GameObject jungleHead = GameObject.Instantiate(jungleHeadPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                jungleHead.SetActive(true);
				posterBoss.AttachGameObject(BodyPartType.Head, jungleHead);
				jungleHead.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
				jungleHead.transform.localRotation = Quaternion.identity;

				GameObject jungleBody = GameObject.Instantiate(jungleBodyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                jungleBody.SetActive(true);
				posterBoss.AttachGameObject(BodyPartType.Body, jungleBody);
				jungleBody.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
				jungleBody.transform.localRotation = Quaternion.identity;
			}
			else
			{
                // Wound the boss
                posterBoss.head.ApplyWoundSpread(WoundID.Freeze, 0.5f);
                posterBoss.head.ApplyWoundSpread(WoundID.Freeze, 0.5f);
                posterBoss.head.ApplyWoundSpread(WoundID.Freeze, 0.5f);
            }
        }

        //back to back
        MoveRipBack();
    }

    // Destroy the Joint
    protected IEnumerator DelayDestroyJoint(float iInterval)
    {
        yield return new WaitForSeconds(iInterval);
        isBossInPoster = true;
        if (bossJoint != null)
        {
            // A zero or negative value leaves that limit unset, so the joint would never break
            // from it.
            if (forceToBreakJoint > 0)
            {
                bossJoint.breakForce = forceToBreakJoint;
            }
            if (torqueToBreakJoint > 0)
            {
                bossJoint.breakTorque = torqueToBreakJoint;
            }
        }
    }
}

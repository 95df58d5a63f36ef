/*
 * Spider weapon that picks the nearest boss and chases a randomly chosen part of it. The chosen
 * part is re-rolled every swarmTime by the ChangeBossPart coroutine. Near the floor it walks left
 * or right toward that part; with spacePhysics it is pulled straight at it. On contact it becomes
 * a kinematic trigger parented to the part, wanders over it and attacks every physics step. It
 * detaches after detachTime, or when the target part is one unit or more away. After detaching it
 * moves away from the target and damages body parts it bumps into, with a hit cooldown.
 */
using System.Collections;
using UnityEngine;

public class SpiderWeaponScript : WeaponScript
{

    public bool homingEnabled = false;
    public float homingForce = 100.0f;
    public float homingMaximumSpeed = 2.0f;
    public float homingRotateSpeed = 500.0f;
    public float hitCoolDownTime = 1.0f;
    public float stageFloorY = 0;
    /// <summary>
    /// Homing only runs while the spider is less than this distance above stageFloorY (0.3 units at
    /// -0.3), or always under spacePhysics.
    /// </summary>
    public float spiderFloorDistance = -0.3f;

    public GameObject sprite1;
    public GameObject sprite2;
    private float spriteSwitchTimer = 0f;
    /// <summary>
    /// At 0.1 s the two sprites swap about ten times a second.
    /// </summary>
    private float spriteSwitchTime = 0.1f;
    private bool switchSprite;
    protected bool attachBossAttack = false;
    public float attachForce = 10f;
    protected int numBossParts = 6;
    protected bool detached = false;
    protected bool movingRight = true;
    public float attachedSpeed = 0.05f;
    public float detachTime = 10f;
    public float swarmTime = 3f;

    protected BossScript boss;
    protected float currentAnimationRate = 0;
    protected Transform bossPart;
    protected BodyPart bossBodyPart;
    /// <summary>
    /// Used as the wander radius on the attached part. It is only replaced by the head's
    /// SphereCollider radius.
    /// </summary>
    protected float bossPartRadius = 0.038f;
    protected Vector3 spiderPosition = Vector3.zero;
    /// <summary>
    /// Local-space wander target on the attached part. MoveSpider eases toward it and picks a new
    /// one when close.
    /// </summary>
    private Vector3 randomPosition = Vector3.zero;

    protected bool spacePhysics = false;

    protected Rigidbody spiderRigidbody;
    private bool hasCollided = false;
        
    public Color greenColor = new Color(0.25f, 0.75f, 0.25f);

    protected void Start()
    {
        // May be null if no boss exists yet; FixedUpdate and ChangeBossPart both retry.
        boss = BossController.instance.GetClosestBoss(transform.position);

        StageScript stage = StageController.instance.currentStage;
        if(stage != null)
        {
            BoxCollider col = stage.bottomWallGO.GetComponent<BoxCollider>();
            if(col != null)
            {
                // Top surface of the bottom wall's box: centre y plus half the box height. For
                // example, a centre at -4 and size.y of 2 give a floor at -3. The box's scale is
                // not applied.
                stageFloorY = col.transform.position.y + (col.size.y / 2);
            }
        }

        spiderRigidbody = gameObject.GetComponent<Rigidbody>();
        spiderRigidbody.rotation = Quaternion.identity;
        
        // Both coroutines start once per Start. ChangeBossPart is restarted from FixedUpdate if it
        // ended without a boss.
        StartCoroutine(ChangeBossPart());
        StartCoroutine(DetachSpiderTimed());
    }

    protected void FixedUpdate()
    {
        // The step is skipped only when there was no boss and the new lookup also found none.
        bool bossNotNull = false;
        if(boss == null)    
            boss = BossController.instance.GetClosestBoss(transform.position);
        else
            bossNotNull = true;

        if(!bossNotNull && boss == null)
            return;

        // Positive when the spider is below the floor top. With the floor at 0, a spider at y 0.2
        // gives -0.2, which is above -0.3, so it homes. At y 0.5 it gives -0.5, so it is treated
        // as airborne and does not home.
        float floorYDistance = stageFloorY - transform.position.y;
        if(floorYDistance > spiderFloorDistance || spacePhysics)    //n.b. -0.3 is hand leftside value
        {
            homingEnabled = true;
        } else
        {
            homingEnabled = false;
        }

		// bossPart is set only by ChangeBossPart, which assigns nothing when no boss was found at
		// Start, so that coroutine is started here once a boss exists.
		if(bossPart == null)
			StartCoroutine(ChangeBossPart());
		// StartCoroutine runs ChangeBossPart up to its first yield, so a found boss has already
		// set bossPart by this check.
		if(bossPart == null)
			return;
		Vector3 bossSpiderDirectionVector = (bossPart.position - transform.position);

        if (homingEnabled && spiderRigidbody != null && !attachBossAttack)
        {
            // Scaled by the step time. With the defaults, 100 × 0.02 s gives 2 per physics step as
            // acceleration.
            float explodeTorque = homingForce * Time.deltaTime;

            Vector3 finalHomeDestination = Vector3.zero;
            if(spacePhysics)
            {
                if(detached) //repel
                {
                    finalHomeDestination = -bossSpiderDirectionVector;
                } else //attract
                {
                    finalHomeDestination = bossSpiderDirectionVector;
                }
                // Zeroing z keeps the space-mode pull in the screen plane.
                finalHomeDestination.z = 0;
                Debug.Log(finalHomeDestination);
            } else
            {
                //switch if leftside
                if(bossSpiderDirectionVector.x > 0f && !detached || bossSpiderDirectionVector.x < 0f && detached)
                {
                    movingRight = true;
                } else
                {
                    movingRight = false;
                }
                if(movingRight)
                {
                    finalHomeDestination = Vector3.right;
                } else
                {
                    finalHomeDestination = -Vector3.right;
                }
            }

            spiderRigidbody.AddForce(finalHomeDestination.normalized * explodeTorque, ForceMode.Acceleration);
                
            // Caps the speed after the push, at 2 with the defaults.
            if (spiderRigidbody.velocity.magnitude > homingMaximumSpeed)
            {
                // cap velocity
                spiderRigidbody.velocity = spiderRigidbody.velocity.normalized * homingMaximumSpeed;
            }               
        }

        // While attached, the spider attacks and wanders every physics step.
        if (spiderRigidbody != null && attachBossAttack)
        {
            DoAttachedDamage();
            MoveSpider();
            // bossPart is re-rolled every swarmTime. A new target part one unit or more from the
            // spider therefore also detaches it.
            if (bossSpiderDirectionVector.sqrMagnitude >= 1f)
            {
                DetachSpider();
            }
        }
        spriteSwitchTimer += Time.deltaTime;
            if(spriteSwitchTimer > spriteSwitchTime)
            {
                // The loop handles steps longer than one interval. A timer of 0.25 with 0.1
                // toggles twice and keeps 0.05, and an even number of toggles leaves the same
                // sprite shown.
                while(spriteSwitchTimer > spriteSwitchTime)
                {
                    spriteSwitchTimer = spriteSwitchTimer - spriteSwitchTime;
                    switchSprite = !switchSprite;
                    sprite1.SetActive(switchSprite);
                    sprite2.SetActive(!switchSprite);
                }
            }
    }

        /// <summary>
        /// Undoes AttachSpider: dynamic body, solid collider, no parent. It also moves the object
        /// to layer 12, which OnRecycle sets back to 0.
        /// </summary>
        protected virtual void DetachSpider()
        {
            attachBossAttack = false;
            spiderRigidbody.isKinematic = false;
            
            Collider col = gameObject.GetComponent<Collider>();
            if(col != null)
            {
                col.isTrigger = false;
            }
            transform.parent = null;
            detached = true;
            gameObject.layer = 12;
            
            spiderRigidbody.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Started once from Start, so the spider detaches detachTime seconds after spawning
        /// whether or not it ever attached.
        /// </summary>
        protected virtual IEnumerator DetachSpiderTimed()
        {
            yield return new WaitForSeconds(detachTime);
            DetachSpider();
        }

        /// <summary>
        /// Parents to the current target bossPart, not to the collided bodyPart. The trigger
        /// collider stops physical contact while it rides along.
        /// </summary>
        protected virtual void AttachSpider(BodyPart bodyPart)
        {
            Collider col = gameObject.GetComponent<Collider>();
            if(col != null)
            {
                col.isTrigger = true;
            }
            
            attachBossAttack = true;
            spiderRigidbody.isKinematic = true;
            transform.parent = bossPart.transform;
        }

        /// <summary>
        /// Before detaching, any body-part contact attaches the spider. After detaching, a contact
        /// damages the part at the first contact point. hasCollided then blocks further hits until
        /// HitCoolDownTimer clears it hitCoolDownTime seconds later.
        /// </summary>
        protected override void OnCollisionEnter(Collision iCollision)
		{
			if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
			{
                BodyPart bodyPart = iCollision.collider.GetComponent<BodyPart>();
                if(!detached) //transfers to the body part appropriately whilst not detached
                {
                    AttachSpider(bodyPart);
                } else
                {
                    if(!hasCollided)
                    {
                        AttackBoss(bodyPart, iCollision.contacts[0].point);
                        hasCollided = true;
                        StartCoroutine(HitCoolDownTimer());
                    } 
                }
			}

		}

        /// <summary>
        /// Runs every physics step while attached and targets bossBodyPart, the BodyPart found on
        /// the current target part.
        /// </summary>
        protected virtual void DoAttachedDamage()
        {
            if(bossBodyPart != null)
            {
                AttackBoss(bossBodyPart, transform.position);
            }
        }
        

        protected IEnumerator HitCoolDownTimer()
        {
            yield return new WaitForSeconds(hitCoolDownTime);
            hasCollided = false;
        }

        protected virtual void MoveSpider()
        {
            if(bossPart != null)
            {
                // Re-parents when ChangeBossPart has picked a different part while the spider
                // stays attached.
                if(bossPart != transform.parent)
                {
                    transform.parent = bossPart;
                }
                
                spiderPosition = transform.localPosition;

                // Compares squared distance to radius/100. With 0.038 the threshold is 0.00038,
                // about 0.019 units, before a new point in the radius is rolled.
                if(Mathf.Abs((spiderPosition - randomPosition).sqrMagnitude) < bossPartRadius / 100f) //has reached within spider leg distance of previous random position
                {
                    randomPosition = Random.insideUnitCircle * bossPartRadius;
                } 

                randomPosition.z = -0.5f;
                // Each step moves by the fraction deltaTime × attachedSpeed. At 0.02 s and 0.05
                // that is 0.001, so the spider creeps. The z of -0.5 keeps it in front of the
                // part.
                spiderPosition = Vector3.Slerp(spiderPosition, randomPosition, Time.deltaTime * attachedSpeed);
                transform.localPosition = spiderPosition;
            }
        }

        protected IEnumerator ChangeBossPart()
        {
            bool bossNotNull = false;
            if(boss == null)    
                boss = BossController.instance.GetClosestBoss(transform.position);
            else
                bossNotNull = true;

            // With no boss it waits swarmTime once and ends; FixedUpdate starts it again later.
            if(!bossNotNull && boss == null)    //null a second time
            {
                yield return new WaitForSeconds(swarmTime);
            } else
            {
                while(true)
                {
                    // Odds: head 40%, body 20%, and 10% each for the left hand, right hand, left
                    // foot and right foot.
                    float randomBossPart = Random.value;
                    if(randomBossPart < 0.4f)
                    {
                        bossPart = boss.head.transform;
                    } else if (randomBossPart < 0.6f)
                    {
                        bossPart = boss.body.transform;
                    } else if (randomBossPart < 0.7f)
                    {
                        bossPart = boss.leftHand.transform;
                    } else if (randomBossPart < 0.8f)
                    {
                        bossPart = boss.rightHand.transform;
                    } else if (randomBossPart < 0.9f)
                    {
                        bossPart = boss.leftFoot.transform;
                    } else
                    {
                        bossPart = boss.rightFoot.transform;
                    }
                
                
                    if(bossPart != null)
                    {
                        if(randomBossPart < 0.4f)
                        {
                            SphereCollider bossPartCollider = bossPart.GetComponent<SphereCollider>();
                            if(bossPartCollider != null)
                            {
                                bossPartRadius = bossPartCollider.radius;
                            }
                        } else if(randomBossPart < 0.4f)
                        {
                            CapsuleCollider bossPartCollider = bossPart.GetComponent<CapsuleCollider>();
                            if(bossPartCollider != null)
                            {
                                bossPartRadius = bossPartCollider.radius;
                            }
                            
                        }

                        bossBodyPart = bossPart.gameObject.GetComponent<BodyPart>();
                    }
                    // Re-rolls the target every swarmTime for as long as the coroutine runs.
                    yield return new WaitForSeconds(swarmTime);
                }
            


            }

        }

        /// <summary>
        /// Clears the attach, detach and hit flags and restores layer 0 and a solid collider, so a
        /// pooled spider starts fresh.
        /// </summary>
        protected override void OnRecycle()
        {
            gameObject.layer = 0;
            collider.isTrigger = false;
            detached = false;
            homingEnabled = false;
            hasCollided = false;
            attachBossAttack = false;
            base.OnRecycle ();
        }
}

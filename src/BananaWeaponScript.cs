/*
 * A thrown banana that hurts the boss on fast hits and has three looks: whole, stuck to a body
 * part, or a slip peel. OnCollisionEnter filters contacts by tag and relative speed, then passes
 * body parts to AttackBoss and walls to CollideWall. A whole banana that hits the boss either
 * sticks to the hit part or turns into a peel, and a peel that hits the boss spins it and sets off
 * an explosion. BecomePeel shrinks both colliders, and DestroyWeapon restores the sizes captured
 * in Awake, so Awake must run before any peel change.
 */
using System.Collections;
using UnityEngine;

public class BananaWeaponScript : ProjectileWeaponScript
{
    /// <summary>
    /// Set by BecomePeel and cleared only in DestroyWeapon; while it is set, boss hits spin the
    /// boss instead of sticking.
    /// </summary>
    protected bool isPeel;
    public float stuckBananaDestroyTime = 7f;
    /// <summary>
    /// Compared against Random.value, so 0.8 makes about four in five boss hits by a whole banana
    /// stick, and the rest turn it into a peel.
    /// </summary>
    public float stickChance = 0.8f;
    public float uprightTime = 0.75f;
    public tk2dSprite weaponSprite;
    public tk2dSprite customSprite;
    public GameObject becomePeelPS;
    public Vector3 becomePeelPSPositionOffset;
    public Vector3 slipBananaColliderSize = new Vector3(0.75f, 0.66f, 0f);
    public Vector3 slipBananaColliderCenter = new Vector3(0f, 0f, 0f);
    public string level1OpenSprite;
    public string level2OpenSprite;
    public string level1StuckSprite;
    public string level2StuckSprite;
    public string level1SlipSprite;
    public string level2SlipSprite;
    public float origZ;
    private BoxCollider weaponCollider;
    private Vector3 origWeaponColliderSize;
    private Vector3 origWeaponColliderCenter;
    private Vector3 origWallColliderSize;
    private Vector3 origWallColliderCenter;
    public BoxCollider wallCollider;
    private float rotationTimeStart;
    public AudioClip stickSound;

    protected override void Awake()
    {
        base.Awake();
        // The original collider shapes are kept so DestroyWeapon can undo the smaller peel
        // colliders.
        weaponCollider = GetComponent<BoxCollider>();
        origWeaponColliderSize = weaponCollider.size;
        origWeaponColliderCenter = weaponCollider.center;
        origWallColliderSize = wallCollider.size;
        origWallColliderCenter = wallCollider.center;
        origZ = transform.position.z;
    }

    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);
        // Levels 0 and 1 share the level 1 art, and every higher level uses level 2. The tinted
        // overlay sprite is named by adding "_gradient" to the base name, and ApplyCustomization
        // runs again after each swap.
        if (weaponLevel <= 1)
        {
            weaponSprite.SetSprite(level1OpenSprite);
            customSprite.SetSprite(level1OpenSprite + "_gradient");
            ApplyCustomization(currentCustomization);
        }
        else
        {
            weaponSprite.SetSprite(level2OpenSprite);
            customSprite.SetSprite(level2OpenSprite + "_gradient");
            ApplyCustomization(currentCustomization);
        }
    }

    /// <summary>
    /// Left empty so the base FixedUpdate does not run for bananas.
    /// </summary>
    protected override void FixedUpdate()
    {
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            // Squared magnitudes are compared, which avoids a square root; slower contacts are
            // ignored entirely.
            if (collision.relativeVelocity.sqrMagnitude < collisionBossVelocitySqr)
            {
                return;
            }
            BodyPart bodyPart = collision.collider.GetComponent<BodyPart>();
            AttackBoss(bodyPart, collision.contacts[0].point, collision.contacts[0].normal);
        }
        else if (collision.gameObject.tag == GHConst.TAG_WALL)
        {
            if (collision.relativeVelocity.sqrMagnitude < collisionWallVelocitySqr)
            {
                return;
            }
            CollideWall(collision.collider, collision.contacts[0].point);
        }
    }

    protected virtual bool AttackBoss(BodyPart bodyPart, Vector3 position, Vector3 normal)
    {
        string owner = bodyPart.bossScript.ownerPlayerID;
        // The cooldown is kept per boss owner, so a hit on one player's boss does not block hits
        // on another's. Example: a last hit at 3.0 s with a 0.5 s cooldown rejects every hit
        // before 3.5 s.
        if (lastAttackBossTimes.ContainsKey(owner) && (lastAttackBossTimes[owner] + collisionBossCooldown) > Time.time)
        {
            return false;
        }
        lastAttackBossTimes[owner] = Time.time;
        SendBossDamage(bodyPart, 1, 1f, BossActionStateID.Ouch);
        if (Random.value < severLimbChance)
        {
            bodyPart.SeverBodyPart();
        }
        // There are three outcomes: a peel spins the boss and explodes, a whole banana sticks with
        // chance stickChance, and otherwise it becomes a peel without sticking.
        if (isPeel)
        {
            StartCoroutine(SpinBoss(bodyPart));
            GameObject ps = explosionPSOnBossPrefab.Length > 0 ? explosionPSOnBossPrefab[Random.Range(0, explosionPSOnBossPrefab.Length)] : null;
            DoExplosion(ps, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, position, explosionDamagesBoss, ForceMode.Force);
        }
        else if (Random.value < stickChance)
        {
            // The contact normal is flattened to the 2D plane, and the banana's up axis is turned
            // to point along it, so the banana points out of the surface it hit.
            normal.z = 0f;
            Quaternion rotation = new Quaternion();
            rotation.SetFromToRotation(new Vector3(0f, 1f, 0f), normal);
            AttachToObject(bodyPart.gameObject, position, rotation);
            if (weaponLevel <= 1)
            {
                weaponSprite.SetSprite(level1StuckSprite);
                customSprite.SetSprite(level1StuckSprite + "_gradient");
                ApplyCustomization(currentCustomization);
            }
            else
            {
                weaponSprite.SetSprite(level2StuckSprite);
                customSprite.SetSprite(level2StuckSprite + "_gradient");
                ApplyCustomization(currentCustomization);
            }
            // A stuck banana can no longer be held, so any active drag is ended here.
            if (dragger != null)
            {
                isBeingDragged = false;
                dragger.DisableDrag();
            }
            // Restarts the lifetime, so a stuck banana lasts stuckBananaDestroyTime seconds from
            // the moment it sticks.
            ResetDestroyTimer(stuckBananaDestroyTime);
            AudioController.instance.PlayWeaponSound(stickSound, transform.position);
            Vector3 psPosition = transform.position + transform.rotation * becomePeelPSPositionOffset;
            psPosition.z = explosionPSInFrontOfBoss ? -1 : psPosition.z;
            GameObject ps = explosionPSOnBossPrefab.Length > 0 ? explosionPSOnBossPrefab[Random.Range(0, explosionPSOnBossPrefab.Length)] : null;
            Singleton<StageController>.instance.CreateManagedPS(ps, psPosition, Quaternion.identity);
        }
        else
        {
            BecomePeel();
        }
        // Reached on every accepted hit, whichever of the three outcomes ran.
        AudioController.instance.PlayWeaponSound(collideBossSounds, transform.position);
        return true;
    }

    protected override bool CollideWall(Collider wall, Vector3 position)
    {
        // canCollideWallTime holds the earliest time the next wall hit is accepted, so bounces
        // within collisionWallCooldown are ignored.
        if (canCollideWallTime > Time.time)
        {
            return false;
        }
        canCollideWallTime = Time.time + collisionWallCooldown;
        // The first accepted wall hit turns a whole banana into a peel, and BecomePeel spawns its
        // own particles. Later hits only replay the peel particles.
        if (!isPeel)
        {
            BecomePeel();
        }
        else
        {
            Vector3 psPosition = transform.position + transform.rotation * becomePeelPSPositionOffset;
            psPosition.z = explosionPSInFrontOfBoss ? -1 : psPosition.z;
            Singleton<StageController>.instance.CreateManagedPS(becomePeelPS, psPosition, Quaternion.identity);
        }
        AudioController.instance.PlayWeaponSound(collideWallSounds, transform.position);
        return true;
    }

    protected virtual void AttachToObject(GameObject parentGO, Vector3 position, Quaternion rotation)
    {
        // The hasAttached guard lets only the first attach take effect. The body is made kinematic
        // with collisions off and is parented to the hit part so it moves with the boss. It is
        // placed at z = -1 and lifted half a unit along world up.
        if (!hasAttached && parentGO != null)
        {
            position.z = -1f;
            hasAttached = true;
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
            transform.position = position + Vector3.up * 0.5f;
            transform.rotation = rotation;
            transform.parent = parentGO.transform;
        }
    }

    protected override void OnDragBegan()
    {
        base.OnDragBegan();
        // Stores the drag start so OnDragMove can measure how long the banana has been
        // straightening.
        rotationTimeStart = Time.time;
    }

    protected override void OnDragMove()
    {
        base.OnDragMove();
        if (rigidbody != null)
        {
            // This is the fraction of uprightTime elapsed since the drag began, clamped to 0..1;
            // with uprightTime 0.75, 0.375 s in gives 0.5. Each frame slerps from the current
            // rotation, so the banana reaches upright sooner than the fraction alone suggests, and
            // it is fully upright once the fraction reaches 1.
            float rotationTime = Mathf.Clamp((Time.time - rotationTimeStart) / uprightTime, 0f, 1f);
            Quaternion upright = new Quaternion(0f, 0f, 1f, 0f);
            // Setting zero Euler angles makes this the identity rotation, whatever the constructor
            // values were.
            upright.eulerAngles = new Vector3(0f, 0f, 0f);
            transform.rotation = Quaternion.Slerp(transform.rotation, upright, rotationTime);
        }
    }

    protected virtual IEnumerator SpinBoss(BodyPart bodyPart)
    {
        BossScript bs = bodyPart.bossScript;
        // The forces go to the head and feet of the boss returned by GetLocalBoss.
        Rigidbody bossRigidbody = (bs.body.GetComponent<Rigidbody>());
        float t = Time.time;
        Rigidbody head = Singleton<BossController>.instance.GetLocalBoss().head.GetComponent<Rigidbody>();
        Rigidbody leftFoot = Singleton<BossController>.instance.GetLocalBoss().leftFoot.GetComponent<Rigidbody>();
        Rigidbody rightFoot = Singleton<BossController>.instance.GetLocalBoss().rightFoot.GetComponent<Rigidbody>();
        bool turnCCW;
        // For a hit on any part but a foot, a banana moving right (zero x velocity counts as
        // right) sets turnCCW, which pushes the head left and the feet right. A foot hit flips the
        // choice.
        if (bodyPart.bodyPartType != BodyPartType.LeftFoot && bodyPart.bodyPartType != BodyPartType.RightFoot)
        {
            turnCCW = rigidbody.velocity.x >= 0 ? true : false;
        }
        else
        {
            turnCCW = rigidbody.velocity.x >= 0 ? false : true;
        }

        // For two seconds, the opposite forces on head and feet, each of size explosionTorque, are
        // reapplied every frame to turn the body.
        while (Time.time - t < 2)
        {
            if (turnCCW)
            {
                head.AddForce(new Vector3(-explosionTorque, 0, 0), ForceMode.Force);
                leftFoot.AddForce(new Vector3(explosionTorque, 0, 0), ForceMode.Force);
                rightFoot.AddForce(new Vector3(explosionTorque, 0, 0), ForceMode.Force);
            }
            else
            {
                head.AddForce(new Vector3(explosionTorque, 0, 0), ForceMode.Force);
                leftFoot.AddForce(new Vector3(-explosionTorque, 0, 0), ForceMode.Force);
                rightFoot.AddForce(new Vector3(-explosionTorque, 0, 0), ForceMode.Force);
            }
            yield return null;
        }
        yield break;
    }

    protected void BecomePeel()
    {
        // The guard makes the sprite swap, collider shrink and particles happen only once per life
        // of the banana.
        if (!isPeel)
        {
            isPeel = true;
            if (weaponLevel <= 1)
            {
                weaponSprite.SetSprite(level1SlipSprite);
                customSprite.SetSprite(level1SlipSprite + "_gradient");
                ApplyCustomization(currentCustomization);
            }
            else
            {
                weaponSprite.SetSprite(level2SlipSprite);
                customSprite.SetSprite(level2SlipSprite + "_gradient");
                ApplyCustomization(currentCustomization);
            }
            // The impact collider and the wall collider both take the same smaller slip shape.
            weaponCollider.size = slipBananaColliderSize;
            weaponCollider.center = slipBananaColliderCenter;
            wallCollider.size = slipBananaColliderSize;
            wallCollider.center = slipBananaColliderCenter;
            Vector3 psPosition = transform.position + transform.rotation * becomePeelPSPositionOffset;
            psPosition.z = explosionPSInFrontOfBoss ? -1 : psPosition.z;
            Singleton<StageController>.instance.CreateManagedPS(becomePeelPS, psPosition, Quaternion.identity);
        }
    }

    protected virtual void DetachFromParent()
    {
        // Undoes AttachToObject: physics and collisions come back on, and the banana stops
        // following the body part.
        hasAttached = false;
        rigidbody.isKinematic = false;
        rigidbody.detectCollisions = true;
        transform.parent = null;
    }

    public override void DestroyWeapon()
    {
        // Peel state and collider sizes are reset before the base destroy runs, so the next use
        // starts as a whole banana with its original colliders.
        isPeel = false;
        weaponCollider.size = origWeaponColliderSize;
        weaponCollider.center = origWeaponColliderCenter;
        wallCollider.size = origWallColliderSize;
        wallCollider.center = origWallColliderCenter;
        if (!isDestroyed)
        {
            DetachFromParent();
        }
        base.DestroyWeapon();
    }
}

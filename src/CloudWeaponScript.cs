/*
 * Runs a cloud weapon whose power, kept between 0 and 1, grows while touches keep ending less than
 * maxTouchInterval apart and shrinks otherwise. Each frame Update adjusts the power, then
 * UpdateCloud rescales the particles and both colliders from it and picks Normal, Rain or Thunder
 * mode. SetCloudMode swaps colour, rain emission and rain sound only when the mode changes. In
 * Rain or Thunder the damage timer runs down, and OnTriggerStay hits a boss body part once per
 * damageInterval, adding a half-strength burn hit after a thunder strike. The cloud drifts in x
 * toward the closest boss's head and is destroyed after idling at zero power.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudWeaponScript : WeaponScript {
    /// <summary>
    /// Unscaled size of the emission box. Awake stores how far the cloud collider's size exceeds
    /// it, so UpdateCloud can keep that margin as the cloud scales.
    /// </summary>
    private readonly Vector3 emissionBoxSize = new Vector3(1.5f, 0.5f, 1f);
    public ParticleSystem cloudPS;
    public ParticleSystem rainPS;
    public ParticleSystem thunderPS;
    public TouchableObject touchableObject;
    private BoxCollider cloudCollider;
    private BoxCollider damageCollider;

    public AudioSource rainSound;
    public AudioSource thunderSound;
    private Vector3 cloudColliderSizeDiff;
    private BossScript boss;
    /// <summary>
    /// World height that InitWeapon places the cloud at.
    /// </summary>
    private readonly float CloudY = 3;

    public float cloudXMoveSpeed = 0.65f;
    public float maxTouchInterval = .5f;

    [Header("Cloud State Threshold (0-1)")]
    public float cloudPowerRainThreshold = .4f;
    public float cloudPowerThunderThreshold = .8f;

    [Header("Cloud Color")]
    public Color normalCloudColor = new Color(1f, 1f, 1f, .8f);
    public Color rainCloudColor = new Color(.67f, .67f, .67f, .85f);
    public Color thunderCloudColor = new Color(.45f, .45f, .45f, .9f);

    [Header("Cloud Size and Density")]
    public Vector3 minCloudScale = Vector3.one;
    public float minEmissionRate = 10f;
    public Vector3 maxCloudScale = new Vector3(4f, 2.5f, 1f);
    public float maxEmissionRate = 45f;
    public float cloudPowerGrowSpeed = 0.3f;
    /// <summary>
    /// Seconds since the last touch ended. Power grows only while this is at most maxTouchInterval.
    /// </summary>
    private float lastTouchTimer;
    private float cloudPower;

    private float thunderTimer;
    private float destroyTimer;
    private float damageTimer;

    [Header("Thunder Timer")]
    public float thunderCooldownMin = .5f;
    public float thunderCooldownMax = 3f;

    [Header("Auto Destroy Timer")]
    public float timeAfterInactiveToDestroy = 10f;

    [Header("Easter Egg")]
    public ParticleSystem rainbowPS;
    private readonly float damageInterval = 1f;
    /// <summary>
    /// -1 means no lightbulb countdown is running. Zero or more is the time a powered-up lightbulb
    /// has stayed in the trigger.
    /// </summary>
    private float lightBulbTimer = -1f;
    private float lightBulbTotalTime = 3f;

    private CloudMode currentCloudMode;
    private Vector3 damageAreaSize = new Vector3(2.2f, 10f, 1f);

    private Vector3 scaleDiff;
    private float emissionRateDiff;
    /// <summary>
    /// Set by Thunder and cleared by the next damaging hit, so each strike adds at most one extra
    /// burn hit.
    /// </summary>
    private bool doThunderDamage;

    /// <summary>
    /// Caches the BodyPart found for each collider, so repeated hits skip GetComponent.
    /// </summary>
    private Dictionary<Collider, BodyPart> bossColliderPartMap = new Dictionary<Collider, BodyPart>();

    protected override void Awake() {
        base.Awake();

        touchableObject.touchEventDelegate += TouchAction;

        cloudCollider = cloudPS.gameObject.GetComponent<BoxCollider>();
        damageCollider = gameObject.GetComponent<BoxCollider>();
        // Example: a collider of size (2, 1, 1) gives a margin of (0.5, 0.5, 0) over the (1.5,
        // 0.5, 1) box.
        cloudColliderSizeDiff = cloudCollider.size - emissionBoxSize;

        scaleDiff = maxCloudScale - minCloudScale;
        emissionRateDiff = maxEmissionRate - minEmissionRate;

        // Starting the timer at the interval means the power does not grow until the first touch
        // ends.
        lastTouchTimer = maxTouchInterval;
        cloudPower = 0f;
        currentCloudMode = CloudMode.Normal;

        // Starting full means the first hit after rain begins waits a whole damageInterval.
        damageTimer = damageInterval;

        destroyTimer = timeAfterInactiveToDestroy;
    }

    void Start() {
        boss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
    }

    protected override void Update() {
        base.Update();

        lastTouchTimer += Time.deltaTime;

        // With the default speed of 0.3 per second, steady tapping reaches the rain threshold of
        // 0.4 in about 1.33 s and the thunder threshold of 0.8 in about 2.67 s.
        float change = lastTouchTimer > maxTouchInterval ? -cloudPowerGrowSpeed : cloudPowerGrowSpeed;
        change *= Time.deltaTime;
        cloudPower += change;
        cloudPower = Mathf.Clamp(cloudPower, 0f, 1f);
        // Any power left keeps resetting the countdown, so the cloud is destroyed only after
        // sitting at zero power for timeAfterInactiveToDestroy seconds.
        if (cloudPower > 0f) {
            destroyTimer = timeAfterInactiveToDestroy;
        }
        destroyTimer -= Time.deltaTime;

        if (destroyTimer < 0f) {
            DestroyWeapon();
        }

        UpdateCloud();

        // thunderTimer starts at zero, so the first strike comes on the first Thunder frame. Later
        // strikes wait a random cooldown between the min and max.
        if (currentCloudMode == CloudMode.Thunder) {
            thunderTimer -= Time.deltaTime;
            if (thunderTimer <= 0f) {
                thunderTimer = Random.Range(thunderCooldownMin, thunderCooldownMax);
                Thunder();
            }
        }

        // The timer runs only while raining and stops once it reaches zero, which is when
        // OnTriggerStay is allowed to hit.
        if (currentCloudMode != CloudMode.Normal && damageTimer > 0f) {
            damageTimer -= Time.deltaTime;
        }

        // A missing or lost boss target is looked up again each frame.
        if (boss == null) {
            boss = Singleton<BossController>.instance.GetClosestBoss(transform.position);
        }

        if (boss != null) {
            float xMove = 0;
            // Moves at a constant speed toward the head's x and stands still only when the two x
            // values are exactly equal.
            if (boss.head.transform.position.x>transform.position.x) {
                xMove = 1;
            } else if (boss.head.transform.position.x < transform.position.x) {
                xMove = -1;
            }

            transform.Translate(cloudXMoveSpeed * Time.deltaTime * xMove, 0, 0);
        }
    }

    public override void InitWeapon(int weaponLevel) {
        base.InitWeapon(weaponLevel);

        Vector3 newPos = transform.position;
        newPos.y = CloudY;
        transform.position = newPos;

        // Reused clouds start again at zero power, and the same goes for the mode and size set by
        // UpdateCloud.
        lastTouchTimer = maxTouchInterval;
        cloudPower = 0f;
        UpdateCloud();
    }

    private void TouchAction(int touchIndex, TouchType touchType, Vector3 position) {
        if (touchType == TouchType.Ended) {
            lastTouchTimer = 0f;
        }
    }

    private void UpdateCloud() {
        // Example: at power 0.5 with the defaults, the scale is (1,1,1) + (3,1.5,0) × 0.5 =
        // (2.5,1.75,1) and the rate is 10 + 35 × 0.5 = 27.5.
        Vector3 newScale = minCloudScale + scaleDiff * cloudPower;
        float newRate = minEmissionRate + emissionRateDiff * cloudPower;
        cloudPS.transform.localScale = newScale;
        cloudPS.emissionRate = newRate;
        // The collider sits on the scaled particle object, so the target size (the scaled box plus
        // the fixed margin) is passed through GHTool.DivideBy with newScale.
        cloudCollider.size = GHTool.DivideBy(Vector3.Scale(emissionBoxSize, newScale) + cloudColliderSizeDiff, newScale);
        // The damage area matches the cloud collider's scaled width; its height of 10 reaches down
        // below the cloud.
        damageAreaSize.x = cloudCollider.size.x * newScale.x;
        damageCollider.size = damageAreaSize;
        // Example: power 0.5 is at least 0.4 but below 0.8, so the cloud is in Rain mode.
        if (cloudPower < cloudPowerRainThreshold) {
            SetCloudMode(CloudMode.Normal);
        } else if (cloudPower < cloudPowerThunderThreshold) {
            SetCloudMode(CloudMode.Rain);
        } else {
            SetCloudMode(CloudMode.Thunder);
        }
    }

    private void SetCloudMode(CloudMode mode) {
        // Guard so sounds and colours are not restarted every frame.
        if (currentCloudMode != mode) {
            currentCloudMode = mode;
            if (mode == CloudMode.Normal) {
                cloudPS.startColor = normalCloudColor;
                rainPS.enableEmission = false;
                // Going back to Normal refills the damage timer, so the next rain waits a full
                // interval before hurting.
                damageTimer = damageInterval;
                rainSound.Stop();
            } else if (mode == CloudMode.Rain) {
                cloudPS.startColor = rainCloudColor;
                rainPS.enableEmission = true;
                rainSound.Play();
            } else {
                cloudPS.startColor = thunderCloudColor;
                rainPS.enableEmission = true;
                rainSound.Play();
            }
        }
    }

    private void Thunder() {
        // The integer Random.Range excludes its upper bound, so 1 to 3 particles are emitted.
        thunderPS.Emit(Random.Range(1, 4));
        doThunderDamage = true;
        thunderSound.Play();
    }

    void OnTriggerEnter(Collider collider) {
        LightbulbWeaponScript lightbulbScript = collider.gameObject.GetComponentInParent<LightbulbWeaponScript>();
        // Starts the lightbulb countdown only when the rainbow is not already showing.
        if (lightbulbScript != null && lightbulbScript.isPoweredUp && !rainbowPS.gameObject.activeSelf) {
            lightBulbTimer = 0;
        }
    }

    void OnTriggerStay(Collider collider) {
        // Damage takes precedence, so the lightbulb countdown advances only on stay calls that do
        // not hit.
        if (damageTimer <= 0 && collider.gameObject.tag == GHConst.TAG_BODY_PART) {
            BodyPart part;
            if (!bossColliderPartMap.TryGetValue(collider, out part)) {
                part = collider.gameObject.GetComponent<BodyPart>();
                bossColliderPartMap[collider] = part;
            }
            // The timer is reset before attacking, so a single stay call can hit only once.
            damageTimer = damageInterval;
            part.bossScript.AttackBoss(damage[weaponLevel], coinsPerHit[weaponLevel], woundID, weaponID, part, BossActionStateID.Ouch);
            if (doThunderDamage) {
                doThunderDamage = false;
                // The extra thunder hit deals half damage and half coins as a burn with an
                // electrocute reaction.
                part.bossScript.AttackBoss(damage[weaponLevel] / 2f, coinsPerHit[weaponLevel] / 2f, WoundID.Burn, weaponID, part, BossActionStateID.Electrocute);
            }
        } else if (lightBulbTimer >= 0f) {
            LightbulbWeaponScript lightbulbScript = collider.gameObject.GetComponentInParent<LightbulbWeaponScript>();
            if (lightbulbScript != null && lightbulbScript.isPoweredUp) {
                // Adds frame time for each stay call while a powered-up lightbulb remains inside.
                lightBulbTimer += Time.deltaTime;
                if (lightBulbTimer >= lightBulbTotalTime) {
                    lightBulbTimer = -1f;
                    Vector3 newPos = rainbowPS.gameObject.transform.position;
                    // The rainbow is centred at world x = 0, keeping its current y and z.
                    newPos.x = 0;
                    rainbowPS.gameObject.transform.position = newPos;
                    rainbowPS.gameObject.SetActive(true);
                    Singleton<ObjectiveController>.instance.TryAndAddProgress(ObjectiveID.objLightbulbRainbow, 1);
                }
            }
        }
    }
}

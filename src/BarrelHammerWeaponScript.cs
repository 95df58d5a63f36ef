/*
 * A melee hammer that charges while dragged and then spins. Dragging starts a charge of
 * chargingTime[weaponLevel] seconds, during which the hammer is eased upright and its image shakes
 * harder and harder. When the charge runs out, the shake stops, flames turn on, the hammer keeps
 * turning and a swing sound repeats every half second until release. Boss hits spawn one of two
 * particle effects, chosen by how many hits came since the last StopShake.
 */
using UnityEngine;

public class BarrelHammerWeaponScript : MeleeWeaponScript
{
    /// <summary>
    /// Indexed by weaponLevel, so only levels 0 and 1 are covered: 4 s of charging at level 0 and 2
    /// s at level 1.
    /// </summary>
    public float[] chargingTime = { 4, 2 };
    public float[] spinnTime = { 75f, 100f };
    private float currentChargingTime;
    private bool isShaking;
    private float shakeIntensity;
    private float totalShakeIntensity = 0.01f;
    private Vector3 currentShakeVector;
    public GameObject flamePS;
    public GameObject onHitBossPs;
    public GameObject onHitBossPs2;
    public GameObject weaponImage;

    private bool charging = true;

    private int numHits;
    public int numHitsBeforeNextPS;

    protected override void OnDragBegan()
    {
        base.OnDragBegan();
        charging = true;
        currentChargingTime = chargingTime[weaponLevel];
        isShaking = true;
        shakeIntensity = 0;
        currentShakeVector = Vector3.zero;
    }

    protected override void OnDragMove()
    {
        float deltaTime = Time.deltaTime;
        if (charging)
        {
            // Keeps the swing-sound loop off for the whole charge.
            CancelInvoke("PlaySwingSound");
            if (draggedRigidbody != null)
            {
                draggedRigidbody.rotation = Quaternion.Lerp(draggedRigidbody.rotation, Quaternion.identity, deltaTime * correctionSpeed);
            }
            currentChargingTime -= deltaTime;
            if (currentChargingTime <= 0)
            {
                charging = false;
                InvokeRepeating("PlaySwingSound", 0.0f, 0.5f);
            }
        }
        else
        {
            if (flamePS != null)
            {
                flamePS.SetActive(true);
            }
            isShaking = false;
            StopShake();
            if (draggedRigidbody != null)
            {
                Quaternion newRotation = draggedRigidbody.rotation;
                Vector3 euler = newRotation.eulerAngles;
                // Each frame aims 75 degrees clockwise of the current rotation and lerps part of
                // the way there, so the hammer keeps turning while held.
                euler.z -= 75f;
                newRotation.eulerAngles = euler;
                draggedRigidbody.rotation = Quaternion.Lerp(draggedRigidbody.rotation, newRotation, deltaTime * correctionSpeed);
            }
        }
    }

    private void PlaySwingSound()
    {
        AudioController.instance.PlaySound(SoundEnum.Swing1);
    }

    protected override void OnDragEnded()
    {
        base.OnDragEnded();
        CancelInvoke("PlaySwingSound");
        isShaking = false;
        StopShake();
        if (flamePS != null)
        {
            flamePS.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (isBeingDragged)
        {
            if (isShaking)
            {
                // The previous offset is removed before a new one is added, so the image jitters
                // around its rest position instead of drifting.
                weaponImage.transform.position -= currentShakeVector;
                currentShakeVector = UnityEngine.Random.insideUnitSphere * shakeIntensity;
                currentShakeVector.z = 0f;
                weaponImage.transform.position += currentShakeVector;
                // Growth per frame is the remaining charge fraction times 0.01: at the start of a
                // 4 s charge it adds 0.01, and with 1 s left it adds 0.0025.
                shakeIntensity += (currentChargingTime / chargingTime[weaponLevel]) * totalShakeIntensity;
            }
            else
            {
                StopShake();
            }
        }
    }

    public void StopShake()
    {
        isShaking = false;
        // Removes the last offset so the image returns to rest; the hit counter is also cleared
        // here.
        weaponImage.transform.position -= currentShakeVector;
        currentShakeVector = Vector3.zero;
        shakeIntensity = 0f;
        numHits = 0;
    }

    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
    {
        numHits++;
        // The first numHitsBeforeNextPS hits use onHitBossPs, and any later ones use onHitBossPs2.
        if (numHits <= numHitsBeforeNextPS)
        {
            Instantiate(onHitBossPs, position, Quaternion.identity);
        }
        else
        {
            Instantiate(onHitBossPs2, position, Quaternion.identity);
        }
        return base.AttackBoss(bodyPart, position);
    }
}

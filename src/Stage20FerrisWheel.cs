/*
 * Spins the Ferris wheel and reacts to taps. Update turns it one full turn clockwise every
 * rotateTime seconds. A touch begun after the 60 s cooldown starts SpeedUp, which switches to the
 * fast period, shows the blurred sprite and tips the carts. It also starts ThrowPeople, which
 * turns on the flying-people particles after 1.5 s and a second later drops 3 or 4 person weapons
 * from the top of the screen. SlowDown restores the normal state 5.5 s after the touch, and
 * rotateTimer is rescaled at each switch so the wheel keeps its angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage20FerrisWheel : MonoBehaviour
{
    public GameObject wheelSprite, wheelSpriteBlur;
    public ParticleSystem peopleFlyingPS;
    public List<Stage20FerrisWheelCart> ferrisWheelCarts;
    public TouchableObject ferrisWheelTouchObject;
    public GameObject personWeaponPrefab;
    private int cartCount;
    public float launchForce = 10000;
    private float rotateTimer = 0f;
    private float rotateTime;
    public float rotateNormalTime = 10f;
    public float rotateFastTime = 0.1f;
    private float rotateTimeMultiplier;
    private bool isIncreasing;
    private bool isGoingFast = false;
    private float ferrisWheelTouchCoolDown = 60f;
    /// <summary>
    /// Starting at -60 lets a touch pass the cooldown check as soon as Time.time is above 0.
    /// </summary>
    private float lastTouchTime = -60;

    void Start()
    {
        rotateTime = rotateNormalTime;
        // Caches 1/period so the angle is the elapsed fraction of the period times 360.
        rotateTimeMultiplier = 1.0f / rotateNormalTime;
        cartCount = ferrisWheelCarts.Count;
        ferrisWheelTouchObject.touchEventDelegate += Touched;
    }

    void Destroy()
    {
        ferrisWheelTouchObject.touchEventDelegate -= Touched;
    }

    public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
    {
        if (iTouchType == TouchType.Began)
        {
            if (Time.time - lastTouchTime > ferrisWheelTouchCoolDown)
            {
                StartCoroutine(SpeedUp());
                lastTouchTime = Time.time;
            }
        }
    }

    void Update()
    {
        rotateTimer += Time.deltaTime;
        // Wraps the timer back into the period. Using while instead of if covers frames longer
        // than the 0.1 s fast period: for example, 0.25 s becomes 0.05 s.
        while (rotateTimer > rotateTime)
            rotateTimer -= rotateTime;

        // A negative angle turns clockwise. For example, 2.5 s into a 10 s period gives -90
        // degrees.
        transform.rotation = Quaternion.Euler(0f, 0f, -360f * rotateTimer * rotateTimeMultiplier);
    }

    void SlowDown()
    {
        if (isGoingFast)
        {
            // Rescales the timer so the wheel keeps the same fraction of a turn. For example, 0.05
            // s of the 0.1 s fast period (half a turn) becomes 5 s of the 10 s period.
            rotateTimer *= rotateNormalTime / rotateTime;
            rotateTime = rotateNormalTime;
            rotateTimeMultiplier = 1.0f / rotateNormalTime;
            wheelSprite.SetActive(true);
            wheelSpriteBlur.SetActive(false);
            peopleFlyingPS.enableEmission = false;
            isGoingFast = false;
            for (int i = 0; i < cartCount; i++)
            {
                ferrisWheelCarts[i].GoSlow();
            }
        }
    }

    IEnumerator SpeedUp()
    {
        // The guard keeps a second call from rescaling the timer again, but every call still waits
        // 5.5 s and then calls SlowDown.
        if (!isGoingFast)
        {
            rotateTimer *= rotateFastTime / rotateTime;
            rotateTime = rotateFastTime;
            rotateTimeMultiplier = 1.0f / rotateFastTime;
            wheelSprite.SetActive(false);
            wheelSpriteBlur.SetActive(true);
            AudioController.instance.PlaySound(SoundEnum.soundScreams, null, 1.0f);
            AudioController.instance.PlaySound(SoundEnum.FerrisWheel, null, 1.0f);

            StartCoroutine(ThrowPeople());

            isGoingFast = true;
            for (int i = 0; i < cartCount; i++)
            {
                ferrisWheelCarts[i].GoFast();
            }
        }
        yield return new WaitForSeconds(5.5f);
        SlowDown();
    }

    IEnumerator ThrowPeople()
    {
        yield return new WaitForSeconds(1.5f);
        peopleFlyingPS.enableEmission = true;
        yield return new WaitForSeconds(1f);
        // The integer Range excludes 5, so 3 or 4 people are thrown.
        int numPeople = Random.Range(3, 5);
        // orthographicSize is half the view height, and multiplying it by aspect gives half the
        // width. People therefore spawn across the full width along the top edge.
        float screenHeight = Camera.main.orthographicSize;
        float screenWidth = Camera.main.aspect * screenHeight;
        var createSounds = new SoundEnum[] { SoundEnum.Swing1, SoundEnum.Swing2, SoundEnum.Swing3, SoundEnum.Swing4,
        SoundEnum.Swing5, SoundEnum.Swing6 };

        for (int i = 0; i < numPeople; i++)
        {
            Vector3 weaponPosition = new Vector3(Random.Range(-screenWidth, screenWidth), screenHeight, -0.5f);
            WeaponScript weapon = CreateWeapon(weaponPosition);
            if (weapon != null)
            {
                AudioController.instance.PlaySound(createSounds, null, 1.0f);
                Rigidbody weaponRigidbody = weapon.GetComponent<Rigidbody>();
                if (weaponRigidbody != null)
                {
                    Vector3 launchVector = Vector3.down;
                    // Uses AddForce's default Force mode, so the 10000-unit push is applied over
                    // one physics step.
                    weaponRigidbody.AddForce(launchForce * launchVector);
                }
            }

            yield return new WaitForSeconds(Random.Range(0.6f, 0.8f));
        }
    }

    WeaponScript CreateWeapon(Vector3 weaponPosition)
    {
        GameObject weaponGameObject = Object.Instantiate(personWeaponPrefab, weaponPosition, Quaternion.identity) as GameObject;
        // Activates the copy whatever the prefab's active state was.
        weaponGameObject.SetActive(true);

        WeaponScript newWeaponScript = null;
        if (weaponGameObject != null)
        {
            newWeaponScript = weaponGameObject.GetComponent<WeaponScript>();
            if (newWeaponScript != null)
            {
                newWeaponScript.InitWeapon();
                // The new weapon is initialised and then registered with the WeaponController
                // singleton.
                Singleton<WeaponController>.instance.RegisterWeapon(weaponGameObject);
            }
            else
            {
                Debug.LogError("Unable to find WeaponScript in <" + weaponGameObject + ">");
            }
        }
        // Returns null when the copy has no WeaponScript; ThrowPeople then skips both the sound
        // and the push for it.
        return newWeaponScript;
    }
}

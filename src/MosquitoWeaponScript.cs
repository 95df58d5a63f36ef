/*
 * A homing mosquito that flies with flapping wings and blinking eyes, and latches onto a body part
 * when it attacks the boss. It then drains the part in timed damage ticks while swelling and
 * turning the blood colour, and bursts at the end. InitWeapon resets its looks and picks the blood
 * colour, and Update steers the sprite and wings only while it is unattached. AttackBoss attaches
 * it and starts AttackAnimation, and DestroyWeapon detaches it and stops the coroutines before the
 * base cleanup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MosquitoWeaponScript : HomingWeaponScript
{
    public tk2dSprite bodySprite;
    public GameObject leftWing;
    public GameObject rightWing;
    public GameObject eyes;
    public AudioRepeatScript buzzingSound;
    public ParticleSystem bloodSuckingPS;
    public ParticleSystem bloodSuckingPSFlipped;
    public AudioClip bloodSuckingSound;
    public ParticleSystem explosionPS;
    public AudioClip explosionSound;
    public List<BloodColorPair> allBloodColors;

    public float attackTime = 5f;
    public float attackInterval = .5f;

    /// <summary>
    /// Static and shared by every mosquito, so only one sucking sound plays at a time.
    /// </summary>
    protected static AudioSource attackSoundAS = null;
    protected bool isWandering = false;
    /// <summary>
    /// Set by AttachToObject and cleared by DetachFromParent; it gates the flying animation in
    /// Update.
    /// </summary>
    protected bool attachedToBoss = false;
    protected Color bloodColor = Color.red;

    float rotationCooldown = .3f;
    float nextRotateTime = 0f;
    float wingFlapDuration = .05f;
    float wingFlapTime;
    float wingFlapAngle = 0;
    Quaternion wingRotStart = Quaternion.identity;
    /// <summary>
    /// A flap swings the wings between 0 and −60 degrees about Z.
    /// </summary>
    Quaternion wingRotEnd = Quaternion.Euler(0, 0, -60);

    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);
          
        isWandering = true;
        // Undoes the swelling and tint left by AttackAnimation.
        bodySprite.transform.localScale = Vector3.one;
        bodySprite.color = Color.white;            
        transform.rotation = Quaternion.Euler(Vector3.forward * 90f);
        buzzingSound.StartLoop();

        // Look up our blood color.
        var bloodID = Singleton<GameModel>.instance.optionBloodID;
        // Uses the first pair that matches the chosen blood option. With no match, bloodColor
        // keeps its previous value, which is red at first.
        foreach(var pair in allBloodColors)
        {
            if(pair.bloodID == bloodID)
            {
                if(bloodID == BloodID.Rainbow)
                {
                    // Rainbow gets a new random opaque colour at each initialisation.
                    bloodColor = new Color(Random.value, Random.value, Random.value, 1f);
                }
                else
                {
                    bloodColor = pair.color;
                }
                
                // HACK-o-rama
                var ps = GetComponentsInChildren<ParticleSystem>();
                foreach(var p in ps)
                {
                    // Tints every child particle system, including the sucking and explosion
                    // effects.
                    p.startColor = bloodColor;
                }
                break;
            }
        }

        // Started by name; StopAllCoroutines in DestroyWeapon ends it.
        StartCoroutine("BlinkEyes");
    }

    protected override void Update ()
    {
        base.Update ();
        
        if(!attachedToBoss)
        {
            UpdateRotation();
            UpdateWings();
        }
    }
    
    protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
    {
        // Attach first
        AttachToObject(bodyPart.gameObject);
        buzzingSound.StopLoop();            
    
        // Restarts the destroy timer when the attack begins.
        ResetDestroyTimer();
        StartCoroutine(AttackAnimation(bodyPart));

        return true;
    }
    
    protected IEnumerator AttackAnimation(BodyPart bodyPart)
    {
        float startTime = Time.time;
        // With the defaults, the attack lasts 5 s and deals ticks at 0, 0.5, … 4.5 s, which is 10
        // ticks. If a frame is late, the following frames catch up one tick each.
        float endTime = startTime + attackTime;            
        float nextAttackTime = startTime;

        Vector3 expandedScale = new Vector3(1.15f, 1.75f, 1);

        // A negative Y scale means the sprite is flipped, so the matching mirrored effect plays.
        if(transform.localScale.y >= 0)
        {
            bloodSuckingPS.Play();
        }
        else
        {
            bloodSuckingPSFlipped.Play();
        }
        
        while(Time.time < endTime)
        {
            // Attack mecha!
            if(Time.time >= nextAttackTime)
            {
                SendBossDamage(bodyPart, 1f, 1f, BossActionStateID.Ouch);
                TryToPlayAttackSound(bloodSuckingSound);
                nextAttackTime += attackInterval;
            }
            
            // Progress runs from 0 to about 1. It drives the swelling up to 1.15 × 1.75 and the
            // tint from white to bloodColor.
            var progress = (Time.time - startTime) / attackTime;
            
            // Animate go balistic.            
            bodySprite.transform.localScale = Vector3.Lerp(Vector3.one, expandedScale, progress);
            bodySprite.color = Color.Lerp(Color.white, bloodColor, progress);
            
            yield return null;
        }

        if(transform.localScale.y >= 0)
        {
            bloodSuckingPS.Stop();
        }
        else
        {
            bloodSuckingPSFlipped.Stop();
        }

        DoExplosion();
        GameObject explosionGO = Singleton<StageController>.instance.CreateManagedPS(explosionPS.gameObject, bodySprite.transform.position, Quaternion.identity);
        if(explosionGO != null)
        {
            explosionGO.GetComponent<ParticleSystem>().Play();
            explosionGO.AddComponent<AutoDestroyObject>().destroyTime = 2f;
        }

        AudioController.instance.PlaySound(explosionSound, null, 1f);
        DestroyWeapon();
    }
    
    static protected void TryToPlayAttackSound(AudioClip soundClip)
    {
        // Plays only while the shared source reference is null, so overlapping mosquitoes do not
        // stack the sound.
        if(attackSoundAS == null)
        {
            attackSoundAS = AudioController.instance.PlaySound(soundClip, null, 1f);
        }
    }
    
    protected void UpdateRotation()
    {
        if(Time.time < nextRotateTime)
        {
            return;
        }
        
        Vector3 scale = transform.localScale;            
        // Moving right makes the Y scale negative, and moving left or not at all makes it positive
        // again. The 0.3 s cooldown keeps the sprite from flickering when the velocity changes
        // sign.
        if(thisRigidbody.velocity.x > 0)
        {
            if(scale.y > 0)
            {
                scale.y *= -1f;
                transform.localScale = scale;
                nextRotateTime = Time.time + rotationCooldown;
            }                
        }
        else
        {
            if(scale.y < 0)
            {
                scale.y *= -1f;
                transform.localScale = scale;
                nextRotateTime = Time.time + rotationCooldown;
            }
        }        
    }

    protected void UpdateWings()
    {        
        // Every 0.05 s the start and end rotations swap, so the wings sweep back and forth.
        // wingFlapTime starts at 0, so the first frame swaps.
        if(Time.time >= wingFlapTime + wingFlapDuration)
        {
            wingFlapTime = Time.time;    
            Quaternion temp = wingRotStart;
            wingRotStart = wingRotEnd;
            wingRotEnd = temp;            
        }
        
        Quaternion currentRot = Quaternion.Lerp(wingRotStart, wingRotEnd, (Time.time - wingFlapTime) / wingFlapDuration);
        leftWing.transform.localRotation = currentRot;
        rightWing.transform.localRotation = currentRot;
    }

    protected IEnumerator BlinkEyes()
    {
        eyes.SetActive(false);
        // A random first delay staggers the eyes across mosquitoes. After that the eyes open for
        // 0.2 s and close for 0.2 to 5 s, until the coroutine is stopped.
        yield return new WaitForSeconds(Random.Range(.2f, 3));
        while (true)
        {
            eyes.SetActive(true);
            yield return new WaitForSeconds(.2f);
            eyes.SetActive(false);
            yield return new WaitForSeconds(Random.Range(.2f, 5));            
        }
    }
    
    protected virtual void AttachToObject(GameObject parentGO)
    {
        // Runs only once. The collider, physics and collisions are turned off so the body follows
        // its new parent.
        if(!attachedToBoss && parentGO != null)
        {
            attachedToBoss = true;
            collider.enabled = false;
            thisRigidbody.isKinematic = true;
            thisRigidbody.detectCollisions = false;
            transform.parent = parentGO.transform;                     
            
            // attach near parent
            Collider otherCollider = parentGO.GetComponent<Collider>();
            if(otherCollider != null)
            {
                // If it is outside the body part's bounding box, it snaps to the closest point on
                // that box.
                if(!otherCollider.bounds.Contains(transform.position))
                {
                    transform.position = otherCollider.ClosestPointOnBounds(transform.position);
                }
            }
            
            // Faces the parent's centre using only Z, then turns a further −90 degrees about Z.
            Quaternion rotTo = Quaternion.LookRotation(parentGO.transform.position - transform.position, Vector3.back);
            rotTo.x = rotTo.y = 0;                
            transform.rotation = rotTo;
            transform.Rotate(Vector3.forward * -90f);
            
        }
    }
    
    protected virtual void DetachFromParent()
    {
        if(attachedToBoss)
        {
            attachedToBoss = false;
            collider.enabled = true;
            thisRigidbody.isKinematic = false;
            thisRigidbody.detectCollisions = true;
            transform.parent = null;
        }
    }
    
    public override void DestroyWeapon ()
    {   
        // The detach and the coroutine stop run only the first time; base.DestroyWeapon is always
        // called.
        if(!isDestroyed)
        {
            DetachFromParent();
            StopAllCoroutines();
        }
        
        base.DestroyWeapon();
    }
    
}

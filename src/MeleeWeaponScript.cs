/*
 * Lets a dragged melee weapon turn while it is moved. InitWeapon caches the rigidbody of the
 * object held by the dragger and records the spawn point. OnDragBegan locks that body so it can
 * only turn about Z, OnDragMove steers it by its velocity or toward the local boss's head, and
 * OnDragEnded restores the saved constraints. A check that runs once a second destroys the weapon
 * when it has travelled too far from where it was initialised.
 */
using UnityEngine;

public class MeleeWeaponScript : WeaponScript
{          
    public AimMode weaponAimMode;

    public float rotationSpeed = .5f;
    public float correctionSpeed = 5f;
    public float rotationThreshold = 1f;
    
    /// <summary>
    /// Taken from dragger.draggedObject in InitWeapon; it stays null when nothing is dragged, and
    /// then the drag handlers skip all aiming.
    /// </summary>
    protected Rigidbody draggedRigidbody;
    protected Vector3 creationPosition;
    protected RigidbodyConstraints origConstraints;
    private BossScript currentBoss;
    
    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);
        
        if(dragger != null && dragger.draggedObject != null)
        {
            draggedRigidbody = dragger.draggedObject.GetComponent<Rigidbody>();
        }
        
        creationPosition = transform.position;
        
        // Cancelling first keeps repeated InitWeapon calls from stacking several repeating checks;
        // the check runs at once and then every second.
        CancelInvoke("CheckWeaponPosition");
        InvokeRepeating("CheckWeaponPosition", 0, 1);
    }
    
    protected virtual void CheckWeaponPosition()
    {
        // The squared distance is compared, so 1000 means about 31.6 units from the spawn point.
        if((transform.position - creationPosition).sqrMagnitude > 1000)
        {
            DestroyWeapon();
        }
    }
    
    protected override void OnDragBegan ()
    {
        base.OnDragBegan ();
        if(weaponAimMode != AimMode.None && draggedRigidbody != null)
        {
            // Saved here and put back in OnDragEnded; freezing X and Y rotation leaves only
            // turning about Z.
            origConstraints = draggedRigidbody.constraints;
            draggedRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }		
    }

    protected override void OnDragMove ()
    {                
        base.OnDragMove ();
        if(draggedRigidbody != null)
        {
            if(weaponAimMode == AimMode.AutoRotation)
            {            
                Vector3 velocity = draggedRigidbody.velocity;                
                // rotationThreshold is compared with the squared speed, so the default of 1 means
                // a speed above 1.
                if(velocity.sqrMagnitude > rotationThreshold)
                {
                    Quaternion rotTo = Quaternion.LookRotation(velocity, Vector3.back);
                    rotTo.x = rotTo.y = 0;
                    
                    // The turn rate grows with speed: at speed 4 and rotationSpeed 0.5 the lerp
                    // factor is 2 × deltaTime.
                    draggedRigidbody.rotation = Quaternion.Lerp(draggedRigidbody.rotation, rotTo, Time.deltaTime * velocity.magnitude * rotationSpeed);
                }
                
                // Runs on every move, even below the threshold, so a slow or stopped weapon drifts
                // back to identity rotation at correctionSpeed.
                draggedRigidbody.rotation = Quaternion.Lerp(draggedRigidbody.rotation, Quaternion.identity, Time.deltaTime * correctionSpeed);
            }
            else if(weaponAimMode == AimMode.AimAtBoss)
            {
                if(currentBoss == null)                    
                {
                    // The boss is fetched once and cached; while there is no local boss, the
                    // weapon is not turned.
                    currentBoss = Singleton<BossController>.instance.GetLocalBoss();
                }
                if(currentBoss == null)
                {
                    return;
                }

                Vector3 vectorToHead = currentBoss.head.transform.position - transform.position;
                
                if(vectorToHead.sqrMagnitude > rotationThreshold)
                {
                    // Atan2 gives the direction's angle from +X, and subtracting 90 aims the
                    // body's up axis at the head. A head straight above gives 90 − 90 = 0, so the
                    // weapon does not turn.
                    var angle = Mathf.Atan2(vectorToHead.y, vectorToHead.x) * Mathf.Rad2Deg - 90;            
                    draggedRigidbody.rotation = Quaternion.Slerp(draggedRigidbody.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 10f * Time.deltaTime);
                }
            }

        }        
    }

    protected override void OnDragEnded ()
    {
        base.OnDragEnded ();
        if(weaponAimMode != AimMode.None && draggedRigidbody != null)
        {
            draggedRigidbody.constraints = origConstraints;
        }
    }
    
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so this sets the
    /// default for resetDestroyTimerOnTap.
    /// </summary>
    public void Reset()
    {
        resetDestroyTimerOnTap = true;
    }
}

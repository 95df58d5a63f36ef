/*
 * Holds the parameters of a fairy bonus and drives the chest a fairy drops. StartChestDrop runs
 * two coroutines side by side: one detaches the chest from physics and its parent, moves it down
 * to a ground height found in Start, opens it and grants a random power-up for power-up chests,
 * then destroys it; the other swings it left and right over the same drop time.
 */
using UnityEngine;
using System.Collections;

public class FairyBonusInfo
{
    public FairyBonusInfo(FairyBonusID fairyBonusID, int duration, float magnitude, float chance, bool movie)
    {
        this.fairyBonusID = fairyBonusID;
        this.duration = duration;
        this.magnitude = magnitude;
        this.chance = chance;
        this.movie = movie;
    }

    public FairyBonusID fairyBonusID {
        get;
        private set;
    }

    public int duration {
        get;
        private set;
    }

    public float magnitude {
        get;
        private set;
    }

    public float chance {
        get;
        private set;
    }

    public bool movie {
        get;
        private set;
    }
}


/// <summary>
/// Bonus chest that drops from its fairy to the floor, swinging as it falls, grants a random
/// power-up, then removes itself.
/// </summary>
public class FairyChestScript : MonoBehaviour
{
    FairyType chestType;
    bool bonusGoldFairy;
    public tk2dSprite chestSprite;
    public Rigidbody chestBody;
    public Collider chestCollider;
    public FixedJoint chestJoint;
    float dropTime = 1.5f;
    float destroyTime = 2f;
    float groundY = -0.60f;
    float rotateAngle = 30.0f;
    float presentHeight = 0.50f;

    void Start() 
    {
        if(Singleton<StageController>.instance.currentStage != null) {
            BoxCollider bottomCollider = Singleton<StageController>.instance.currentStage.bottomWallGO.GetComponent<BoxCollider>();
            if(bottomCollider != null) {
                // Top edge of the stage's bottom wall collider (centre plus half its scaled
                // height) raised by presentHeight. Example: wall at y -2, scale 1, size 1 gives
                // -1.5 plus 0.5, so -1.0; with no stage or collider the default -0.60 stays.
                groundY = bottomCollider.gameObject.transform.position.y + (bottomCollider.gameObject.transform.lossyScale.y * bottomCollider.size.y / 2) + presentHeight;
            }
        }
    }

    IEnumerator DropChest()
    {
        // Removing the joint and body stops physics acting during the scripted fall, and a trigger
        // collider no longer pushes other objects.
        Destroy(chestJoint);
        Destroy(chestBody);
        chestCollider.isTrigger = true;
        // Unparenting stops the chest following its fairy; with no parent, local scale is world
        // scale.
        transform.parent = null;
		gameObject.transform.localScale = new Vector3(1,1,1);

        GHTool.MoveTo(gameObject, new Vector3(transform.position.x, groundY, transform.position.z), dropTime);
        yield return new WaitForSeconds(dropTime);
        if(chestType == FairyType.Powerup) {
             Singleton<FairyController>.instance.ActivateRandomFairyPowerUp(transform.position, false);
        }
        chestSprite.SetSprite("fairyChestOpen");
        yield return new WaitForSeconds(destroyTime);
        Destroy(gameObject);

    }
    
    public void StartChestDrop(FairyType fairyType)
    {
        chestType = fairyType;
        StartCoroutine(DropChest());
        StartCoroutine(RotateChest());

    }

    IEnumerator RotateChest() {
        // Segments of half, full, full and half of dropTime/3 add up to dropTime: with 1.5 seconds
        // that is 0.25, 0.5, 0.5 and 0.25, ending level as the chest lands.
        float rotateTime = dropTime / 3.0f;
        float halfRotateTime = rotateTime / 2.0f;
        GHTool.RotateTo(gameObject, new Vector3(0, 0, rotateAngle), halfRotateTime);
        yield return new WaitForSeconds(halfRotateTime);
        GHTool.RotateTo(gameObject, new Vector3(0, 0, -rotateAngle), rotateTime);
        yield return new WaitForSeconds(rotateTime);
        GHTool.RotateTo(gameObject, new Vector3(0, 0, rotateAngle), rotateTime);
        yield return new WaitForSeconds(rotateTime);
        GHTool.RotateTo(gameObject, new Vector3(0, 0, 0), halfRotateTime);
        yield return new WaitForSeconds(halfRotateTime);
    }
}

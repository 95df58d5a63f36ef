/*
 * Turns a melee weapon into an energy sword whose beam and hit box exist only while the player
 * drags it. Dragging grows the beam, enables the box collider and picks a random beam color;
 * releasing shrinks the beam and disables the box again. AttackBoss only counts hits while
 * dragged.
 */
using UnityEngine;

public class EnergySwordWeaponScript : MeleeWeaponScript {
    
    public GameObject mainBeam;

    public Color[] beamColors;

    private BoxCollider box;
    private tk2dSprite mainImage;

    public AudioClip pickUpSound;


    private Vector3 centerT;
    private Vector3 centerF;

    protected void Start()
    {
        GHTool.ScaleTo (mainBeam, Vector3.zero, 0.01f);

        box = GetComponent<BoxCollider>();

        centerT = box.center;
        centerF = centerT;
        // The idle collider is both disabled and moved 2 units down; dragging restores the
        // original center.
        centerF.y -= 2;

        box.center = centerF;
        box.enabled = false;
        mainImage = mainBeam.GetComponentInChildren<tk2dSprite> ();
    }
    protected override void OnDragBegan()
    {
        base.OnDragBegan();
        AudioController.instance.PlaySound(pickUpSound, gameObject);
        box.enabled = true;
        box.center = centerT;
        GHTool.ScaleTo (mainBeam, Vector3.one, 0.5f);

        int count = beamColors.Length;

        // Level 0 picks only from the first half of beamColors, so with 6 colors it uses indices 0
        // to 2; if that leaves 0, the first color is used.
        if(weaponLevel == 0)
        {
            count/=2;
        }

        if(count == 0)
        {
            count = 1;
        }

        Color c = beamColors[Random.Range(0, count)];
        mainImage.color = c;

    }
    protected override void OnDragEnded ()
    {
        base.OnDragEnded ();
        box.center = centerF;
        box.enabled = false;
        GHTool.ScaleTo (mainBeam, Vector3.zero, 0.5f);
    }
    protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
    {
        if(isBeingDragged)
        {
            // At level 1 a head hit has a 10% chance to also cut the boss in half before the
            // normal attack runs.
            if(weaponLevel == 1 && Random.value < 0.1 && bodyPart.bodyPartType == BodyPartType.Head)
            {
                bodyPart.bossScript.CutInHalf(BodyPartType.Head, 5);
            }
            return base.AttackBoss (bodyPart, position);
        }
        else
        {
            return false;
        }
    }
}

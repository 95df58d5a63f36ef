/*
 * Runs a small tap game. Each press of the button plays the current monster's next attack clip and
 * counts down its remaining hits. At zero it plays Death and switches to the next monster, and
 * after every tap it queues that monster's idle loop. The button's local position moves down on
 * touch begin and back up on touch end.
 */
using UnityEngine;
using System.Collections;

public class TapTitansGameScript : MonoBehaviour {

    public LWFSprite tapTitansLWF;
    public TouchableObject button;

    public Vector3 buttonUpPosition;
    public Vector3 buttonDownPosition;

    private float monsterDamage = 0.0f;

    private int currentMonster = 1;

    private int currentAttack = 5;

    void Start () 
    {
        // Casting a Unity object to bool checks that it exists, so a missing button skips the
        // subscription.
        if((bool)button)
        {
            button.touchEventDelegate += Touched;
        }
        
        // The integer Random.Range(1, 3) gives 1 or 2. GetNewMonster then advances it to 3 or 1.
        currentMonster = UnityEngine.Random.Range(1, 3);
        GetNewMonster();

        tapTitansLWF.PlayAnimation("Enemy" + currentMonster + "_Idle", LWFAnimationClipType.Loop, 0);
        button.transform.localPosition = buttonUpPosition;
    }
    
    void Update () 
    {
    }

    void Destroy()
    {
        if((bool)button)
        {
            button.touchEventDelegate -= Touched;
        }
    }

    public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
    {
        if (iTouchType == TouchType.Began)
        {
            //tap!!!
            Tap();

            //sink the button
            button.transform.localPosition = buttonDownPosition;
        }
        else if(iTouchType == TouchType.Ended)
        {
            //raise the button
            button.transform.localPosition = buttonUpPosition;
        }
    }
    
    /// <summary>
    /// The monster cycles 1 → 3 → 2 → 1, for example (3 + 1) % 3 + 1 = 2. Integer Random.Range(10,
    /// 15) sets 10 to 14 taps.
    /// </summary>
    private void GetNewMonster()
    {
        // gets the next monster
        currentMonster = ((currentMonster + 1) % 3) + 1;

        //number of slaps you have to hit the monster
        monsterDamage = UnityEngine.Random.Range(10, 15);
    }

    private void Tap()
    {
        // Taps are ignored while Death plays.
        if(tapTitansLWF.currentAnimation != "Death")
        {
            // Clearing the queue drops the idle queued by the previous tap, so the new clip plays
            // and a fresh idle is queued after it.
            tapTitansLWF.ClearQueue();
            monsterDamage -= 1;

            if(monsterDamage <= 0)
            {
                // The monster switches before Death plays, so the idle queued below belongs to the
                // next monster and starts when Death ends.
                GetNewMonster();
                tapTitansLWF.PlayAnimation("Death", LWFAnimationClipType.PlayOnce, 0);
            }
            else
            {
                // cycles through attack animations 1-5
                currentAttack = ((currentAttack + 1) % 5) + 1;
                // Starting from 5, the attack number goes 2, 4, 1, 3, 5 and then repeats, so all
                // five clips are used.
                tapTitansLWF.PlayAnimation("Enemy" + currentMonster + "_Attack" + currentAttack ,LWFAnimationClipType.PlayOnce, 0);
            }

            //Queue my idle
            tapTitansLWF.QueueAnimation("Enemy" + currentMonster + "_Idle", LWFAnimationClipType.Loop, 0);
        }
        
    }
}

/*
 * A paintball that flies in a spinning arc to its target, then splashes its random colour on the
 * boss part or wall it hits. LaunchWeapon sets the arc, spin and colour. Update moves the ball
 * along the path and calls DoAttack on arrival, and AttackBoss and CollideWall create the coloured
 * splash.
 */
using UnityEngine;
using System;

public class PaintballWeaponScript : FPSWeaponScript 
{
    public GameObject splashPrefab;
    public tk2dSprite weaponSprite;

    protected float randomRotation;
    protected float randomArc;

    protected Color randomColor;

    public override void LaunchWeapon (Vector3 launchPosition, Vector3 targetPosition)
    {
        base.LaunchWeapon (launchPosition, targetPosition);

        // The arc height is 1 to 2 units, and the spin is 180 to 360 degrees a second in either
        // direction.
        randomArc = UnityEngine.Random.Range(1f, 2f);
        randomRotation = 360f * UnityEngine.Random.Range(.5f, 1f);
        randomRotation = (UnityEngine.Random.value < .5f) ? randomRotation * -1f : randomRotation;
        float select = UnityEngine.Random.value;

        // Each test draws a new random value. The one colour kept is used for both the sprite and
        // the splash.
        if(UnityEngine.Random.value < .2f)
        {
            randomColor = Color.red;
        }
        else if(UnityEngine.Random.value < .4f)
        {
            randomColor = Color.blue;
        }
        else if(UnityEngine.Random.value < .6f)
        {
            randomColor = Color.green;
        }
        else if(UnityEngine.Random.value < .8f)
        {
            randomColor = Color.yellow;
        }
        else
        {
            randomColor = Color.black;
        }

        weaponSprite.color = randomColor;
       
    }	

    protected override void Update ()
    {
        // A startTime above zero marks a shot in flight; this replaces the base Update.
        if(startTime > 0)
        {
            float lerpTime = (Time.time - startTime) / (endTime - startTime);
            
            Vector3 nextPos = Vector3.Lerp(launchPosition, targetPosition, lerpTime);
            // A sine arc that rises to randomArc at halfway: t = 0.5 gives sin(π/2) = 1.
            nextPos.y += Mathf.Sin(Mathf.PI * lerpTime) * randomArc;
            // The z value places the ball in front of or behind the boss.
            nextPos.z = weaponInFrontOfBoss ? -.5f : .1f;
            transform.position = nextPos;
            
            // Ease-out growth that reaches endScale at t = 1.
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * endScale, Mathf.Sin(lerpTime * Mathf.PI * .5f));
            transform.Rotate(Vector3.forward * randomRotation * Time.deltaTime);
            
            if(Time.time >= endTime)
            {
                // Zeroing startTime stops the flight, so DoAttack runs only once.
                startTime = 0;
                DoAttack();
            }
        }
    }

    protected override bool AttackBoss (BodyPart bodyPart, Vector3 position)
    {
        // A splash is made only when base reports a hit. It is rotated at random, scaled 0.3 to
        // 0.6, tinted, and attached to the body part so it moves with it.
        bool result = base.AttackBoss (bodyPart, position);

        if(result)
        {
            // create splash on AP
            GameObject newSplashGO = Singleton<StageController>.instance.CreateManagedPS(splashPrefab, position, Quaternion.Euler(Vector3.forward * UnityEngine.Random.Range(-360f, 360f)));

            // scale it 
            newSplashGO.transform.localScale = Vector3.one * UnityEngine.Random.Range(.3f, .6f);

            // paint it pretty
            newSplashGO.GetComponent<tk2dSprite>().color = randomColor;

            // attach to main boss, so it bounces around and stuff
            bodyPart.AttachGameObject(newSplashGO, true);
        }

        return result;        
    }

    protected override bool CollideWall (Collider wall, Vector3 position)
    {
        // The wall splat goes to the current stage and is tinted only if one was created.
        var retVal = base.CollideWall (wall, position);

        if(retVal)
        {
            // on a wall, we want it to stick to that
            var splashObj = Singleton<StageController>.instance.currentStage.CreateSplatObject(splashPrefab, position, Quaternion.Euler(Vector3.forward * UnityEngine.Random.Range(-360f, 360f)), true);

            // paint it pretty
            if(splashObj != null)
            {
                splashObj.GetComponent<tk2dSprite>().color = randomColor;
            }
        }

        return retVal;
    }
}

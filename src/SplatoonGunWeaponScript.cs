/*
 * Paint projectile that flies from its launch point to the target along a sine arc while growing.
 * On arrival it attacks. Hits on a boss stick a colored splash to the body part, wall hits leave a
 * colored splat on the stage, and recycling spawns a colored explosion. InitializeColor sets the
 * color used by all three.
 */
using UnityEngine;

/// <summary>
/// The splatoon gun comes up at an arc 
/// </summary>
public class SplatoonGunWeaponScript : FPSWeaponScript
{
    public GameObject explosionPrefab;
    public GameObject splashPrefab;
    protected float randomArc;
    public tk2dSprite weaponSprite;

    private Vector3 spriteScale = new Vector3(0.5f, 3, 1);

    protected Color randomColor;
    protected Color myColor;



    public void InitializeColor(Color color)
    {
        myColor = color;
        weaponSprite.color = myColor;
    }

    public override void LaunchWeapon(Vector3 launchPosition, Vector3 targetPosition)
    {
        Vector3 toLaunch = targetPosition - launchPosition;
        toLaunch.z = 0;

        // Flight time is 0.5 s ± 0.1.
        travelTime = 0.5f + Random.Range(-0.1f, 0.1f);

        base.LaunchWeapon(launchPosition, targetPosition);

       Quaternion targetRotation = Quaternion.LookRotation(targetPosition - launchPosition, Vector3.back);
        targetRotation.x = 0;
        targetRotation.y = 0;

        // The sprite turns toward the target by min(distance × 0.15, 1) of the way. At 4 units
        // that is 0.6; from about 6.67 units on it points fully at the target.
        weaponSprite.transform.localRotation = Quaternion.Lerp(weaponSprite.transform.localRotation, targetRotation, Mathf.Min(toLaunch.magnitude * 0.15f, 1));
        // Arc peak height, between 1 and 2 units above the straight line.
        randomArc = Random.Range(1f, 2f);
    }

    protected override void Update()
    {
        if (startTime > 0)
        {
            // Runs from 0 at launch to 1 at endTime.
            float timeInterval = (Time.time - startTime) / (endTime - startTime);


            Vector3 newPosition = Vector3.Lerp(launchPosition, targetPosition, timeInterval);

            // sin(π·t) is 0 at both ends and 1 at t = 0.5, so the projectile peaks at randomArc
            // halfway.
            newPosition.y += Mathf.Sin(Mathf.PI * timeInterval) * randomArc;
            newPosition.z = weaponInFrontOfBoss ? -0.5f : 0.1f;

			transform.position = newPosition;
            
            // sin(t·π/2) eases out. At t = 0.5 the scale is already about 71% of the way to
            // endScale.
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * endScale, Mathf.Sin(timeInterval * Mathf.PI * 0.5f));

            // The sprite starts stretched to (0.5, 3, 1) and settles to its normal size with the
            // same easing.
            weaponSprite.scale = Vector3.Lerp(spriteScale, Vector3.one, Mathf.Sin(timeInterval * Mathf.PI * 0.5f));


            if (Time.time >= endTime)
            {
                // Zeroing startTime stops the flight code, so DoAttack fires only once per launch.
                startTime = 0;
                DoAttack();
            }
        }
    }
    
    protected override bool AttackBoss(BodyPart bodyPart, Vector3 position)
    {
        bool attacked = base.AttackBoss(bodyPart, position);


        if(attacked)
        {
            // The splash gets a random spin, a scale of 0.3–0.6 and the projectile's color, and is
            // attached to the hit part.
            GameObject splash = StageController.instance.CreateManagedPS(splashPrefab, position, Quaternion.Euler(Vector3.forward * Random.Range(-360f, 360f)));
            splash.transform.localScale = Vector3.one * Random.Range(0.3f, 0.6f);
            splash.GetComponent<tk2dSprite>().color = myColor;
            
            bodyPart.AttachGameObject(splash, true);

            // On the head, a splash hitting within one unit of the head's centre on both x and y
            // is destroyed right away. Only hits nearer the edge leave a mark.
            if(bodyPart.name == "head")
            {
                if (bodyPart.transform.position.x + 1 > position.x)
                {
                    if (bodyPart.transform.position.x - 1 < position.x)
                    {
                        if (bodyPart.transform.position.y + 1 > position.y)
                        {
                            if (bodyPart.transform.position.y - 1 < position.y)
                            {
                                GameObject.Destroy(splash);
                            }
                        }
                    }
                }
            }
        }
        

        return attacked;
    }

    protected override bool CollideWall (Collider wall, Vector3 position)
	{
        bool collided = base.CollideWall(wall, position);



        // The stage creates and pools the splat. It may return null, so the color is only set when
        // a splat comes back.
        if (collided)
        {
            // create a splash object on the current stage lvl
            // the stage will manage and pool it
            GameObject stageSplatter = StageController.instance.currentStage.CreateSplatObject(splashPrefab,
                position, Quaternion.Euler(Vector3.forward * Random.Range(-360f, 360f)), true);

            if (stageSplatter != null)
            {
                stageSplatter.GetComponent<tk2dSprite>().color = myColor;
            }

        }

        return collided;
	}

    // spawn a colored explosion on recycle
    protected override void OnRecycle()
    {
        GameObject splash = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
      splash.GetComponent<ParticleSystem>().startColor = myColor;

        base.OnRecycle();
    }
}

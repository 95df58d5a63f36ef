/*
 * Sends a worm sprite across the screen from one random edge to a different edge every
 * timeBetweenWorm seconds, leaving slime. WormLifeCycle picks the edges, places and rotates the
 * worm and sets currentDirection, and Update keeps moving the worm along that direction. Touching
 * a visible worm hides it, stops the slime and splatters the screen. The next cycle makes the worm
 * visible and touchable again.
 */
using UnityEngine;
using System.Collections;

public class WormScript : MonoBehaviour 
{
    public LWFSprite wormLWF;
    public ParticleSystem slimePS;

    private TouchableObject toucher;
    private bool canTouch;

    public float timeBetweenWorm = 10f;

    public float wormSpeed = 1f;

    private Vector3 currentDirection;
    private Vector3 startPoint;
    private Vector3 endPoint;

    private Transform theTran;

    public GameObject splatterPrefab;

    void Start()
    {
        slimePS.enableEmission = false;

        theTran = transform;

        toucher = GetComponent<TouchableObject>();
        if (toucher)
        {
            toucher.touchEventDelegate += Touched;
        }

        startPoint = Vector3.zero;
        endPoint = Vector3.zero;

        StartCoroutine("WormLifeCycle");
    }

    void Update()
    {
        Vector3 movePos = theTran.position;

        // Moves wormSpeed units per frame along the direction, without scaling by frame time.
        movePos += currentDirection.normalized * wormSpeed;

        theTran.position = movePos;
    }

    void Destroy()
    {
        StopCoroutine("WormLifeCycle");

        if (toucher)
        {
            toucher.touchEventDelegate -= Touched;
        }
    }

    public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
    {
        // canTouch stops a hidden worm from splattering again, and the worm keeps moving while
        // invisible.
        if (iTouchType == TouchType.BEGAN && canTouch)
        {
            wormLWF.SetAlpha(0f);
            slimePS.enableEmission = false;
            canTouch = false;

            for (int t_i = 0; t_i < 5; ++t_i)
            {
                Singleton<MainCameraScript>.instance.AddSplatterOnScreen(splatterPrefab, 5f, 5f, theTran.position, 2f, true);
            }
        }
    }

    private IEnumerator WormLifeCycle()
    {
        int start = 0, end = 0;

        while (true)
        {
            wormLWF.SetAlpha(1f);
            canTouch = true;

            // Integer Random.Range excludes its maximum, so start is 1 to 4 (top, right, bottom,
            // left) and the offset is 1 to 3.
            start = Random.Range(1, 5);
            end = Random.Range(1, 4);
            // Adding an offset of 1 to 3 and wrapping mod 4 always lands on a different edge. For
            // example, start 3 with offset 1 gives 4 % 4 = 0, which maps to 4 (left), and start 2
            // with offset 3 gives 1 (top).
            end = (start + end) % 4;

            if (end == 0) { end = 4; }

            switch (start)
            {
                case 1:
                    //top
                    startPoint.x = Random.Range(-3f, 3f);
                    startPoint.y = 9f;

                    break;

                case 2:
                    //right
                    startPoint.x = 12f;
                    startPoint.y = Random.Range(-2f, 2f);

                    break;

                case 3:
                    //bottom
                    startPoint.x = Random.Range(-3f, 3f);
                    startPoint.y = -9f;

                    break;

                case 4:
                    //left
                    startPoint.x = -12f;
                    startPoint.y = Random.Range(-2f, 2f);

                    break;

                default:
                    break;
            }


            // The range on the end edge depends on the start edge. For example, a path from the
            // right edge to the top keeps the end x within -10 to 0.
            switch (end)
            {
                case 1:
                    //top
                    if (start == 2) { endPoint.x = Random.Range(-10f, 0f); }
                    else if (start == 3) { endPoint.x = Random.Range(-10f, 10f); }
                    else { endPoint.x = Random.Range(0f, 10f); }
                    endPoint.y = 9f;

                    break;

                case 2:
                    //right
                    endPoint.x = 12f;
                    if (start == 3) { endPoint.y = Random.Range(0f, 7f); }
                    else if (start == 4) { endPoint.y = Random.Range(-7f, 7f); }
                    else { endPoint.y = Random.Range(-7f, 0f); }                    

                    break;

                case 3:
                    //bottom
                    if (start == 1) { endPoint.x = Random.Range(-10f, 10f); }
                    else if (start == 2) { endPoint.x = Random.Range(-10f, 0f); }
                    else { endPoint.x = Random.Range(0f, 10f); }
                    endPoint.y = -9f;

                    break;

                case 4:
                    //left
                    endPoint.x = -12f;
                    if (start == 1) { endPoint.y = Random.Range(-7f, 0f); }
                    else if (start == 2) { endPoint.y = Random.Range(-7f, 7f); }
                    else { endPoint.y = Random.Range(0f, 7f); }  

                    break;

                default:
                    break;
            }

            // Both points share z -10.1, so the path stays in one plane.
            startPoint.z = -10.1f;
            endPoint.z = -10.1f;

            currentDirection = endPoint - startPoint;
            // LookRotation with up (0, 0, -1) faces along the path. Zeroing x and y keeps only the
            // z and w parts of the quaternion.
            Quaternion rot = Quaternion.LookRotation(currentDirection, new Vector3(0f, 0f, -1f));
            rot.x = 0f;
            rot.y = 0f;
            gameObject.transform.rotation = rot;

            // Emission is off while the worm jumps to its start point and is turned on 0.1 seconds
            // later.
            slimePS.enableEmission = false;
            gameObject.transform.position = startPoint;

            yield return new WaitForSeconds(0.1f);

            slimePS.enableEmission = true;

            // The worm keeps moving through this wait and is placed again only at the next loop.
            yield return new WaitForSeconds(timeBetweenWorm);
        }        
    }
}
